// Stand-in for Xffect (particle effect plug-in): a layer of an effect keeps the objects it is bound to; it draws nothing.
using UnityEngine;

namespace Xft
{
	public class EffectLayer : MonoBehaviour
	{
		public Transform GravityObject;
		public Transform LineEndObj;
		public Transform FaceObject;
		public Transform VortexObj;
		public Transform AirObject;
	}
}

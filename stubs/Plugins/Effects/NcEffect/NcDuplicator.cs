// Stand-in for NcEffect (effect plug-in): the duplicator component the loader switches on and off; it copies nothing.
using UnityEngine;

public class NcDuplicator : MonoBehaviour
{
}

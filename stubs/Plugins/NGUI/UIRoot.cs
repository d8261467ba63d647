// Stand-in for the NGUI library: UIRoot, the marker on the top object of the UI.
using UnityEngine;

public class UIRoot : MonoBehaviour
{
}

/*
 * Declares an otherwise empty Unity component holding one string constant.
 */
using UnityEngine;

public class ResourcePrepareAndroidAgent : MonoBehaviour
{
    public const string AppBroken = "AppBroken"; 
}

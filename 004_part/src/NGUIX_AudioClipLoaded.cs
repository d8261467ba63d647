/*
 * Defines a callback type that takes a clip name and its Unity AudioClip.
 */
using UnityEngine;
 
public delegate void NGUIX_AudioClipLoaded(string clipName, AudioClip clip);

/*
 * Base class for the sound components. RequireComponent guarantees an AudioSource exists, and
 * Awake caches it in source for subclasses.
 */
using UnityEngine;
[RequireComponent(typeof(AudioSource))]
public class SFX : MonoBehaviour
{
    protected AudioSource source;

    /// <summary>
    /// Virtual, so subclasses that override Awake must call base.Awake to have source set.
    /// </summary>
    protected virtual void Awake()
    {
        source = GetComponent<AudioSource>();
    }
}

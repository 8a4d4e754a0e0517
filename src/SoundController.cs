/*
 * Only holds two audio sources for other code to play; its Main does nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class SoundController : MonoBehaviour
{
    public AudioSource ButtonAudioSource;

    public AudioSource photoAudioSource;

    public SoundController() { }

    public virtual void
    Main()
    {
    }
}

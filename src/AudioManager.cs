/*
 * Holds the game's sounds, each clip named as its callers ask for it, and plays the one of a
 * given name through its audio source.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    [SerializeField] private AudioClip[] sounds;
    [SerializeField] private AudioSource audioSource;

    public void Play(string name)
    {
        foreach (AudioClip sound in sounds)
        {
            if (sound.name == name)
            {
                audioSource.clip = sound;
                audioSource.Play();
                return;
            }
        }
    }
}

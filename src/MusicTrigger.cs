/*
 * Owns the boss music. The bosses call DesactiveMusic when they die.
 */
using UnityEngine;

public class MusicTrigger : MonoBehaviour
{
    [SerializeField] private AudioSource music;

    public void DesactiveMusic()
    {
        music.Stop();
    }
}

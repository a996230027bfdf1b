/*
 * Switches the AudioSource between the day and night clips. isDayMusic starts true, and each
 * transition acts only when the music is in the other mode, so calling it every frame does not
 * restart the clip.
 */
using UnityEngine;

namespace survivAnt.Managers
{
    [RequireComponent(typeof(AudioSource))]
    public class BGMManager : MonoBehaviour
    {
        public AudioClip DayMusic;
        public AudioClip NightMusic;

        private AudioSource audioSource;
        private bool isDayMusic = true;

        private void Awake()
        {
            audioSource = GetComponent<AudioSource>();
        }

        public void TransitionToDayMusic()
        {
            if (!isDayMusic)
            {
                audioSource.clip = DayMusic;
                audioSource.Play();
                isDayMusic = true;
            }
        }

        public void TransitionToNightMusic()
        {
            if (isDayMusic)
            {
                audioSource.clip = NightMusic;
                audioSource.Play();
                isDayMusic = false;
            }
        }
    }
}

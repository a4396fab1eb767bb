/*
 * Inspector-set data for one sound effect: its id, clip, timing and play-count fields, and a
 * volume from 0.01 to 1.
 */
using UnityEngine;

namespace SoundFX
{
    [System.Serializable]
    public class Clip
    {
        public SFX name;
      
        public AudioClip audioClip;

        public float delai;
        public float nextPlayTime;

        public float maxPlayNumber = 1f;



        [Range(0.01f, 1f)]
        public float volume = 1f;
    }
}

/*
 * Inspector-set pairing of a music id with its audio source and volume.
 */
using UnityEngine;


namespace MusicFX
{
    [System.Serializable]
    public class BgMusic
    {
        public MFX name;

        public AudioSource audioSource;

        [Range(0.01f, 1f)]
        public float Volume = 1f;
    }


}

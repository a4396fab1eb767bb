/*
 * Keeps one persistent sound manager that plays effects as one-shots on its own AudioSource and
 * plays background tracks on each entry's AudioSource. Awake fills lookup dictionaries from the
 * inspector arrays, reads the mute flags from PlayerPrefs and registers the first instance. Every
 * static method then works through that instance, so none may run before that Awake. Positional
 * effects are attenuated by distance through a curve and scaled by a camera-zoom factor that
 * SetCameraMVolume computes, and a repeated effect inside its delay window plays quieter. Music
 * tracks are started, crossfaded or stopped by key, with currentMusic tracking the track treated
 * as the main one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class SoundManager : MonoBehaviour
{
    static SoundManager instance;

    /// <summary>
    /// Maps the distance divided by the current hear distance to a volume factor.
    /// </summary>
    public AnimationCurve hearPerDistance;
    public float minHearDitance = 0;
    Dictionary<SFX, SoundFX.Clip> sounds = new Dictionary<SFX, SoundFX.Clip>();
    Dictionary<MFX, MusicFX.BgMusic> musics = new Dictionary<MFX, MusicFX.BgMusic>();
    AudioSource source;
    /// <summary>
    /// Zoom bounds for SetCameraMVolume; the max-zoom value is the smaller number, and at it master
    /// volume is highest and hear distance equals minHearDitance.
    /// </summary>
    public float cameraMaxZoom = 2f;
    public float cameraMinZoom = 3.3f;
    public float cameraMasterVolumeMax = 1f;
    public float cameraMasterVolumeMin = 0.5f;
    public float maxHearDitance = 1000;
    float cameraMasterVolume;
    /// <summary>
    /// Both stay 0 until SetCameraMVolume runs, and positional Play reads them.
    /// </summary>
    float camerHearDistance;
    public bool muteSound;
    public bool muteMusic;

    MFX currentMusic;

    public SoundFX.Clip[] clips;
    public MusicFX.BgMusic[] sources;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (instance == null)
        {
            int index = 0;
            source = GetComponent<AudioSource>();

            foreach (SoundFX.Clip clip in clips)
            {
                // When two clips share a key, the first one is kept and each later one is only
                // logged.
                if (!sounds.ContainsKey(clip.name))
                {
                    sounds.Add(clip.name, clip);

                    // Derives a minimum spacing between full-volume plays: a 2 s clip with
                    // maxPlayNumber 4 gets delai 0.5 s. A delai already set in the inspector is
                    // kept.
                    if (clip.maxPlayNumber > 0 && sounds[clip.name].delai == 0)
                    {
                        sounds[clip.name].delai = clip.audioClip.length / clip.maxPlayNumber;
                    }
                }

                else
                {
                    Debug.LogError("clips " + index + " : you have entred the key " + clip.name + " already!!!");
                }

                index++;
            }

            index = 0;
            foreach (MusicFX.BgMusic bgMusic in sources)
            {
                if (!musics.ContainsKey(bgMusic.name))
                {
                    musics.Add(bgMusic.name, bgMusic);
                }

                else
                {
                    Debug.LogError("sources " + index + " : you have entred the key " + bgMusic.name + " already!!!");
                }

                index++;
            }

            // GetInt returns 0 for a missing key, so both flags start unmuted on a first run.
            if (PlayerPrefs.GetInt("muteSound") == 1)
            {
                muteSound = true;
            }

            else
            {
                muteSound = false;
            }

            if (PlayerPrefs.GetInt("muteMusic") == 1)
            {
                muteMusic = true;
            }

            else
            {
                muteMusic = false;
            }

            foreach (MusicFX.BgMusic music in sources)
            {
                if (music.audioSource != null)
                {
                    music.audioSource.mute = muteMusic;
                }
            }

            instance = this;
        }

        else if (instance != this)
        {
            Destroy(gameObject);
        }
    }

    public static bool ToggleMuteSound()
    {
        instance.muteSound = !instance.muteSound;
        // Muting the shared effects source also silences one-shots already playing on it.
        instance.source.mute = instance.muteSound;

        if (instance.muteSound)
        {
            PlayerPrefs.SetInt("muteSound", 1);
        }

        else
        {
            PlayerPrefs.SetInt("muteSound", 0);
        }

        return instance.muteSound;
    }

    public static bool GetMuteSoundValue()
    {
        return instance.muteSound;
    }

    public static void Play(SFX soundName, Vector3 pos = default(Vector3))
    {
        if (!instance.muteSound && instance.sounds.ContainsKey(soundName))
        {
            float vol = 1;

            // The default position (world origin) means non-positional, so an effect placed
            // exactly at the origin plays without distance or camera scaling.
            if (pos != default(Vector3))
            {
                vol = Volume3D(pos);
            }

            // Only sounds louder than 0.3 are rate limited: inside the delai window they drop to
            // 30 %, otherwise a new window starts. Example: delai 0.5 played at t=10 sets
            // nextPlayTime 10.5; another call at 10.2 plays at 0.3 of its volume and leaves the
            // window alone.
            if(vol > 0.3f)
            {
                if (OverMaxPlay(soundName))
                {
                    vol *= 0.3f;
                }

                else
                {
                    instance.sounds[soundName].nextPlayTime = Time.realtimeSinceStartup + instance.sounds[soundName].delai;
                }
            }

            if(pos != default(Vector3))
            {
                vol *= instance.cameraMasterVolume;
            }

            // Final volume is distance factor × rate-limit factor × cameraMasterVolume (positional
            // only) × the clip's own volume.
            vol *= instance.sounds[soundName].volume;
            instance.source.PlayOneShot(instance.sounds[soundName].audioClip, vol);
        }
    }

    static float Volume3D(Vector3 pos)
    {
        // Vector2.Distance drops z, so only the XY distance to the camera counts, normalized by
        // the hear distance before the curve. Example: hear distance 500 and distance 250 evaluate
        // the curve at 0.5.
        float dist = Vector2.Distance(pos, Camera.main.transform.position) / instance.camerHearDistance;
        dist = instance.hearPerDistance.Evaluate(dist);
        
        return dist;
    }

    public static void SetCameraMVolume(float zoom)
    {
        // Clamps zoom to [cameraMaxZoom, cameraMinZoom]; scale is 1 at max zoom and 0 at min zoom.
        // With the defaults, zoom 2.65 gives scale 0.5, master volume 0.75 and hear distance 500.
        zoom = Mathf.Max(instance.cameraMaxZoom, zoom);
        zoom = Mathf.Min(instance.cameraMinZoom, zoom);

        float scale = (zoom - instance.cameraMinZoom) / (instance.cameraMaxZoom - instance.cameraMinZoom);
        instance.cameraMasterVolume = scale * (instance.cameraMasterVolumeMax - instance.cameraMasterVolumeMin) + instance.cameraMasterVolumeMin;
        instance.camerHearDistance = scale * (instance.minHearDitance - instance.maxHearDitance) + instance.maxHearDitance;
    }

    static bool OverMaxPlay(SFX soundName)
    {
        // nextPlayTime 0 means the clip has not started a window yet; realtimeSinceStartup keeps
        // the check independent of timeScale.
        if(instance.sounds[soundName].nextPlayTime != 0 && instance.sounds[soundName].nextPlayTime >= Time.realtimeSinceStartup)
        {
            return true;
        }

        return false;
    }

    public static void StopSound()
    {
        // Stops every one-shot on the shared effects source; music sources are separate and keep
        // playing.
        instance.source.Stop();
    }

    public static bool ToggleMuteMusic()
    {
        instance.muteMusic = !instance.muteMusic;

        foreach (MusicFX.BgMusic music in instance.sources)
        {
            if (music.audioSource != null)
            {
                music.audioSource.mute = instance.muteMusic;
            }
        }

        if (instance.muteMusic)
        {
            PlayerPrefs.SetInt("muteMusic", 1);
        }

        else
        {
            PlayerPrefs.SetInt("muteMusic", 0);
        }

        return instance.muteMusic;
    }

    public static bool GetMuteMusicValue()
    {
        return instance.muteMusic;
    }

    public static void PlayMusic(MFX musicName, bool setCurrent = false)
    {
        if (instance.currentMusic != musicName && instance.musics.ContainsKey(musicName))
        {
            // Does nothing if the track is already current or has no entry. Without setCurrent the
            // new track plays alongside the current one and currentMusic is left unchanged.
            instance.musics[musicName].audioSource.Play();
            instance.musics[musicName].audioSource.volume = instance.musics[musicName].Volume;

            if (setCurrent)
            {
                if (instance.musics.ContainsKey(instance.currentMusic) && instance.musics[instance.currentMusic].audioSource.isPlaying)
                {
                    instance.musics[instance.currentMusic].audioSource.Stop();
                }

                instance.currentMusic = musicName;
            }
        }
    }

    public static void PauseMusic(MFX musicName)
    {
        // No key check here: an unregistered name throws KeyNotFoundException from the dictionary.
        instance.musics[musicName].audioSource.Pause();
    }

    public static void SwitchMusic(MFX musicName)
    {
        if (instance.currentMusic != musicName && instance.musics.ContainsKey(musicName))
        {
            instance.musics[musicName].audioSource.Play();
            // The old track keeps playing until the crossfade coroutine ends and stops it.
            instance.StartCoroutine(SwitchMusicsVolume(musicName));
        }
    }

    static IEnumerator SwitchMusicsVolume(MFX next)
    {
        instance.musics[next].audioSource.volume = 0;
        float volumeScale = 0;

        while (volumeScale != 1)
        {
            // Steps 0.01 per frame, so the fade length depends on frame rate. The loop ends once
            // the new track passes its configured Volume, so Volume 0.6 is reached after about 60
            // frames. Meanwhile the old track is set to its own Volume minus the same amount,
            // never below 0.
            volumeScale = Mathf.MoveTowards(volumeScale, 1, 1f/100f);
            instance.musics[next].audioSource.volume = volumeScale;
            // With no current track (EMPTY) there is nothing to fade out.
            if (instance.musics.ContainsKey(instance.currentMusic))
            {
                instance.musics[instance.currentMusic].audioSource.volume = instance.musics[instance.currentMusic].Volume - volumeScale;

                if (instance.musics[instance.currentMusic].audioSource.volume < 0)
                {
                    instance.musics[instance.currentMusic].audioSource.volume = 0;
                }
            }

            if(instance.musics[next].audioSource.volume > instance.musics[next].Volume)
            {
                volumeScale = 1;
                instance.musics[next].audioSource.volume = instance.musics[next].Volume;
            }

            yield return null;
        }

        instance.musics[next].audioSource.volume = instance.musics[next].Volume;
        if (instance.musics.ContainsKey(instance.currentMusic))
        {
            instance.musics[instance.currentMusic].audioSource.Stop();
        }
        // currentMusic changes only here, after the fade, so a SwitchMusic call made mid-fade
        // still compares against the old track.
        instance.currentMusic = next;
    }

    public static void StopMusic(MFX musicName = MFX.EMPTY)
    {
        if (musicName == MFX.EMPTY)
        {
            // Cancels any running crossfade so it cannot later reassign currentMusic after
            // everything is stopped.
            instance.StopAllCoroutines();

            foreach (MusicFX.BgMusic music in instance.sources)
            {
                if(music.audioSource != null)
                {
                    music.audioSource.Stop();
                }
            }

            instance.currentMusic = MFX.EMPTY;
        }

        else if (instance.musics.ContainsKey(musicName))
        {
            // Stopping a track that is not current leaves currentMusic as it is.
            instance.musics[musicName].audioSource.Stop();

            if (musicName == instance.currentMusic)
            {
                instance.currentMusic = MFX.EMPTY;
            }
        }
    }
}

// Stand-in for Unity's rendering, sound and 2D physics components. Nothing is drawn or heard: they keep
// their state (sprites, colours, sorting orders, playing flags, volume and mute) for the game and the
// host to read. The Camera converts between screen and world points (orthographic), and
// Physics2D.OverlapPointAll finds the enabled BoxCollider2Ds under a world point.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width = 1, height = 1;
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }

    /// <summary>A blank picture: the art is not part of the code.</summary>
    public class Sprite : Object
    {
        public Texture2D texture;
        public Rect rect;
        public Vector2 pivot;
        public Sprite() { }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture, rect = rect, pivot = pivot };
        /// <summary>Not Unity's: a named blank sprite for the host.</summary>
        public static Sprite Blank(string name) => new Sprite { name = name, texture = new Texture2D(1, 1), rect = new Rect(0, 0, 1, 1) };
    }

    public static class SortingLayer
    {
        static List<string> names = new List<string> { "Default" };
        /// <summary>
        /// An unknown name is added to the list and gets the next index here, whereas Unity knows
        /// only the sorting layers set up in the project and does not create one from a name.
        /// </summary>
        public static int NameToID(string name) { if (!names.Contains(name)) names.Add(name); return names.IndexOf(name); }
        public static string IDToName(int id) => id >= 0 && id < names.Count ? names[id] : "";
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public int sortingLayerID;
        public string sortingLayerName { get => SortingLayer.IDToName(sortingLayerID); set => sortingLayerID = SortingLayer.NameToID(value); }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public static Camera main
        {
            get
            {
                foreach (var g in Engine.LiveObjects())
                    if (g.tag == "MainCamera" && g.activeInHierarchy) { var c = g.GetComponent<Camera>(); if (c != null && c.enabled) return c; }
                return null;
            }
        }
        /// <summary>
        /// Both conversions below ignore the camera's rotation and always use this orthographic
        /// scale, while Unity also handles rotated and perspective cameras.
        /// </summary>
        float UnitsPerPixel => 2 * orthographicSize / pixelHeight;
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - pixelWidth / 2f) * UnitsPerPixel, c.y + (p.y - pixelHeight / 2f) * UnitsPerPixel, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / UnitsPerPixel + pixelWidth / 2f, (w.y - c.y) / UnitsPerPixel + pixelHeight / 2f, w.z - c.z);
        }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Component
    {
        public float alpha = 1;
        public bool blocksRaycasts = true;
    }

    public class ParticleSystem : Component
    {
        [NonSerialized] bool playing;
        public float startLifetime = 5;
        public bool isPlaying => playing;
        public void Play() { playing = true; }
        public void Stop() { playing = false; }
        /// <summary>
        /// The body is empty, so nothing is simulated here, unlike Unity, which advances the
        /// particles by the given time.
        /// </summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true) { }
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public class AudioSource : Behaviour
    {
        [NonSerialized] bool playing;
        [NonSerialized] public AudioClip lastOneShot;
        public float volume = 1;
        public bool mute, loop;
        public bool isPlaying => playing && enabled;
        public void Play() { playing = true; }
        public void Pause() { playing = false; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip c, float volumeScale = 1) { lastOneShot = c; }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time, value;
        public Keyframe(float time, float value) { this.time = time; this.value = value; }
    }

    /// <summary>Evaluated linearly between its keys (no tangents).</summary>
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
        public static AnimationCurve Linear(float t0, float v0, float t1, float v1) => new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1));
        public float Evaluate(float t)
        {
            if (keys == null || keys.Length == 0) return 0;
            if (t <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (t <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    return b.time == a.time ? b.value : a.value + (b.value - a.value) * (t - a.time) / (b.time - a.time);
                }
            return keys[keys.Length - 1].value;
        }
    }

    public class Collider2D : Behaviour
    {
        public Vector2 offset;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        /// <summary>
        /// This tests against the world-axis-aligned bounds of the four transformed corners, so a
        /// rotated box also takes points just outside its edges, where Unity tests the rotated box
        /// itself.
        /// </summary>
        internal bool Contains(Vector2 p)
        {
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            foreach (var corner in new[] { new Vector2(-1, -1), new Vector2(1, -1), new Vector2(-1, 1), new Vector2(1, 1) })
            {
                Vector3 w = transform.TransformPoint(new Vector3(offset.x + corner.x * size.x / 2, offset.y + corner.y * size.y / 2, 0));
                minX = Math.Min(minX, w.x); maxX = Math.Max(maxX, w.x); minY = Math.Min(minY, w.y); maxY = Math.Max(maxY, w.y);
            }
            return p.x >= minX && p.x <= maxX && p.y >= minY && p.y <= maxY;
        }
    }

    public static class Physics2D
    {
        /// <summary>Every enabled BoxCollider2D on an active object containing the point, nearest z first.</summary>
        public static Collider2D[] OverlapPointAll(Vector2 point) =>
            Engine.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<BoxCollider2D>())
                .Where(b => b.enabled && b.Contains(point)).OrderBy(b => b.transform.position.z).ToArray<Collider2D>();
    }
}

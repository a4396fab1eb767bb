// Stand-in for Unity's Animator: a current state per layer, parameters, Play, speed, update mode and
// enabled. The clips that a scene gives it (Animator.Clip: state name, layer, length, loop, events by
// method name, an optional parameter condition that enters the state, an optional state that follows
// it, an optional scale it animates) run as time passes and fire their events through SendMessage, as
// Unity's animation events do. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine
{
    public enum AnimatorUpdateMode { Normal, AnimatePhysics, UnscaledTime }

    public class Animator : Behaviour
    {
        [Serializable]
        public class Event
        {
            public float time;
            public string function;
            public string parameter;
        }

        [Serializable]
        public class Clip
        {
            public string state;
            public int layer;
            public float length = 1;
            public bool loop;
            public List<Event> events = new List<Event>();
            /// <summary>"name" for a trigger or a true bool, "name=value" for a float, int or bool parameter.</summary>
            public string condition;
            public string next;
            /// <summary>A clip that animates its object's scale: the end value, taken as the state is entered.</summary>
            public bool setsScale;
            public Vector3 scale;

            public Clip On(float time, string function, string parameter = null) { events.Add(new Event { time = time, function = function, parameter = parameter }); return this; }
        }

        internal static List<Animator> all = new List<Animator>();

        public float speed = 1;
        public AnimatorUpdateMode updateMode;
        public List<Clip> clips = new List<Clip>();
        [NonSerialized] Dictionary<int, string> states = new Dictionary<int, string>();
        [NonSerialized] Dictionary<int, float> times = new Dictionary<int, float>();
        [NonSerialized] Dictionary<string, object> parameters = new Dictionary<string, object>();

        public Animator() { all.Add(this); }

        /// <summary>Not Unity's: the state each layer is in, for the host to show.</summary>
        public string State(int layer = 0) => states.TryGetValue(layer, out var s) ? s : null;
        public IEnumerable<KeyValuePair<int, string>> States => states.OrderBy(p => p.Key);

        public void Play(string stateName) => Play(stateName, -1, 0);
        public void Play(string stateName, int layer) => Play(stateName, layer, 0);
        public void Play(string stateName, int layer, float normalizedTime)
        {
            if (layer < 0) layer = clips.FirstOrDefault(c => c.state == stateName)?.layer ?? 0;
            if (float.IsInfinity(normalizedTime) || float.IsNaN(normalizedTime)) normalizedTime = 0;
            Enter(layer, stateName, normalizedTime);
        }

        public void SetFloat(string name, float value) { parameters[name] = value; Check(); }
        public void SetBool(string name, bool value) { parameters[name] = value; Check(); }
        public void SetTrigger(string name) { parameters[name] = "trigger"; Check(); }

        void Enter(int layer, string state, float normalizedTime)
        {
            states[layer] = state;
            Clip clip = ClipOf(layer, state);
            times[layer] = normalizedTime * (clip?.length ?? 0);
            if (clip != null && clip.setsScale) transform.localScale = clip.scale;
            if (clip != null && normalizedTime == 0) Fire(clip, -1, 0);
        }

        Clip ClipOf(int layer, string state) => clips.FirstOrDefault(c => c.layer == layer && c.state == state);

        bool Met(string condition)
        {
            string[] kv = condition.Split('=');
            if (!parameters.TryGetValue(kv[0], out var v)) return false;
            if (kv.Length == 1) return v is string || (v is bool b && b);
            if (v is bool bb) return bb.ToString().Equals(kv[1], StringComparison.OrdinalIgnoreCase);
            return v is float f && Math.Abs(f - float.Parse(kv[1], CultureInfo.InvariantCulture)) < 1e-4f;
        }

        void Check()
        {
            if (!enabled || gameObject == null || !gameObject.activeInHierarchy) return;
            foreach (var c in clips)
                if (c.condition != null && Met(c.condition) && State(c.layer) != c.state)
                {
                    if (!c.condition.Contains("=") && parameters[c.condition.Split('=')[0]] is string) parameters.Remove(c.condition);
                    Enter(c.layer, c.state, 0);
                }
        }

        void Fire(Clip clip, float from, float to)
        {
            foreach (var e in clip.events)
                if (e.time > from && e.time <= to && !destroyed)
                    gameObject.SendMessage(e.function, e.parameter, SendMessageOptions.DontRequireReceiver);
        }

        internal void Advance()
        {
            if (destroyed || go == null || go.destroyed) { all.Remove(this); return; }
            if (!enabled || !gameObject.activeInHierarchy || go.asset) return;
            Check();
            foreach (int layer in states.Keys.ToArray())
            {
                Clip clip = ClipOf(layer, states[layer]);
                if (clip == null) continue;
                float from = times[layer], to = from + (updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime) * speed;
                times[layer] = to;
                Fire(clip, from, Math.Min(to, clip.length));
                if (to < clip.length || states[layer] != clip.state) continue;
                if (clip.loop) { times[layer] = to - clip.length; Fire(clip, -1, times[layer]); }
                else if (clip.next != null) Enter(layer, clip.next, 0);
            }
        }
    }
}

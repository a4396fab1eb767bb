// The host's commands: what a player does to the running game (click, tap, drag, type, send, wait)
// and what the host prints of it (show, scene). Program reads them from standard input; the tests
// call Do with the same lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class Shell
    {
        /// <summary>
        /// Frame length passed to every Engine call here, so the shell always advances the game in
        /// steps of one thirtieth of a second.
        /// </summary>
        const float Frame = 1f / 30f;

        /// <summary>A fresh world: settings, the scene builders, then the splash screen up to Connect.</summary>
        public static void Boot(string serverUrl, string dataPath = null)
        {
            // Reset comes first; the server URL, data path and scene builders are set after it,
            // and Splash can only load once its builder is registered.
            Engine.Reset();
            Engine.ServerUrl = serverUrl;
            // A null dataPath keeps whatever Engine.DataPath already holds.
            if (dataPath != null) Engine.DataPath = dataPath;
            Scenes.Register();
            SceneManager.LoadScene("Splash");
            // Advances frames until the active scene is Connect, with 30 as the bound handed to
            // RunUntil, then runs once more so the host starts its commands on Connect.
            Engine.RunUntil(() => SceneManager.GetActiveScene().name == "Connect", 30, Frame);
            Engine.Run(1, Frame);
        }

        public static string Do(string line)
        {
            // Splits at most once, so the argument keeps its inner spaces: "type Canvas/Name Bob
            // Smith" gives "type" and "Canvas/Name Bob Smith".
            string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            // A blank line answers an empty string and runs nothing.
            if (w.Length == 0) return "";
            string arg = w.Length > 1 ? w[1].Trim() : "";
            string scene = SceneManager.GetActiveScene().name;
            string answer;
            // Any exception from a command, such as Find's "no active object", becomes an "error:"
            // answer instead of ending Program's loop.
            try { answer = Run(w[0], arg); }
            catch (Exception e) { answer = "error: " + e.Message; }
            string now = SceneManager.GetActiveScene().name;
            // The scene names read before and after the command add a "scene X" line only when the
            // command changed the scene.
            return now != scene ? answer + "\nscene " + now : answer;
        }

        static string Run(string command, string arg)
        {
            switch (command)
            {
                case "click": return Click(arg);
                case "tap": return Tap(arg);
                case "drag": return Drag(arg);
                case "type":
                    {
                        // The first word is the object path; the rest, spaces included, is the
                        // text, or empty when absent.
                        string[] p = arg.Split(new[] { ' ' }, 2);
                        GameObject field = Find(p[0]);
                        string text = p.Length > 1 ? p[1] : "";
                        var input = field.GetComponent<InputField>();
                        var drop = field.GetComponent<Dropdown>();
                        // An InputField is filled and its end-of-edit event fired as if typing
                        // ended; a Dropdown takes the exact option label's index or throws;
                        // otherwise a TMP_Text is overwritten, or it throws.
                        if (input != null) { input.text = text; input.onEndEdit.Invoke(input.text); }
                        else if (drop != null) drop.value = drop.options.FindIndex(o => o.text == text) is int n && n >= 0 ? n : throw new Exception(p[0] + " has no option " + text);
                        else (field.GetComponent<TMP_Text>() ?? throw new Exception(p[0] + " has no input field")).text = text;
                        Engine.Run(0.2f, Frame);
                        return "typed " + p[0];
                    }
                case "send":
                    {
                        // Path, method name, then everything left, spaces included, as one string
                        // argument, or null when absent.
                        string[] p = arg.Split(new[] { ' ' }, 3);
                        Find(p[0]).SendMessage(p[1], p.Length > 2 ? p[2] : null);
                        Engine.Run(0.2f, Frame);
                        return "sent " + p[1] + " to " + p[0];
                    }
                case "wait":
                    // Invariant culture so "0.5" parses the same on any locale; a bad number
                    // throws and Do turns it into an error answer.
                    Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture), Frame);
                    return "waited " + arg + " s";
                case "show": return Show(arg);
                case "scene": return "scene " + SceneManager.GetActiveScene().name;
                // Only answers; Program's loop breaks on "quit" after printing this.
                case "quit": return "bye";
                default: return "error: unknown command " + command + " (click, tap, drag, type, send, wait, show, scene, quit)";
            }
        }

        /// <summary>An object by path from a root ("Canvas/Panel/Play"), or by a path that starts at any object's name.</summary>
        public static GameObject Find(string path)
        {
            // Leading and trailing slashes are ignored, so "/Canvas/Panel/" is the same path as
            // "Canvas/Panel".
            string[] parts = path.Trim('/').Split('/');
            // Roots come before every deeper object, inactive ones included, so a root of a name
            // is tried first; Descend drops inactive starts.
            var all = Engine.Roots().Concat(AllObjects().Where(g => g.transform.parent != null));
            // Each candidate is followed down the rest of the path and the first that reaches an
            // active end wins.
            return Named(all, parts[0]).Select(g => Descend(g.transform, parts, 1)).FirstOrDefault(g => g != null)
                ?? throw new Exception("no active object at " + path);
        }

        /// <summary>The first active object down the rest of the path, trying every child of each name.</summary>
        static GameObject Descend(Transform t, string[] parts, int i)
        {
            // Any inactive object on the way, the start included, ends that branch.
            if (!t.gameObject.activeInHierarchy) return null;
            if (i == parts.Length) return t.gameObject;
            // Backtracks: every child matching the step is tried in order, not only the first.
            foreach (GameObject c in Named(t.Cast<Transform>().Select(c => c.gameObject), parts[i]))
                if (Descend(c.transform, parts, i + 1) is GameObject g) return g;
            return null;
        }

        /// <summary>The objects a path step names: "name", or "name[n]" for the n-th active one of that name.</summary>
        static IEnumerable<GameObject> Named(IEnumerable<GameObject> objects, string step)
        {
            // No bracket, a bracket as first character, or a non-number inside ("Item[a]") makes
            // the step a plain name.
            int b = step.LastIndexOf('[');
            if (b <= 0 || !step.EndsWith("]") || !int.TryParse(step.Substring(b + 1, step.Length - b - 2), out int n)) return objects.Where(g => g.name == step);
            // One-based over active objects only: "Star[2]" skips one active Star and takes the
            // next; "Star[0]" also gives the first, as Skip treats -1 as 0.
            return objects.Where(g => g.name == step.Substring(0, b) && g.activeInHierarchy).Skip(n - 1).Take(1);
        }

        /// <summary>
        /// Passing true includes inactive objects, and each root is listed itself, since
        /// GetComponentsInChildren includes its own Transform.
        /// </summary>
        static IEnumerable<GameObject> AllObjects() => Engine.Roots().SelectMany(r => r.GetComponentsInChildren<Transform>(true)).Select(t => t.gameObject);

        static string Click(string path)
        {
            GameObject go = Find(path);
            var button = go.GetComponent<Button>();
            var toggle = go.GetComponent<Toggle>();
            var onClick = go.GetComponent<OnClick>();
            string answer = "clicked " + path;
            // lossyScale includes the parents' scale, so an object inside a zero-scaled panel also
            // counts as off screen.
            if (go.transform.lossyScale.x == 0 || go.transform.lossyScale.y == 0) return path + " is not on screen (scale 0)";
            if (button != null && !button.IsInteractable()) return path + " is not interactable";
            if (toggle != null && !toggle.IsInteractable()) return path + " is not interactable";
            // Only the first of button, toggle, OnClick, any click handler is clicked; a toggle's
            // answer reports its state after the click.
            if (button != null) button.OnPointerClick(new PointerEventData(null));
            else if (toggle != null) { toggle.OnPointerClick(new PointerEventData(null)); answer += toggle.isOn ? " (on)" : " (off)"; }
            else if (onClick != null) onClick.InvokeClick();
            else if (go.GetComponent<IPointerClickHandler>() is IPointerClickHandler h) h.OnPointerClick(new PointerEventData(null));
            else return "error: nothing to click at " + path;
            Engine.Run(0.2f, Frame);
            return answer;
        }

        static Vector2 ScreenPoint(string where)
        {
            string[] p = where.Split(' ');
            // Two numbers are a screen point, e.g. "100 200"; anything else is a path projected
            // through Camera.main.
            if (p.Length == 2 && float.TryParse(p[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
                && float.TryParse(p[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y))
                return new Vector2(x, y);
            return Camera.main.WorldToScreenPoint(Find(where).transform.position);
        }

        static string Tap(string where)
        {
            Vector2 at = ScreenPoint(where);
            Engine.MouseDown(at);
            // The press is held for one frame before the release.
            Engine.Step(Frame);
            Engine.MouseUp();
            Engine.Run(0.2f, Frame);
            return "tapped " + where + " at " + at;
        }

        /// <summary>A press held while it moves over each of the given paths in turn.</summary>
        static string Drag(string paths)
        {
            // The first place gets the press and each further one a move with one frame after it;
            // the count in the answer includes the start.
            string[] p = paths.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Engine.MouseDown(ScreenPoint(p[0]));
            Engine.Step(Frame);
            foreach (string step in p.Skip(1)) { Engine.MouseMove(ScreenPoint(step)); Engine.Step(Frame); }
            Engine.MouseUp();
            Engine.Run(0.2f, Frame);
            return "dragged over " + p.Length + " places";
        }

        /// <summary>The active, visible objects under path (or the whole scene) that show something.</summary>
        static string Show(string path)
        {
            var sb = new StringBuilder();
            // With no path, every active root is shown plainly; with one, only that object, in
            // detail, and Find throws if it is inactive.
            var tops = path == "" ? Engine.Roots().Where(r => r.activeInHierarchy) : new[] { Find(path) };
            foreach (var g in tops) Describe(g.transform, PathOf(g.transform), sb, path != "");
            // Trims the last line's newline.
            return sb.Length == 0 ? "nothing to show" : sb.ToString().TrimEnd();
        }

        /// <summary>
        /// Names are joined without "[n]" indices, so siblings of one name print the same path.
        /// </summary>
        static string PathOf(Transform t) => t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;

        static void Describe(Transform t, string path, StringBuilder sb, bool detailed)
        {
            // activeSelf is enough because children are only reached through shown parents;
            // zero-scaled objects are skipped with their subtree unless detailed.
            if (!t.gameObject.activeSelf || (t.localScale == Vector3.zero && !detailed)) return;
            var d = new List<string>();
            foreach (var c in t.gameObject.GetComponents<Component>())
            {
                // Each component adds at most one entry from the first matching case; an unfilled
                // Image at full fill adds nothing.
                switch (c)
                {
                    // Newlines are escaped so each object's description stays on one line.
                    case TextMeshProUGUI x when x.text != "": d.Add("\"" + x.text.Replace("\n", "\\n") + "\""); break;
                    case TextMeshPro x when x.text != "": d.Add("\"" + x.text.Replace("\n", "\\n") + "\""); break;
                    case Text x when x.text != "": d.Add("\"" + x.text + "\""); break;
                    case IntToImage x: d.Add("= " + x.Number); break;
                    case Image x when x.type == Image.Type.Filled || x.fillAmount < 1: d.Add("fill " + x.fillAmount.ToString("0.00", CultureInfo.InvariantCulture)); break;
                    case Button x: d.Add(x.IsInteractable() ? "button" : "button (not interactable)"); break;
                    case Toggle x: d.Add(x.isOn ? "[x]" : "[ ]"); break;
                    case InputField x: d.Add("input \"" + x.text + "\""); break;
                    case Dropdown x: d.Add("dropdown " + x.value); break;
                    // One entry per Animators state: key 0 prints as "anim idle", key 1 as "anim1
                    // walk".
                    case Animator x: d.AddRange(x.States.Select(s => "anim" + (s.Key == 0 ? "" : s.Key.ToString()) + " " + s.Value)); break;
                    case OnClick _: d.Add("tap target"); break;
                    case ParticleSystem x when x.isPlaying: d.Add("playing"); break;
                    case AudioSource x when x.mute: d.Add("muted"); break;
                }
                // Outside the switch, so in detail a sprite or image name is added beside that
                // component's other entry.
                if (detailed && c is SpriteRenderer sr && sr.enabled && sr.sprite != null) d.Add("sprite " + sr.sprite.name);
                if (detailed && c is Image im && im.enabled && im.sprite != null) d.Add("image " + im.sprite.name);
            }
            if (t.CompareTag("Collectable")) d.Add("collectable");
            if (t.localScale == Vector3.zero) d.Add("(scale 0)");
            // Objects with nothing to show print no line, but their children are still described.
            if (d.Count > 0) sb.AppendLine(path + ": " + string.Join("; ", d));
            foreach (Transform ch in t) Describe(ch, path + "/" + ch.name, sb, detailed);
        }
    }
}

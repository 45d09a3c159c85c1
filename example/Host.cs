/*
 * Runs typed commands one line at a time against the simulated engine and prints what changed on
 * screen. Execute takes a snapshot of every object, runs the command through Run (which pokes the
 * Engine and usually steps it one frame), then prints a diff. If the command loaded a scene, it
 * prints the new scene's texts instead. Find resolves the names every command uses and throws
 * ArgumentException when nothing matches. Execute catches that exception, so a bad name prints a
 * message and does not stop the run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The typed commands, one a line: each does the engine's part (a load, a tap, a press, a key,
    /// a message, time passing) and prints what changed on screen.
    /// </summary>
    public class Host
    {
        readonly TextWriter output;

        public Host(TextWriter output)
        {
            this.output = output;
        }

        public void Execute(string line)
        {
            // Blank lines and lines starting with "#" are skipped before the echo, so a script can
            // carry comments without producing output.
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return;
            output?.WriteLine("> " + line);
            string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Dictionary<GameObject, Seen> before = Snapshot();
            // A change in the count of "[scene]" log entries is how a load is detected. After a
            // load the old snapshot no longer matches the new objects, so a diff would be noise.
            int loads = Engine.Log.Count(l => l.StartsWith("[scene]"));
            try
            {
                // Only ArgumentException is caught below, and any other exception leaves Execute.
                // Enum.Parse of an unknown key name throws ArgumentException, so "key Foo" is
                // reported like a missing object.
                if (!Run(w)) output?.WriteLine("  unknown command: " + w[0]);
            }
            catch (ArgumentException e)
            {
                output?.WriteLine("  " + e.Message);
            }
            // Either Loaded or Changes runs after each command, never both.
            if (loads != Engine.Log.Count(l => l.StartsWith("[scene]"))) Loaded();
            else Changes(before);
        }

        bool Run(string[] w)
        {
            switch (w[0])
            {
                case "load":
                    // A numeric argument loads by build index, and anything else loads by scene
                    // name, so "load 1" and "load Menu" take different paths.
                    if (int.TryParse(w[1], out int index)) Engine.LoadScene(index);
                    else Engine.LoadScene(w[1]);
                    Engine.Step();
                    return true;
                case "tap": Tap(w[1]); return true;
                case "press":
                    // The optional screen point needs both coordinates. "press Trigger 10" has
                    // only three words, so it falls back to the object's own screen position.
                    Press(w[1], w.Length > 3 ? Point(w[2], w[3]) : (Vector3?)null);
                    return true;
                case "drag":
                    Engine.Drag(Point(w[1], w[2]));
                    Engine.Step();
                    return true;
                case "release":
                    Engine.Release();
                    Engine.Step();
                    return true;
                case "key":
                    Engine.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
                    Engine.Step();
                    return true;
                case "axis":
                    Engine.SetAxis("Horizontal", Number(w[1]));
                    Engine.SetAxis("Vertical", Number(w[2]));
                    Engine.Step();
                    return true;
                case "slide":
                    Require<Slider>(w[1]).value = Number(w[2]);
                    Engine.Step();
                    return true;
                case "net":
                    // Any word other than "wifi" or "carrier" means not reachable. No frame is
                    // stepped, so the change shows only when a later command steps or waits.
                    Application.internetReachability = w[1] == "wifi" ? NetworkReachability.ReachableViaLocalAreaNetwork
                        : w[1] == "carrier" ? NetworkReachability.ReachableViaCarrierDataNetwork : NetworkReachability.NotReachable;
                    return true;
                case "send":
                    // The words after the method name are joined back with single spaces into one
                    // string argument. With no extra words the message is sent with a null
                    // argument.
                    Find(w[1]).SendMessage(w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null);
                    Engine.Step();
                    return true;
                case "wait":
                    Engine.Run(Number(w[1]));
                    return true;
                case "show":
                    output?.WriteLine("  " + Describe(Find(w[1])));
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Invariant culture makes "0.5" parse the same on every machine locale.
        /// </summary>
        static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
        static Vector3 Point(string x, string y) => new Vector3(Number(x), Number(y), 0);

        /// <summary>The object by name, or a path of names; an active one first.</summary>
        public static GameObject Find(string name)
        {
            // Only the first path segment is searched globally. The rest is resolved relative to
            // it by transform.Find; for example, "Canvas/GameUI/RoundOver" finds an object named
            // Canvas and then looks up "GameUI/RoundOver" beneath it.
            string[] path = name.Split('/');
            List<GameObject> found = Engine.Objects.Where(g => g.name == path[0]).ToList();
            // When several objects share a name, an active one is preferred over a hidden one.
            // This prefers a live copy of an object kept across scenes over an inactive duplicate.
            GameObject go = found.FirstOrDefault(g => g.activeInHierarchy) ?? found.FirstOrDefault();
            if (go != null && path.Length > 1) go = go.transform.Find(string.Join("/", path.Skip(1)))?.gameObject;
            if (go == null) throw new ArgumentException("no object named " + name);
            return go;
        }

        /// <summary>
        /// A missing component is turned into ArgumentException, so Execute prints it like an
        /// unknown name.
        /// </summary>
        static T Require<T>(string name) where T : class =>
            Find(name).GetComponent<T>() ?? throw new ArgumentException(name + " has no " + typeof(T).Name);

        /// <summary>A button's onClick, a toggle's flip, else a pointer down and up on the object.</summary>
        public void Tap(string name)
        {
            GameObject go = Find(name);
            Button b = go.GetComponent<Button>();
            Toggle t = go.GetComponent<Toggle>();
            // A hidden object is reported and not acted on. The frame is still stepped below.
            if (!go.activeInHierarchy) output?.WriteLine("  " + name + " is hidden");
            else if (b != null)
            {
                // A button must be both interactable and enabled to respond; that is the same test
                // Snapshot uses for "enabled".
                if (b.interactable && b.enabled) b.onClick.Invoke();
                else output?.WriteLine("  " + name + " does not respond");
            }
            else if (t != null)
            {
                if (t.interactable) t.isOn = !t.isOn;
                else output?.WriteLine("  " + name + " does not respond");
            }
            else
            {
                // A plain object gets a full press and release. Press already steps one frame, so
                // the release lands on the next frame and then Step runs again.
                Press(name, null);
                Engine.Release();
            }
            Engine.Step();
        }

        /// <summary>The pointer goes down on the object (at its place on screen unless a point is
        /// given) and stays held until release.</summary>
        public void Press(string name, Vector3? screenPoint)
        {
            GameObject go = Find(name);
            Camera cam = Camera.main;
            // With no main camera the press lands at the screen origin.
            Engine.Press(go, screenPoint ?? (cam != null ? cam.WorldToScreenPoint(go.transform.position) : Vector3.zero));
            Engine.Step();
        }

        class Seen
        {
            public bool active;
            /// <summary>
            /// anim holds the Animator state, or, when there is no Animator, the Animation clip.
            /// </summary>
            public string text, anim, sound;
            public int plays;
            public bool interactable, on, drawn;
        }

        static Dictionary<GameObject, Seen> Snapshot()
        {
            // Entries are keyed by reference, not by any Equals override. An object destroyed
            // during the command therefore keeps its entry and can be reported as destroyed.
            Dictionary<GameObject, Seen> all = new Dictionary<GameObject, Seen>(ReferenceEqualityComparer.Instance);
            foreach (GameObject g in Engine.Objects)
            {
                AudioSource a = g.GetComponent<AudioSource>();
                Selectable s = g.GetComponent<Selectable>();
                all[g] = new Seen
                {
                    active = g.activeInHierarchy,
                    text = g.GetComponent<Text>()?.text,
                    anim = g.GetComponent<Animator>()?.state ?? g.GetComponent<Animation>()?.clip,
                    sound = a?.lastPlayed,
                    plays = a?.plays ?? 0,
                    interactable = s == null || (s.interactable && ((Behaviour)s).enabled),
                    on = g.GetComponent<Toggle>()?.isOn ?? false,
                    drawn = g.GetComponent<Renderer>()?.enabled ?? false,
                };
            }
            return all;
        }

        /// <summary>Prints what changed: objects shown (with the texts they show) or hidden, and on
        /// what stayed visible, texts, animation states, sounds, enabled, on/off and renderer states.</summary>
        void Changes(Dictionary<GameObject, Seen> before)
        {
            Dictionary<GameObject, Seen> after = Snapshot();
            bool WasActive(GameObject g) => g != null && before.TryGetValue(g, out Seen s) && s.active;
            bool IsActive(GameObject g) => g != null && after.TryGetValue(g, out Seen s) && s.active;
            foreach (KeyValuePair<GameObject, Seen> b in before)
            {
                GameObject parent = b.Key.transform.parent?.gameObject;
                // Only the topmost object that went hidden is listed. A child is listed only if
                // its parent is still active or was already hidden; if a panel and its visible
                // label hide together, just "- panel" is printed.
                if (b.Value.active && !IsActive(b.Key) && (parent == null || IsActive(parent) || !WasActive(parent)))
                    output?.WriteLine("  - " + b.Key.name + (b.Key == null ? " (destroyed)" : ""));
            }
            foreach (KeyValuePair<GameObject, Seen> a in after)
            {
                if (!a.Value.active) continue;
                before.TryGetValue(a.Key, out Seen b);
                string n = a.Key.name;
                // An object created during the command has no earlier entry and is treated as
                // newly shown.
                if (b == null || !b.active)
                {
                    GameObject parent = a.Key.transform.parent?.gameObject;
                    // A newly shown object is listed only when its parent was already active. It
                    // is printed with the texts of its subtree, so children shown with it are not
                    // listed again.
                    if (parent == null || WasActive(parent) || !IsActive(parent)) output?.WriteLine("  + " + n + Texts(a.Key));
                    continue;
                }
                if (a.Value.text != b.text) output?.WriteLine("  " + n + ": \"" + a.Value.text.Replace("\n", "\\n") + "\"");
                if (a.Value.anim != b.anim && !string.IsNullOrEmpty(a.Value.anim)) output?.WriteLine("  " + n + ": plays " + a.Value.anim);
                // Sounds are counted by the plays counter, not by lastPlayed, so repeating the
                // same clip still reports. For example, plays going from 3 to 5 prints the clip
                // name with "(x2)".
                if (a.Value.plays > b.plays) output?.WriteLine("  " + n + ": sound " + a.Value.sound + (a.Value.plays - b.plays > 1 ? " (x" + (a.Value.plays - b.plays) + ")" : ""));
                if (a.Value.interactable != b.interactable) output?.WriteLine("  " + n + ": " + (a.Value.interactable ? "enabled" : "disabled"));
                if (a.Value.on != b.on) output?.WriteLine("  " + n + ": " + (a.Value.on ? "on" : "off"));
                if (a.Value.drawn != b.drawn) output?.WriteLine("  " + n + ": renderer " + (a.Value.drawn ? "on" : "off"));
            }
        }

        /// <summary>The texts an object shows, the first twelve.</summary>
        static string Texts(GameObject g)
        {
            // IsUnder counts the object itself, so its own Text comes first. After that come the
            // active descendants in Engine.Objects order, and empty texts are dropped.
            string[] texts = Engine.Objects.Where(o => o.activeInHierarchy && IsUnder(o, g))
                .Select(o => o.GetComponent<Text>()?.text).Where(t => !string.IsNullOrEmpty(t)).Select(t => t.Replace("\n", "\\n")).ToArray();
            if (texts.Length == 0) return "";
            // For example, 15 texts print the first 12 joined with " | " followed by " | ...".
            return ": " + string.Join(" | ", texts.Take(12)) + (texts.Length > 12 ? " | ..." : "");
        }

        static bool IsUnder(GameObject o, GameObject g)
        {
            // This walks up from o through its parents until it reaches the root.
            for (Transform t = o.transform; t != null; t = t.parent)
                if (t.gameObject == g) return true;
            return false;
        }

        /// <summary>After a scene load: the texts the scene shows.</summary>
        void Loaded()
        {
            // Every active object with non-empty text is printed, newlines escaped, in
            // Engine.Objects order.
            foreach (GameObject g in Engine.Objects.Where(g => g.activeInHierarchy))
            {
                string text = g.GetComponent<Text>()?.text;
                if (!string.IsNullOrEmpty(text)) output?.WriteLine("  " + g.name + ": \"" + text.Replace("\n", "\\n") + "\"");
            }
        }

        /// <summary>What `show` prints: active, position, text, animation state, last sound, and the
        /// public static values of the object's scripts.</summary>
        public static string Describe(GameObject g)
        {
            List<string> parts = new List<string> { g.name + ":", g.activeInHierarchy ? "active" : "hidden" };
            // UI objects report their anchored position, and all others report their world
            // position.
            parts.Add(g.transform is RectTransform r ? "at " + r.anchoredPosition : "at " + g.transform.position);
            if (g.GetComponent<Text>() is Text t) parts.Add("text \"" + t.text.Replace("\n", "\\n") + "\" " + t.color);
            if (g.GetComponent<Image>() is Image i) parts.Add("fill " + i.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + (i.sprite != null ? " sprite " + i.sprite.name : ""));
            if (g.GetComponent<SpriteRenderer>() is SpriteRenderer sr) parts.Add("sprite " + (sr.sprite?.name ?? "none") + (sr.enabled ? "" : " (off)") + " " + sr.color);
            if (g.GetComponent<Animator>() is Animator an) parts.Add("animator " + an.state + (an.enabled ? "" : " (off)"));
            if (g.GetComponent<Animation>() is Animation am) parts.Add("animation " + am.clip);
            if (g.GetComponent<AudioSource>() is AudioSource a) parts.Add("sound " + a.lastPlayed + " (" + a.plays + " plays)");
            if (g.GetComponent<ParticleSystem>() is ParticleSystem p) parts.Add("particles " + p.plays + " plays, " + p.emitted + " emitted");
            if (g.GetComponent<Selectable>() is Selectable s) parts.Add(s.interactable && ((Behaviour)s).enabled ? "enabled" : "disabled");
            if (g.GetComponent<Toggle>() is Toggle tg) parts.Add(tg.isOn ? "on" : "off");
            if (g.GetComponent<Slider>() is Slider sl) parts.Add("value " + sl.value.ToString(CultureInfo.InvariantCulture));
            // Only scripts from the same assembly as guncontrol are inspected. For each, the
            // public static fields it declares itself are listed if they are primitive and not
            // const, which shows shared game state such as counters and flags.
            foreach (MonoBehaviour mb in g.GetComponents<MonoBehaviour>().Where(m => m.GetType().Assembly == typeof(guncontrol).Assembly))
            {
                string[] statics = mb.GetType().GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.DeclaredOnly)
                    .Where(f => f.FieldType.IsPrimitive && !f.IsLiteral).Select(f => f.Name + " " + f.GetValue(null)).ToArray();
                if (statics.Length > 0) parts.Add(mb.GetType().Name + " {" + string.Join(", ", statics) + "}");
            }
            return string.Join(" ", parts);
        }
    }
}

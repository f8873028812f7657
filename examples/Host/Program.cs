// The example host: plays the Unity engine's part for the game. It builds the scene (UI root with its camera,
// the main camera, the start object), runs frames and turns typed lines into input; it opens the
// screens whose callers are not among the game's files and adds scripts to the scene. Nothing more.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using HedgehogTeam.EasyTouch;
using Ixberex;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Set only by BuildScene; Find and PrintScreen start from it, so both fail with a null
        /// reference until BuildScene has run.
        /// </summary>
        static UIRoot s_UIRoot;

        public static void Main()
        {
            Run(Console.In, Console.Out);
        }

        // Frames run between lines, with a little real time so that replies of the servers arrive.
        static void Pump(float seconds)
        {
            // CeilToInt rounds up, so any positive duration runs at least one frame, and zero or a
            // negative one runs none.
            for (int i = 0; i < Mathf.CeilToInt(seconds / EngineLoop.FrameTime); i++)
            {
                EngineLoop.RunFrame();
                // Each frame also waits 10 ms of real time, so the total wait is the frame count
                // times 10 ms, whatever FrameTime is.
                System.Threading.Thread.Sleep(10);
            }
        }

        public static void Run(System.IO.TextReader input, System.IO.TextWriter output)
        {
            EngineLoop.Reset(Application.persistentDataPath);
            BuildScene();
            // A second of frames runs before the first command is read, so the start object has
            // its first frames first.
            Pump(1);
            string line;
            while ((line = input.ReadLine()) != null)
            {
                // Words are split on single spaces, so a double space gives an empty word and a
                // blank line gives one empty word, which the "" case accepts.
                string[] words = line.Trim().Split(' ');
                try
                {
                    // Only "quit" returns false, and then the run ends without the closing pump.
                    if (!Execute(words, output))
                    {
                        return;
                    }
                }
                catch (Exception e)
                {
                    // A failing command, such as a path with nothing at it, a missing word or a
                    // bad number, is reported with "! " and the next line is read.
                    output.WriteLine("! " + e.Message);
                }
                // Frames run after every command, failed ones too, so its effects show before the
                // next line.
                Pump(0.5f);
            }
        }

        public static void BuildScene()
        {
            // The UI root's view is the component alone: its camera is a placeholder child.
            s_UIRoot = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UIRoot")).GetComponent<UIRoot>();
            s_UIRoot.gameObject.AddComponent<UnityEngine.EventSystems.EventSystem>();
            // The MainCamera tag is what makes Camera.main find this camera.
            new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            new GameObject("GameStart").AddComponent<GameStart>();
        }

        // A path segment is a child's name, with [i] for the i-th of the siblings that share it.
        static string Segment(Transform child)
        {
            // Siblings are compared by name, and the index counts only the same-named ones: for
            // three children called "Item", the second is "Item[1]", while a lone child keeps its
            // bare name.
            List<Transform> same = child.parent.Cast<Transform>().Where(c => c.name == child.name).ToList();
            return same.Count > 1 ? child.name + "[" + same.IndexOf(child) + "]" : child.name;
        }

        static GameObject Find(string path)
        {
            Transform t = s_UIRoot.transform;
            foreach (string segment in path.Split('/'))
            {
                // "Item[2]" loses its final "]" and splits at "[" into "Item" and "2", while
                // "Title" gives one part and so index 0.
                string[] parts = segment.TrimEnd(']').Split('[');
                // A name or index that matches nothing gives null, and the null-conditional keeps
                // t null for the remaining segments.
                t = t?.Cast<Transform>().Where(c => c.name == parts[0]).ElementAtOrDefault(parts.Length > 1 ? int.Parse(parts[1]) : 0);
            }
            // Only when the path fails under the UI root is the whole path passed to
            // EngineLoop.Find.
            GameObject go = t != null ? t.gameObject : EngineLoop.Find(path);
            return go ?? throw new ArgumentException("nothing at " + path);
        }

        static bool Execute(string[] w, System.IO.TextWriter output)
        {
            switch (w[0])
            {
                case "click":
                    Button button = Find(w[1]).GetComponent<Button>();
                    // A button that is off or inactive ignores the click silently, as it would for
                    // a player.
                    if (button.interactable && button.isActiveAndEnabled)
                    {
                        button.onClick.Invoke();
                    }
                    break;
                case "toggle":
                    // Any word but "on" turns the toggle off.
                    Find(w[1]).GetComponent<Toggle>().isOn = w[2] == "on";
                    break;
                case "type":
                    // The rest of the line is joined back with single spaces, so the runs of
                    // spaces split apart earlier come back.
                    Find(w[1]).GetComponent<InputField>().text = string.Join(" ", w.Skip(2));
                    break;
                case "press":
                case "drag":
                case "release":
                    GameObject target = Find(w[1]);
                    // Invariant culture reads "12.5" the same on every locale.
                    var pos = new Vector2(float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture));
                    EngineLoop.mousePosition = pos;
                    var data = new PointerEventData(null) { position = pos, pressPosition = pos };
                    // Only components on the target itself receive the event, not its parents, and
                    // each handler of the kind the verb names gets it once.
                    foreach (IEventSystemHandler h in target.GetComponents<IEventSystemHandler>())
                    {
                        if (w[0] == "press" && h is IPointerDownHandler down)
                        {
                            down.OnPointerDown(data);
                        }
                        else if (w[0] == "drag" && h is IDragHandler drag)
                        {
                            drag.OnDrag(data);
                        }
                        else if (w[0] == "release" && h is IPointerUpHandler up)
                        {
                            up.OnPointerUp(data);
                        }
                    }
                    break;
                case "touch":
                    EngineLoop.pointerTarget = Find(w[1]);
                    TSingleton<InputMgr>.S.Touch(new Gesture());
                    break;
                case "key":
                    // Enum.Parse is case-sensitive here, so the name must match a KeyCode member
                    // exactly, as in "key Space".
                    EngineLoop.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1]));
                    break;
                case "back":
                    EngineLoop.PressKey(KeyCode.Escape);
                    break;
                case "open":
                    // The part of the game's screens that are not among these files: opens a registered panel.
                    Type idType = new[] { typeof(UIID), typeof(CreditUI), typeof(EngineUI) }.FirstOrDefault(t => Enum.IsDefined(t, w[1]))
                        ?? throw new ArgumentException("no panel id " + w[1]);
                    // Each extra word becomes an int when it parses as one, null for "null", and a
                    // string otherwise: "3 null abc" gives {3, null, "abc"}.
                    object[] args = w.Skip(2).Select(a => int.TryParse(a, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : a == "null" ? null : (object)a).ToArray();
                    TMonoSingleton<UIMgr>.S.OpenPanel((Enum)Enum.Parse(idType, w[1]), args);
                    break;
                case "add":
                    // A scene object holding the script, as a scene made in the editor would have.
                    Type script = typeof(GameStart).Assembly.GetTypes().FirstOrDefault(t => t.Name == w[1] && typeof(MonoBehaviour).IsAssignableFrom(t))
                        ?? throw new ArgumentException("no script " + w[1]);
                    new GameObject(w[1]).AddComponent(script);
                    break;
                case "wait":
                    Pump(float.Parse(w[1], CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    PrintScreen(output);
                    break;
                case "quit":
                    // Scripts get their OnApplicationQuit before the run ends.
                    EngineLoop.Broadcast("OnApplicationQuit");
                    return false;
                case "":
                    break;
                default:
                    output.WriteLine("! unknown command " + w[0]);
                    break;
            }
            return true;
        }

        // Every open panel with its texts and visible controls, then the toasts.
        static void PrintScreen(System.IO.TextWriter output)
        {
            foreach (Transform panel in s_UIRoot.transform)
            {
                // activeSelf reads the panel's own flag, and children without an AbstractPanel are
                // not panels, so both kinds are skipped.
                if (!panel.gameObject.activeSelf || panel.GetComponent<AbstractPanel>() == null)
                {
                    continue;
                }
                string name = Segment(panel);
                output.WriteLine("[" + name + "]");
                Describe(panel, name, output);
            }
            foreach (Transform toast in s_UIRoot.transform)
            {
                // Toasts are found by name alone, with no active check, so inactive ones print
                // too.
                if (toast.name == "FloatMessage")
                {
                    output.WriteLine("(toast) " + toast.GetComponent<Text>().text);
                }
            }
        }

        static void Describe(Transform t, string path, System.IO.TextWriter output)
        {
            foreach (Transform child in t)
            {
                // An inactive child hides its whole subtree, because the recursion below is
                // skipped as well.
                if (!child.gameObject.activeSelf)
                {
                    continue;
                }
                string p = path + "/" + Segment(child);
                var parts = new List<string>();
                Text text = child.GetComponent<Text>();
                if (text != null && !string.IsNullOrEmpty(text.text))
                {
                    parts.Add("\"" + text.text + "\"");
                }
                Button button = child.GetComponent<Button>();
                if (button != null)
                {
                    parts.Add(button.interactable ? "button" : "button (off)");
                }
                Toggle toggle = child.GetComponent<Toggle>();
                if (toggle != null)
                {
                    parts.Add("toggle " + (toggle.isOn ? "on" : "off"));
                }
                InputField input = child.GetComponent<InputField>();
                if (input != null)
                {
                    parts.Add("input \"" + input.text + "\"");
                }
                // A node with nothing to show prints no line but is still searched, so a line such
                // as "  Panel/Row[1]/Label: "OK", button" can appear below a silent parent.
                if (parts.Count > 0)
                {
                    output.WriteLine("  " + p + ": " + string.Join(", ", parts));
                }
                Describe(child, p, output);
            }
        }
    }
}

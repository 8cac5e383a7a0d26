// The start: plays Unity's part. Runs the engine stand-in's player loop, loads the first scene and reads typed commands
// on standard input that stand for a person's mouse and keyboard (see README, "Start").
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using SimpleFileBrowser;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FenveNix.Host
{
    public static class Program
    {
        private const string Help = @"commands:
  frames N            run N frames          wait S        run frames for S seconds
  click NAME          click a button, toggle, dropdown or any clickable object (by name or label; NAME#N: the Nth of that name)
  type NAME TEXT      type TEXT into an input field (by name or placeholder), then leave it
  choose NAME OPTION  choose a dropdown option (by text or index)
  toggle NAME on|off  set a toggle (or the one beside a label)
  slide NAME VALUE    drag a slider to VALUE
  key KEY             press and release a key (UnityEngine.KeyCode name)
  hold KEY / release KEY
  pick PATH...        answer the open file browser (pick cancel: cancel it)
  ui                  print what a person sees: open views and windows (<name>), texts, buttons, toggles, inputs, dropdowns,
                      and the file browser when it is open
  tree                print the scene tree
  help / quit";

        public static int Main(string[] args)
        {
            Engine.InstallMainThread();
            Scenes.Register();
            SceneManager.LoadScene(args.Length > 0 ? args[0] : Scenes.First);

            var commands = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null) commands.Add(line);
                commands.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            Console.WriteLine("FenveNix host ready. Type 'help' for commands.");
            while (!Application.QuitRequested)
            {
                if (commands.TryTake(out string line, 16))
                {
                    try { if (!Run(line.Trim())) break; }
                    catch (Exception e) { Console.WriteLine("! " + e.Message); }
                }
                else if (commands.IsCompleted) { Frames(30); break; }
                Engine.RunFrame();
            }
            if (!Application.QuitRequested) Engine.Quit();
            // As Unity does when the player quits: every object is destroyed (OnDisable, OnDestroy), the preferences written.
            foreach (GameObject root in Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt).SelectMany(s => s.GetRootGameObjects()).ToArray())
                UnityEngine.Object.DestroyImmediate(root);
            PlayerPrefs.Save();
            return 0;
        }

        private static void Frames(int n)
        {
            for (int i = 0; i < n; i++) { Engine.RunFrame(); Thread.Sleep(5); }
        }

        private static bool Run(string line)
        {
            if (line.Length == 0 || line.StartsWith("#")) return true;
            Console.WriteLine("> " + line);
            string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string arg = line.Substring(w[0].Length).Trim();
            switch (w[0].ToLowerInvariant())
            {
                case "quit": case "exit": return false;
                case "help": Console.WriteLine(Help); return true;
                case "frames": Frames(int.Parse(w[1])); return true;
                case "wait":
                    float until = Time.realtimeSinceStartup + float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture);
                    while (Time.realtimeSinceStartup < until) Frames(1);
                    return true;
                case "click": Click(Find(arg, true)); break;
                case "type":
                    var input = Find(w[1], false).GetComponent<TMP_InputField>() ?? throw new ArgumentException(w[1] + " is not an input field");
                    input.OnSelect(new BaseEventData(EventSystem.current));
                    input.text = w.Length > 2 ? w[2] : "";
                    input.OnDeselect(new BaseEventData(EventSystem.current));
                    break;
                case "choose":
                    var dropdown = Find(w[1], false).GetComponent<TMP_Dropdown>() ?? throw new ArgumentException(w[1] + " is not a dropdown");
                    int index = dropdown.options.FindIndex(o => o.text == w[2]);
                    dropdown.value = index >= 0 ? index : int.Parse(w[2]);
                    break;
                case "toggle":
                    GameObject named = Find(w[1], false);
                    // A toggle, or the one beside a label.
                    var toggle = named.GetComponent<Toggle>() ?? named.transform.parent?.GetComponentInChildren<Toggle>() ?? throw new ArgumentException(w[1] + " is not a toggle");
                    toggle.isOn = w.Length < 3 || w[2] == "on";
                    break;
                case "slide":
                    var slider = Find(w[1], false).GetComponent<Slider>() ?? throw new ArgumentException(w[1] + " is not a slider");
                    slider.value = float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "key":
                    var key = Enum.Parse<KeyCode>(w[1], true);
                    Input.SetKey(key, true); Frames(1); Input.SetKey(key, false);
                    break;
                case "hold": Input.SetKey(Enum.Parse<KeyCode>(w[1], true), true); break;
                case "release": Input.SetKey(Enum.Parse<KeyCode>(w[1], true), false); break;
                case "pick":
                    if (arg == "cancel") FileBrowser.Cancel(); else FileBrowser.Answer(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                    break;
                case "ui": Console.Write(Show.Ui()); return true;
                case "tree": Console.Write(Show.Tree()); return true;
                default: Console.WriteLine("unknown command; 'help' lists them"); return true;
            }
            Frames(2);
            return true;
        }

        private static void Click(GameObject target)
        {
            var data = new PointerEventData(EventSystem.current);
            var handlers = target.GetComponents<IPointerClickHandler>();
            if (handlers.Length == 0) throw new ArgumentException(target.name + " cannot be clicked");
            foreach (IPointerClickHandler h in handlers) h.OnPointerClick(data);
        }

        // An active object by name, else by the text of its label (or an input's placeholder).
        private static GameObject Find(string name, bool clickable)
        {
            GameObject[] live = Show.Visible().ToArray();
            // NAME#N: the Nth (from 1) of the visible objects that share a name (the breadcrumb's steps).
            int hash = name.LastIndexOf('#');
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int nth))
                return live.Where(g => g.name.Equals(name.Substring(0, hash), StringComparison.OrdinalIgnoreCase)).ElementAtOrDefault(nth - 1)
                       ?? throw new ArgumentException("nothing visible is named '" + name + "'");
            GameObject byName = live.FirstOrDefault(g => g.name.Equals(name, StringComparison.OrdinalIgnoreCase) && (!clickable || g.GetComponent<IPointerClickHandler>() != null))
                                ?? live.FirstOrDefault(g => g.name.Equals(name, StringComparison.OrdinalIgnoreCase));
            if (byName != null) return byName;
            foreach (TMP_Text label in live.Select(g => g.GetComponent<TMP_Text>()).Where(t => t != null))
                if (string.Equals(label.text?.Trim(), name, StringComparison.OrdinalIgnoreCase))
                {
                    for (Transform t = label.transform; t != null; t = t.parent)
                        if (t.GetComponent<Selectable>() != null || clickable && t.GetComponent<IPointerClickHandler>() != null) return t.gameObject;
                    return label.gameObject;
                }
            throw new ArgumentException("nothing visible is named '" + name + "'");
        }
    }
}

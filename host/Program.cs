// The start: plays Unity's part. Runs the engine stand-in's player loop, loads the first scene and reads typed commands
// on standard input that stand for a person's mouse and keyboard (see README, "Start").
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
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
    /// <summary>
    /// Runs the whole session from static state: Main owns the frame loop, Run handles one command
    /// at a time, and the pointer helpers share pressed, dragged and EventSystem.pointerOverUI
    /// between the press, drag, hover and release commands.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed as it stands by the help command; nothing checks it against the cases in Run, so
        /// a new command needs a line here as well.
        /// </summary>
        private const string Help = @"commands:
  frames N            run N frames          wait S        run frames for S seconds
  click NAME          click a button, toggle, dropdown or any clickable object (by name or label; NAME#N: the Nth of that name)
  type NAME TEXT      type TEXT into an input field (by name or placeholder), then leave it
  choose NAME OPTION  choose a dropdown option (by text or index)
  toggle NAME on|off  set a toggle (or the one beside a label)
  slide NAME VALUE    drag a slider to VALUE
  key KEY             press and release a key (UnityEngine.KeyCode name)
  hold KEY / release KEY
  point X Y | point NAME      move the pointer over the 3D view to a screen point (pixels from the bottom left) or onto an object
  hover NAME                  move the pointer onto a UI object (by name or label), as click finds it
  press [left|right|middle]   press a mouse button where the pointer is (held until release)
  drag X Y | drag NAME        move the pointer there in steps, a frame each (with a button held: a drag); from a press on
                              the UI it drags that object onto the UI object NAME
  release [left|right|middle] release the mouse button (on the UI object it was pressed on: a click)
  pick PATH...        answer the open file browser (pick cancel: cancel it)
  ui                  print what a person sees: open views and windows (<name>), texts, buttons, toggles, inputs, dropdowns,
                      and the file browser when it is open
  tree                print the scene tree
  help / quit";

        public static int Main(string[] args)
        {
            // Runs ahead of scene registration and the first load, which both run engine code.
            Engine.InstallMainThread();
            Scenes.Register();
            // The first argument names the scene to start in, for example WeaponSampleGame;
            // without one the run starts at Scenes.First.
            SceneManager.LoadScene(args.Length > 0 ? args[0] : Scenes.First);

            // Lines pass from the reader thread to the main loop through this queue, so waiting on
            // the console never holds back frames.
            var commands = new BlockingCollection<string>();
            var reader = new Thread(() =>
            {
                // ReadLine returns null at end of input; CompleteAdding then lets the loop see
                // IsCompleted once the queue is drained.
                string line;
                while ((line = Console.ReadLine()) != null) commands.Add(line);
                commands.CompleteAdding();
            }) { IsBackground = true };
            reader.Start();

            Console.WriteLine("FenveNix host ready. Type 'help' for commands.");
            while (!Application.QuitRequested)
            {
                // Each turn waits up to 16 ms for a command. When input has ended and the queue is
                // empty, 30 more frames run so the last command's effects settle, and then the
                // loop ends.
                if (commands.TryTake(out string line, 16))
                {
                    // A command that throws, such as a bad number, a missing word or an unknown
                    // name, is printed after a '!' and the loop goes on; only quit or exit, which
                    // return false, end it.
                    try { if (!Run(line.Trim())) break; }
                    catch (Exception e) { Console.WriteLine("! " + e.Message); }
                }
                else if (commands.IsCompleted) { Frames(30); break; }
                // Runs on every turn, whether or not a command came, so frames keep going while
                // input is idle.
                Engine.RunFrame();
            }
            // Quit is requested here only when the loop ended through a command or the end of
            // input, not when the game had already asked for it.
            if (!Application.QuitRequested) Engine.Quit();
            // As Unity does when the player quits: every object is destroyed (OnDisable, OnDestroy), the preferences written.
            foreach (GameObject root in Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt).SelectMany(s => s.GetRootGameObjects()).ToArray())
                UnityEngine.Object.DestroyImmediate(root);
            // Saved after every root is destroyed, so preferences set in OnDisable or OnDestroy
            // are written too.
            PlayerPrefs.Save();
            return 0;
        }

        private static void Frames(int n)
        {
            // The 5 ms sleep lets real time pass between frames for code that reads it; an n of
            // zero or less runs no frame.
            for (int i = 0; i < n; i++) { Engine.RunFrame(); Thread.Sleep(5); }
        }

        private static bool Run(string line)
        {
            // Empty lines and lines starting with # are skipped without an echo, so command
            // scripts can carry comments.
            if (line.Length == 0 || line.StartsWith("#")) return true;
            Console.WriteLine("> " + line);
            // At most three words, so w[2] keeps the rest of the line with its spaces: "type
            // nameInput My first weapon" gives w[2] = "My first weapon". arg is everything after
            // the command word, for names that may contain spaces.
            string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            string arg = line.Substring(w[0].Length).Trim();
            switch (w[0].ToLowerInvariant())
            {
                case "quit": case "exit": return false;
                case "help": Console.WriteLine(Help); return true;
                // A missing or non-numeric count throws, and Main prints the error.
                case "frames": Frames(int.Parse(w[1])); return true;
                case "wait":
                    // Parsed with the invariant culture, so 0.5 always means half a second; single
                    // frames run until that much real time has passed.
                    float until = Time.realtimeSinceStartup + float.Parse(w[1], System.Globalization.CultureInfo.InvariantCulture);
                    while (Time.realtimeSinceStartup < until) Frames(1);
                    return true;
                case "click": Click(Find(arg, true)); break;
                case "type":
                    // The field is selected, given its text and then deselected, as when a person
                    // clicks into it, types and leaves; without w[2] the field is left empty.
                    var input = Find(w[1], false).GetComponent<TMP_InputField>() ?? throw new ArgumentException(w[1] + " is not an input field");
                    input.OnSelect(new BaseEventData(EventSystem.current));
                    input.text = w.Length > 2 ? w[2] : "";
                    input.OnDeselect(new BaseEventData(EventSystem.current));
                    break;
                case "choose":
                    var dropdown = Find(w[1], false).GetComponent<TMP_Dropdown>() ?? throw new ArgumentException(w[1] + " is not a dropdown");
                    // Option text is matched exactly first, and w[2] is read as an index only when
                    // no text matches: "choose Quality 2" picks an option whose text is "2" before
                    // the option at index 2.
                    int index = dropdown.options.FindIndex(o => o.text == w[2]);
                    dropdown.value = index >= 0 ? index : int.Parse(w[2]);
                    break;
                case "toggle":
                    GameObject named = Find(w[1], false);
                    // A toggle, or the one beside a label.
                    var toggle = named.GetComponent<Toggle>() ?? named.transform.parent?.GetComponentInChildren<Toggle>() ?? throw new ArgumentException(w[1] + " is not a toggle");
                    // Without a third word the toggle is switched on; any word other than "on"
                    // switches it off.
                    toggle.isOn = w.Length < 3 || w[2] == "on";
                    break;
                case "slide":
                    var slider = Find(w[1], false).GetComponent<Slider>() ?? throw new ArgumentException(w[1] + " is not a slider");
                    slider.value = float.Parse(w[2], System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "key":
                    var key = Enum.Parse<KeyCode>(w[1], true);
                    // The key stays down for exactly one frame between its press and its release.
                    Input.SetKey(key, true); Frames(1); Input.SetKey(key, false);
                    break;
                case "hold": Input.SetKey(Enum.Parse<KeyCode>(w[1], true), true); break;
                // With no word, or with a mouse button's name, this releases a mouse button and
                // ends any UI press; any other word falls through to the next case and is read as
                // a key name.
                case "release" when w.Length < 2 || Buttons.Contains(w[1].ToLowerInvariant()): Release(Button(w)); break;
                case "release": Input.SetKey(Enum.Parse<KeyCode>(w[1], true), false); break;
                case "press":
                    Input.SetKey(Button(w), true);
                    (pressed, dragged) = (EventSystem.pointerOverUI, null);
                    break;
                // Leaves the UI first, so pointer-exit handlers run before the pointer moves over
                // the 3D view.
                case "point": Hover(null); Input.MoveMouse(ScreenPoint(arg)); break;
                case "hover": Hover(Find(arg, true)); break;
                // Must stay above the plain drag case. Begin-drag is sent only on the first drag
                // after a press; if no object from pressed upward handles it, dragged stays null
                // and the next drag tries again, and OnDrag then goes nowhere.
                case "drag" when pressed != null:
                    // A drag that starts on the UI: its object's begin-drag, then a drag event where the pointer comes.
                    dragged ??= Up<IBeginDragHandler>(pressed, h => h.OnBeginDrag(Pointer()));
                    Hover(Find(arg, true));
                    Up<IDragHandler>(dragged, h => h.OnDrag(Pointer()));
                    break;
                case "drag":
                    // Ten equal steps, one frame each: from (0, 0) to (100, 50) the pointer passes
                    // (10, 5), (20, 10) and so on to (100, 50).
                    Vector3 from = Input.mousePosition, to = ScreenPoint(arg);
                    for (int i = 1; i <= 10; i++) { Input.MoveMouse(Vector3.Lerp(from, to, i / 10f)); Frames(1); }
                    break;
                case "pick":
                    // The answer is split on spaces, so each word counts as a separate path.
                    if (arg == "cancel") FileBrowser.Cancel(); else FileBrowser.Answer(arg.Split(' ', StringSplitOptions.RemoveEmptyEntries));
                    break;
                // These print and return at once, without the two frames that commands acting on
                // the game run.
                case "ui": Console.Write(Show.Ui()); return true;
                case "tree": Console.Write(Show.Tree()); return true;
                default: Console.WriteLine("unknown command; 'help' lists them"); return true;
            }
            // Commands that act on the game run two frames afterwards, so their effects have shown
            // before the next command is read.
            Frames(2);
            return true;
        }

        // The pointer over the 3D view: a mouse button by name, and a screen point given as "X Y" or as an object seen by the camera.
        private static readonly string[] Buttons = { "left", "right", "middle" };
        /// <summary>
        /// Mouse0 plus the index of the button's name: right gives Mouse1, middle gives Mouse2, and
        /// no word gives the left button, Mouse0.
        /// </summary>
        private static KeyCode Button(string[] w) => KeyCode.Mouse0 + (w.Length < 2 ? 0 : Array.IndexOf(Buttons, w[1].ToLowerInvariant()));

        // The UI object a press went down on, and the one its drag moves.
        private static GameObject pressed, dragged;

        /// <summary>
        /// Each event gets a new PointerEventData with no position or button set.
        /// </summary>
        private static PointerEventData Pointer() => new PointerEventData(EventSystem.current);

        /// <summary>
        /// The pointer onto a UI object (none: off the UI): the objects it leaves get their pointer-exit, the ones it enters (it
        /// and its parents) their pointer-enter.
        /// </summary>
        private static void Hover(GameObject ui)
        {
            // Both chains run from the object up to the root, and only objects in one chain but
            // not the other get events: moving between two children of one panel sends the panel
            // nothing.
            var left = Chain(EventSystem.pointerOverUI).ToList();
            var entered = Chain(ui).ToList();
            foreach (GameObject g in left.Except(entered)) foreach (IPointerExitHandler h in g.GetComponents<IPointerExitHandler>()) h.OnPointerExit(Pointer());
            foreach (GameObject g in entered.Except(left)) foreach (IPointerEnterHandler h in g.GetComponents<IPointerEnterHandler>()) h.OnPointerEnter(Pointer());
            // Stored last, so the next Hover and Release compare against this object.
            EventSystem.pointerOverUI = ui;
        }

        private static IEnumerable<GameObject> Chain(GameObject g)
        {
            // A null object yields an empty chain.
            for (Transform t = g != null ? g.transform : null; t != null; t = t.parent) yield return t.gameObject;
        }

        // The first object from g up that handles T gets the event; it is returned.
        private static GameObject Up<T>(GameObject g, Action<T> send)
        {
            // Only the nearest object that handles T gets the event, but every T component on that
            // object receives it.
            GameObject handler = Chain(g).FirstOrDefault(o => o.GetComponent<T>() != null);
            if (handler != null) foreach (T h in handler.GetComponents<T>()) send(h);
            return handler;
        }

        // Letting go ends a drag that began on the UI, or clicks the UI object it went down on.
        private static void Release(KeyCode button)
        {
            Input.SetKey(button, false);
            // An ongoing drag wins over a click. The click is sent only when the pointer, as set
            // by hover, is still on the object the press went down on; both remembered objects are
            // then cleared.
            if (dragged != null) Up<IEndDragHandler>(dragged, h => h.OnEndDrag(Pointer()));
            else if (pressed != null && pressed == EventSystem.pointerOverUI) Up<IPointerClickHandler>(pressed, h => h.OnPointerClick(Pointer()));
            (pressed, dragged) = (null, null);
        }

        private static Vector3 ScreenPoint(string arg)
        {
            string[] xy = arg.Split(' ');
            // Exactly two numbers give a screen point in pixels; anything else, even a single
            // number, is taken as the name of a visible object.
            if (xy.Length == 2 && float.TryParse(xy[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x) && float.TryParse(xy[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)) return new Vector3(x, y, 0f);
            // Camera.main is tried first, then the first enabled camera.
            Camera camera = Camera.main ?? UnityEngine.Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled)
                            ?? throw new ArgumentException("no camera sees the 3D view");
            GameObject target = Show.Visible().FirstOrDefault(g => g.name.Equals(arg, StringComparison.OrdinalIgnoreCase)) ?? throw new ArgumentException("nothing visible is named '" + arg + "'");
            // Aims at the collider's centre, else the renderer's, else the object's pivot.
            Vector3 centre = target.GetComponent<Collider>() is Collider c ? c.bounds.center : target.GetComponent<Renderer>() is Renderer r ? r.bounds.center : target.transform.position;
            Vector3 point = camera.WorldToScreenPoint(centre);
            // z is the depth in front of the camera; a value of zero or less gives no usable
            // screen point.
            if (point.z <= 0f) throw new ArgumentException(target.name + " is behind the camera");
            return new Vector3(point.x, point.y, 0f);
        }

        private static void Click(GameObject target)
        {
            var data = new PointerEventData(EventSystem.current);
            var handlers = target.GetComponents<IPointerClickHandler>();
            // Only handlers on the object itself are called, not those on its parents, so Find has
            // to return the object that takes the click.
            if (handlers.Length == 0) throw new ArgumentException(target.name + " cannot be clicked");
            foreach (IPointerClickHandler h in handlers) h.OnPointerClick(data);
        }

        // An active object by name, else by the text of its label (or an input's placeholder).
        private static GameObject Find(string name, bool clickable)
        {
            // Only the objects Show.Visible yields can be found by any of the searches below.
            GameObject[] live = Show.Visible().ToArray();
            // NAME#N: the Nth (from 1) of the visible objects that share a name (the breadcrumb's steps).
            int hash = name.LastIndexOf('#');
            // hash > 0, so a name that starts with # is matched whole. "Step#2" gives the second
            // visible object named Step, counting from 1; #0 or a number past the end throws. A
            // suffix that is not a number falls through to the plain name search.
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out int nth))
                return live.Where(g => g.name.Equals(name.Substring(0, hash), StringComparison.OrdinalIgnoreCase)).ElementAtOrDefault(nth - 1)
                       ?? throw new ArgumentException("nothing visible is named '" + name + "'");
            // The exact name first, then in any case; of several clickables (list entries), the first that takes a click.
            GameObject byName = live.FirstOrDefault(g => g.name == name && clickable && g.GetComponent<Selectable>()?.IsInteractable() == true)
                                ?? live.FirstOrDefault(g => g.name.Equals(name, StringComparison.OrdinalIgnoreCase) && (!clickable || g.GetComponent<IPointerClickHandler>() != null));
            if (byName != null) return byName;
            // Label text is trimmed and matched ignoring case. From the label the search walks up
            // to the first Selectable, or, for a click, the first click handler, so a button's
            // caption finds the button; when none is found, the label itself is returned.
            foreach (TMP_Text label in live.Select(g => g.GetComponent<TMP_Text>()).Where(t => t != null))
                if (string.Equals(label.text?.Trim(), name, StringComparison.OrdinalIgnoreCase))
                {
                    for (Transform t = label.transform; t != null; t = t.parent)
                        if (t.GetComponent<Selectable>() != null || clickable && t.GetComponent<IPointerClickHandler>() != null) return t.gameObject;
                    return label.gameObject;
                }
            // Else an object of that name that is not clickable (the click then says so).
            GameObject other = live.FirstOrDefault(g => g.name.Equals(name, StringComparison.OrdinalIgnoreCase));
            // This fallback lets Click fail with "cannot be clicked" rather than "nothing
            // visible".
            if (other != null) return other;
            throw new ArgumentException("nothing visible is named '" + name + "'");
        }
    }
}

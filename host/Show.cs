// What a person would see, printed: the active UI (texts, buttons, toggles, inputs, dropdowns) and the scene tree.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace FenveNix.Host
{
    internal static class Show
    {
        /// <summary>
        /// Joins the roots of every loaded scene with the roots found through FindObjectsOfType,
        /// which also reaches objects outside those scenes, such as DontDestroyOnLoad ones. After
        /// removing duplicates, each root is expanded into itself and its descendants.
        /// GetComponentsInChildren is called without includeInactive, so inactive objects are left
        /// out.
        /// </summary>
        internal static IEnumerable<GameObject> Visible() =>
            Enumerable.Range(0, SceneManager.sceneCount).Select(SceneManager.GetSceneAt)
                .SelectMany(s => s.GetRootGameObjects()).Concat(Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject)).Distinct()
                .SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject).Distinct();

        internal static string Ui()
        {
            var sb = new StringBuilder();
            foreach (GameObject g in Visible())
            {
                string line = Describe(g);
                if (line == null) continue;
                // Objects that Describe skips print nothing, yet their children still print at
                // their own depth. For example, an object with a parent and a grandparent gets two
                // leading spaces, whatever was printed above it.
                int depth = 0;
                for (Transform t = g.transform.parent; t != null; t = t.parent) depth++;
                sb.Append(' ', depth).AppendLine(line);
            }
            if (SimpleFileBrowser.FileBrowser.Pending is SimpleFileBrowser.FileBrowser.Dialog d)
                sb.AppendLine($"<file browser> \"{d.Title}\" [{d.LoadButtonText}] pick {d.PickMode}" + (d.Filters?.Length > 0 ? " (" + string.Join(" ", d.Filters) + ")" : "") + ": answer with 'pick PATH' or 'pick cancel'");
            return sb.ToString();
        }

        /// <summary>
        /// The checks run in a fixed order and the first match wins, so an object carrying a window
        /// component prints only as its name in angle brackets, and a slider that also has a Button
        /// prints as a slider.
        /// </summary>
        private static string Describe(GameObject g)
        {
            if (g.GetComponent<FenveNix.UI.View>() != null || g.GetComponent<LANMERIA.UnityObjects.TALDERENWindows.TALDERENWindow>() != null || g.GetComponent<AlertWindow>() != null)
                return "<" + g.name + ">";
            if (g.GetComponent<TMP_InputField>() is TMP_InputField input)
                return $"[input {g.name}] \"{input.text}\"" + (input.placeholder is TMP_Text p && p.text != "" ? $" ({p.text})" : "");
            // A value outside the options list, as in an empty dropdown, prints an empty selection
            // instead of indexing past the end.
            if (g.GetComponent<TMP_Dropdown>() is TMP_Dropdown dd)
                return $"[dropdown {g.name}] {(dd.options.Count > dd.value ? dd.options[dd.value].text : "")} of {string.Join(" | ", dd.options.Select(o => o.text))}";
            if (g.GetComponent<Slider>() is Slider slider) return $"[slider {g.name}] {slider.value} ({slider.minValue}-{slider.maxValue})" + Label(g);
            if (g.GetComponent<Toggle>() is Toggle toggle) return $"[toggle {g.name}] {(toggle.isOn ? "on" : "off")}" + Label(g);
            if (g.GetComponent<Button>() is Button button) return $"[button {g.name}]" + Label(g) + (button.interactable ? "" : " (disabled)");
            // Text under any Selectable is skipped because buttons, toggles and sliders already
            // print their label through Label, and inputs print their own text and placeholder.
            // Line breaks become " / " so each object keeps to one line.
            if (g.GetComponent<TMP_Text>() is TMP_Text text && !string.IsNullOrWhiteSpace(text.text) && g.GetComponentInParent<Selectable>() == null)
                return "\"" + text.text.Replace("\n", " / ") + "\"";
            return null;
        }

        // The text on a button or toggle.
        private static string Label(GameObject g) =>
            g.GetComponentsInChildren<TMP_Text>().FirstOrDefault(t => !string.IsNullOrWhiteSpace(t.text)) is TMP_Text label ? " \"" + label.text + "\"" : "";

        /// <summary>
        /// Unlike Ui, this includes inactive objects, since enumerating a Transform yields all its
        /// children. It covers only the scenes counted by sceneCount, so DontDestroyOnLoad objects
        /// that Visible reaches are absent here.
        /// </summary>
        internal static string Tree()
        {
            var sb = new StringBuilder();
            for (int i = 0; i < SceneManager.sceneCount; i++)
            {
                Scene s = SceneManager.GetSceneAt(i);
                sb.AppendLine("scene " + s.name);
                foreach (GameObject root in s.GetRootGameObjects()) Append(sb, root.transform, 1);
            }
            return sb.ToString();
        }

        private static void Append(StringBuilder sb, Transform t, int depth)
        {
            // Indents two spaces per level. RectTransform derives from Transform, so it is left
            // out of the component list too.
            sb.Append(' ', depth * 2).Append(t.gameObject.activeSelf ? "" : "(inactive) ").Append(t.name).Append("  ")
              .AppendLine(string.Join(", ", t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name)));
            foreach (Transform c in t) Append(sb, c, depth + 1);
        }
    }
}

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
                int depth = 0;
                for (Transform t = g.transform.parent; t != null; t = t.parent) depth++;
                sb.Append(' ', depth).AppendLine(line);
            }
            return sb.ToString();
        }

        private static string Describe(GameObject g)
        {
            if (g.GetComponent<TMP_InputField>() is TMP_InputField input)
                return $"[input {g.name}] \"{input.text}\"" + (input.placeholder is TMP_Text p ? $" ({p.text})" : "");
            if (g.GetComponent<TMP_Dropdown>() is TMP_Dropdown dd)
                return $"[dropdown {g.name}] {(dd.options.Count > dd.value ? dd.options[dd.value].text : "")} of {string.Join(" | ", dd.options.Select(o => o.text))}";
            if (g.GetComponent<Toggle>() is Toggle toggle) return $"[toggle {g.name}] {(toggle.isOn ? "on" : "off")}";
            if (g.GetComponent<Button>() is Button button) return $"[button {g.name}]" + (button.interactable ? "" : " (disabled)");
            if (g.GetComponent<TMP_Text>() is TMP_Text text && !string.IsNullOrWhiteSpace(text.text) && g.GetComponentInParent<TMP_InputField>() == null)
                return "\"" + text.text.Replace("\n", " / ") + "\"";
            return null;
        }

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
            sb.Append(' ', depth * 2).Append(t.gameObject.activeSelf ? "" : "(inactive) ").Append(t.name).Append("  ")
              .AppendLine(string.Join(", ", t.GetComponents<Component>().Where(c => !(c is Transform)).Select(c => c.GetType().Name)));
            foreach (Transform c in t) Append(sb, c, depth + 1);
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace LANMERIA.UnityObjects.TALDERENObjects
{
    /// <summary>
    /// Base of a list entry that TALDERENUtils.FillWithObjects clones and fills. Selectable takes part in
    /// the grid navigation, which is ColumnCount wide; ClickButton, when shown, sits to its right.
    /// </summary>
    public class TALDERENDisplayElement : MonoBehaviour
    {
        [SerializeField] private Selectable selectable;
        [SerializeField] private Button clickButton;
        [SerializeField] private int columnCount = 1;

        internal Selectable Selectable => selectable;
        internal Button ClickButton => clickButton;
        internal int ColumnCount => columnCount;
    }
}

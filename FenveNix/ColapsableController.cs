/*
 * Groups three collapsible panels and offers preset combinations of collapse calls for UI events.
 * It also recomputes every frame whether a collapse is currently allowed.
 */
using UnityEngine;

public class ColapsableController : MonoBehaviour
{
    [SerializeField] CollapsibleElement Hierachy;
    [SerializeField] CollapsibleElement Inspector;
    [SerializeField] CollapsibleElement ModelLibrary;

    public bool CanColapse;

    public void OpenModelLibrary()
    {
        Hierachy.AtivateCollapse();
        Inspector.DisableCollapse();
    }

    public void CloseIspector()
    {
        Inspector.DisableCollapse();
    }

    public void CloseModelLibrary()
    {
        ModelLibrary.DisableCollapse();
    }

    public void OnModelLoadedFromLibrary()
    {
        Hierachy.DisableCollapse();
        Inspector.DisableCollapse();
        ModelLibrary.AtivateCollapse();

    }

    public void ColapseAllElements()
    {
        Inspector.DisableCollapse();
        ModelLibrary.DisableCollapse();
        Hierachy.AtivateCollapse();
    }

    public void DisableAllColapseElement()
    {
        Inspector.AtivateCollapse();
        ModelLibrary.AtivateCollapse();
        Hierachy.DisableCollapse();
    }

    private void Update()
    {
        // CanColapse is false in just one state: Inspector not collapsed while ModelLibrary and
        // Hierachy both are. Any other combination sets it true.
        if (!Inspector._isCollapsed && ModelLibrary._isCollapsed && Hierachy._isCollapsed)
        {
            CanColapse = false;
        }
        else
        {
            CanColapse = true;

        }
    }
}

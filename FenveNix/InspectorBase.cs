/*
 * Base class for inspector sections. It handles the collapse toggle and gives InspectorElement
 * virtual hooks for model change, hiding, and whether the section applies to a model.
 */
using UnityEngine;
using UnityEngine.UI;

public class InspectorBase : MonoBehaviour
{
    [SerializeField] public InspectorElement fatherElement;
    [SerializeField] Image colapse;
    [SerializeField] GameObject colapseTransform;

    bool isColapsed;
    /// <summary>
    /// When isColapsed is true the section content is shown with the arrow at 0°. Toggling hides it
    /// and rotates the arrow to 90°.
    /// </summary>
    public void changeStateColapse()
    {
        if (isColapsed)
        {
            colapseTransform.SetActive(false);
            colapse.transform.eulerAngles = new Vector3(0, 0, 90);
            isColapsed = false;
        }
        else
        {
            colapseTransform.SetActive(true);
            colapse.transform.eulerAngles = new Vector3(0, 0, 0);
            isColapsed = true;
        }
    }

    public virtual void ColapseStart()
    {
        colapseTransform.SetActive(true);
        colapse.transform.eulerAngles = new Vector3(0, 0, 0);
        isColapsed = true;
    }

    public virtual void OnModelChange(GameObject currentModel)
    {
        
    }

    public virtual void OnHideInspector()
    {
        
    }

    /// <summary>
    /// Sections that do not override this are never shown by InspectorElement.
    /// </summary>
    public virtual bool CanOpen(GameObject currentModel)
    {
        return false;
    }
}

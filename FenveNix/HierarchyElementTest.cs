using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Holds references for a hierarchy entry and its content root; it has no behaviour of its own.
/// </summary>
public class HierarchyElementTest : MonoBehaviour
{
    public HierarchyEntryElement hierarchyEntry;
    public RectTransform contentRoot;

    // Start is called before the first frame update
    void Start()
    {
        
    }
    
}

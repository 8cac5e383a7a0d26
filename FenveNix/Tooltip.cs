/*
 * Empty component, marked to run in edit mode too, with no fields or behavior.
 */
using UnityEngine;



[ExecuteInEditMode]
public class Tooltip : MonoBehaviour
{ 
    
}

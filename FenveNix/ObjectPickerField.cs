/*
 * Represents one pickable input. It stores the accepted System.Type, validates and stores a picked
 * scene object or file path, shows the picked name, and raises OnComponentPicked on success.
 * Pointer enter and exit update both its own isHover and the editor's shared isHoverInUI flag. The
 * editor reference is obtained in Initialize, so Initialize must run before any hover events.
 */
using System;
using static ScriptableObjects.NftObjectDetails;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class ObjectPickerField : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Type typePicker;

    public TMP_Text nameLabel;
    public TMP_Text pickedObjectNameLabel;
    public Button pickerButton;

    public UnityEvent<object> OnComponentPicked;

    public bool  findFile;

    [HideInInspector]
    public bool isSelected;

    [HideInInspector]
    public string dataId;

    public object selectedObject;

    public int currentIdObjSelected;

    public HierarchyElement element;

    private NftEditor _editor;

    [HideInInspector]
    public bool isHover = false;

    
    public void Initialize(string labelName, string dataId, Type pickerType)
    {
        nameLabel.text = labelName;
        typePicker = pickerType;
        isSelected = false;
        this.dataId = dataId;
        _editor = EditorSceneController.NftEditor;
    }

    public bool PickObject(object pickedObject)
    {
        // Reset first, so a failed or mismatched pick leaves no stale value and returns false.
        selectedObject = null;
        
        if (typePicker.IsSubclassOf(typeof(UnityEngine.Object)))
        {
            // Only GameObjects are accepted, even for component types; the component is then
            // looked up on that object.
            GameObject go = pickedObject as GameObject;

            if (go != null)
            {
                // The label shows the object's name even when the component lookup below fails.
                pickedObjectNameLabel.text = go.name;
                
                if (typePicker == typeof(GameObject))
                {
                    selectedObject = go;
                }
                else if (go.TryGetComponent(typePicker, out Component comp))
                {
                    selectedObject = comp;
                }
                else
                {
                    Debug.LogError($"Couldn't get the component of type '{typePicker.Name}' from this object!", gameObject);
                }
            }
        }
        else if (typePicker == typeof(string))
        {
            string path = pickedObject as string;

            // Empty strings are accepted; only null or non-string values are rejected.
            if (path != null)
            {
                selectedObject = pickedObject;
                pickedObjectNameLabel.text = path;
            }
        }

        if (selectedObject != null)
        {
            OnComponentPicked?.Invoke(selectedObject);
            return true;
        }

        return false;
    }

    private void Update()
    {
        DragDropLinkedObj();
    }

    private void DragDropLinkedObj()
    {
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        isHover = true;
        _editor.isHoverInUI = true;
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
        isHover = false;
        // Leaving any field clears the editor flag, even if another hovered UI element set it.
        _editor.isHoverInUI = false;
    }
}

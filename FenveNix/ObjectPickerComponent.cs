/*
 * Builds one ObjectPickerField per NFT object entry and routes each field's selection to the right
 * input. Types derived from UnityEngine.Object take an in-scene object pick; string fields marked
 * as audio or model open an asynchronous file dialog. Clicking a field makes it the only selected
 * one and sets _currentSelectedPicker, which both OnObjectPicked and the dialog continuations
 * write into. GetPickerData collects each field's value keyed by its data id, and LoadContent
 * restores values from Save_Load's current data and linked objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using static ScriptableObjects.NftObjectDetails;
using UnityEngine;
using Siccity.GLTFUtility;
using static NftData;


public class ObjectPickerComponent : MonoBehaviour
{
    public RectTransform contentRectTransform;
    public ObjectPickerField fieldTemplate;

    public UnityEngine.Events.UnityEvent<ObjectPickerField> onPickerSelected;

    [Space(10)]
    public List<ObjectPickerField> _createdObjectPickers;

    private ObjectPickerField _currentSelectedPicker;
    /// <summary>
    /// Set only when the selected field's type derives from UnityEngine.Object. It gates
    /// OnObjectPicked, so scene clicks are ignored for string fields.
    /// </summary>
    private bool _requiresObjectPick;
    /// <summary>
    /// True from opening a file dialog until its continuation runs. While it is set, clicking other
    /// fields can't change the target picker mid-dialog.
    /// </summary>
    private bool _isPickingFile;

    // Start is called before the first frame update
    void Start()
    {
        _currentSelectedPicker = null;
    }

    private void OnEnable()
    {
        if (_createdObjectPickers.Count > 0)
        {
            foreach (var obj in _createdObjectPickers)
            {
                Debug.Log(obj.nameLabel + " : " + obj.dataId);
            }        
        }
       
    }

    public void OnObjectPicked(GameObject pickedGameObject)
    {
        // Unity's implicit bool checks treat destroyed objects as missing, as well as null ones.
        if (!_requiresObjectPick || !pickedGameObject || !_currentSelectedPicker)
            return;
        
        _currentSelectedPicker.PickObject(pickedGameObject);
    }

    public void SetObjectPickers(IList<NftObjectData> objectData)
    {
        // Removes the previous added object pickers and the pooled ones
        if (_createdObjectPickers != null && _createdObjectPickers.Count > 0)
        {
            foreach (ObjectPickerField obj in _createdObjectPickers)
            {
                Destroy(obj.gameObject);
            }
            _createdObjectPickers.Clear();
        }
        else _createdObjectPickers = new List<ObjectPickerField>();

        // Creates the object pickers
        foreach (NftObjectData data in objectData)
        {
            ObjectPickerField newPickerObject = Instantiate(fieldTemplate, contentRectTransform);
            // The label falls back to the id when the name is null or empty. The third argument
            // maps the entry's object type to the System.Type the field will accept.
            newPickerObject.Initialize(string.IsNullOrEmpty(data.Name) ? data.Id : data.Name, data.Id, NftObjectData.GetObjectType(data.ObjectType));
            setTypePicker(newPickerObject);
            

            // Setups the listener
            newPickerObject.pickerButton.onClick.AddListener(() =>
            {
                // data is the per-iteration loop variable, so each button passes its own entry's
                // object type.
                OnPickerSelected(newPickerObject, data.ObjectType);
            });

            newPickerObject.gameObject.SetActive(true);
            
            // Stores the created object picker field
            _createdObjectPickers.Add(newPickerObject);
        }
    }

    public Dictionary<string, object> GetPickerData()
    {
        // Returns null rather than an empty dictionary when there are no fields.
        if (_createdObjectPickers == null || _createdObjectPickers.Count == 0) return null;
        
        Dictionary<string, object> pickerData = new Dictionary<string, object>();

        foreach (ObjectPickerField pickerField in _createdObjectPickers)
        {
            // Indexer assignment means a duplicate dataId keeps the last field's value. Fields
            // with nothing picked map to null.
            pickerData[pickerField.dataId] = pickerField.selectedObject;
        }
        return pickerData;
    }

    private void OnPickerSelected(ObjectPickerField picker, NftObjectType typeInfo)
    {
        if (_isPickingFile) return;
        // Resets every field selected
        foreach (ObjectPickerField field in _createdObjectPickers)
            field.isSelected = false;

        picker.isSelected = true;
        _currentSelectedPicker = picker;
  
        HandlePickerType(picker.typePicker, typeInfo);
    }

    public bool CheckIfAnyFieldIsHover()
    {
        foreach (ObjectPickerField field in _createdObjectPickers)
        {
            if (field.isHover)
                return true;
        }
        return false;
    }

    private void setTypePicker(ObjectPickerField picker)
    {
        // String-typed fields are marked as file fields; all others keep findFile as set on the
        // template.
        if (picker.typePicker == typeof(string))
        {
            picker.findFile = true;
        }
    }

    private void HandlePickerType(Type type, NftObjectType typeInfo)
    {
        // Cleared first, so a previous Object-type selection stops accepting scene picks after the
        // user switches to another field.
        _requiresObjectPick = false;
        
        // If the type is derived from Object then it requires an object picked
        // For example, a field of type Transform, requires to pick an in-game object, as oppose to a Button (UnityEngine.UI.Button) 
        if (type.IsSubclassOf(typeof(UnityEngine.Object)))
        {
            _requiresObjectPick = true;
            return;
        }
        
        // Otherwise, if the type is of type string, then opens a file explorer to find audio files and 3d models file
        if (type == typeof(string))
        {
            _isPickingFile = true;

            if (typeInfo == NftObjectType.Audio)
            {
                FilePicker.RequestFilePathAsync("Pick Sound", "Pick",
                    false, pickMode: SimpleFileBrowser.FileBrowser.PickMode.Files,
                    filesFilter: new[] { ".ogg", ".mp3", ".wav" }, ".mp3").ContinueWith((path) =>
                    {
                        // A null or empty path means no file was chosen, so only the blocking flag
                        // is cleared.
                        if (string.IsNullOrEmpty(path)) { _isPickingFile = false; return; }
                        // selectedObject is set here and again inside PickObject, which resets and
                        // reassigns it for string fields.
                        _currentSelectedPicker.selectedObject = path;
                        _currentSelectedPicker.PickObject(path);
                        _isPickingFile = false;
                    });
            }
            else if(typeInfo == NftObjectType.Model)
            {
                FilePicker.RequestFilePathAsync("Pick Model", "Pick", false, pickMode: SimpleFileBrowser.FileBrowser.PickMode.Files,
                    filesFilter: new[] { ".qnft", ".fbx", ".glb" }, ".glb").ContinueWith((path) =>
                    {
                        if (string.IsNullOrEmpty(path)) { _isPickingFile = false; return; }
                        _currentSelectedPicker.selectedObject = path;
                        _currentSelectedPicker.PickObject(path);
                        _isPickingFile = false;
                    });
            }
        }
    }

    public void ResetFields()
    {
        if (_createdObjectPickers.Count != 0)
        {
            foreach (ObjectPickerField opf in _createdObjectPickers)
            {
                Destroy(opf.gameObject);
            }
            _createdObjectPickers.Clear();
        }
    }

    private bool ckeckTypeOfFile(string partName)
    {
        // Returns true for parts stored as file paths. For any primary type other than weapons,
        // every part counts as a scene-object link.
        if (Save_Load.instance.currentData.primaryType.TypeName.ToString() == "Weapons")
        {
            switch (Save_Load.instance.currentData.secondaryType.TypeId.ToString())
            {
                // Grenade: only "Explosion Sound" is a file. Other names break out of the switch
                // and reach the final return false.
                case "Grenade":
                    if (partName == "Explosion Sound")
                    {
                        return true;
                    }
                    break;
                case "Melee":
                    if (partName == "Slash" || partName == "Hit Sound")
                    {
                        return true;
                    }
                    return false;
                // Any other weapon subtype treats shoot sounds, reload sounds and the projectile
                // as files.
                default:
                    if (partName == "Shoot Sound" || partName == "Reload Sound" || partName == "Projectile")
                    {
                        return true;
                    }
                    return false;                   
            }
        }
        return false;
    }

    public void LoadContent()
    {
        foreach (ObjectPickerField ob in _createdObjectPickers)
        {
            foreach (NFT_Objects nft_OBJ in Save_Load.instance.currentData.listOfObjs)
            {
                // Fields are matched to saved parts by their displayed label text, not by data id.
                if (ob.nameLabel.text == nft_OBJ.ObjectPartName)
                {
                    if (ckeckTypeOfFile(nft_OBJ.ObjectPartName))
                    {
                        // File parts restore the saved path directly through PickObject.
                        ob.selectedObject = nft_OBJ.modelName;
                        ob.PickObject(ob.selectedObject);
                    }
                    else
                    {
                        // Linked parts restore only the label and the linked id here. The object
                        // itself is resolved by the loop below, which matches that id.
                        ob.pickedObjectNameLabel.text = nft_OBJ.modelName;
                        ob.currentIdObjSelected = nft_OBJ.objIdLinked;
                        break;
                    }
                }
            }
            // Runs for every field, including file ones, using whatever currentIdObjSelected
            // holds; an int field that was never set holds 0.
            foreach (LinkedGameObject lgo in Save_Load.instance.editorNft.linkedManager.GetLinkedList())
            {
                if (ob.currentIdObjSelected == lgo.objID)
                {
                    ob.PickObject(lgo.LinkedObject.gameObject);
                    break;
                }
            }
        }
    }
}

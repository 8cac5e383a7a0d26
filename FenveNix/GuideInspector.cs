/*
 * Shows the local position and rotation of the selected guide model in six text fields, writes
 * edits back to the model and records each change as an undoable TransformCommand. Selection
 * arrives through OnObjectSelection and gizmo moves through OnEndingEditingPosition; both reach
 * this class only after InitializeInspector has attached the listeners. SetInformation refreshes
 * the fields and takes the snapshot the next edit's command starts from, and
 * TransformCommandSaveValues moves that snapshot forward after each edit. A field that fails to
 * parse is reset to the last value accepted for it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

public class GuideInspector : MonoBehaviour
{
    [Header("Inputs")]
    [SerializeField] private TMP_InputField Position_X;
    [SerializeField] private TMP_InputField Position_Y;
    [SerializeField] private TMP_InputField Position_Z;

    [SerializeField] private TMP_InputField Rotation_X;
    [SerializeField] private TMP_InputField Rotation_Y;
    [SerializeField] private TMP_InputField Rotation_Z;

    /// <summary>
    /// The model the fields currently show and edit; null while nothing is selected.
    /// </summary>
    private GameObject CurrentGuide;

    //UTILS
    public UnityEvent<GameObject> OnObjectSelection;
    public UnityEvent<GameObject> OnEndingEditingPosition;
    /// <summary>
    /// Must run once before selection events can reach the inspector; it also hides the content
    /// until something is selected.
    /// </summary>
    public void InitializeInspector()
    {

        InspectorStateController(false);
        OnObjectSelection.AddListener(SelectObject);
        OnEndingEditingPosition.AddListener(UpdateModelPositionEditing);

        Position_X.onEndEdit.AddListener(a => { PositionX_Update(a); });
        Position_Y.onEndEdit.AddListener(a => { PositionY_Update(a); });
        Position_Z.onEndEdit.AddListener(a => { PositionZ_Update(a); });

        Rotation_X.onEndEdit.AddListener(a => { RotationX_Update(a); });
        Rotation_Y.onEndEdit.AddListener(a => { RotationY_Update(a); });
        Rotation_Z.onEndEdit.AddListener(a => { RotationZ_Update(a); });


    }
    [SerializeField] GameObject InspectorContentRoot;
    private void InspectorStateController(bool state)
    {
        InspectorContentRoot.SetActive(state);
    }

    public void ResetUI()
    {
        SelectObject(null);
    }

    private void SelectObject(GameObject model)
    {
        Debug.Log("Inspector Model = " + model);
        if (NftEditor.instance == null) return;
        // Selection changes that arrive while the gizmo is being dragged are dropped, so the
        // fields and the undo snapshot stay on the model being moved.
        if (NftEditor.instance.editorGyzmo.IsBeingInteracted) return;

        if (model != null)
        {
            InspectorStateController(true);
            SetInformation(model);
            CurrentGuide = model;
        }
        else
        {
            InspectorStateController(false);
            CurrentGuide = null;
        }
    }

    private void SetInformation(GameObject model)
    {
        // Values are written with the current culture, the same one float.TryParse uses when they
        // are read back.
        Position_X.text = model.transform.localPosition.x.ToString();
        Position_Y.text = model.transform.localPosition.y.ToString();
        Position_Z.text = model.transform.localPosition.z.ToString();
        // localEulerAngles reads back in the 0 to 360 range, so a typed -30 shows as 330 after the
        // next refresh.
        Rotation_X.text = model.transform.localEulerAngles.x.ToString();
        Rotation_Y.text = model.transform.localEulerAngles.y.ToString();
        Rotation_Z.text = model.transform.localEulerAngles.z.ToString();
        // The state shown is the one the next edit's undo returns to.
        SinglelastData = new TransformData(model.transform.position, model.transform.localPosition, model.transform.localEulerAngles, model.transform.localScale, model.transform.rotation, model.name, model.transform.GetSiblingIndex(), model.transform.parent);
    }

    private void UpdateModelPositionEditing(GameObject model)
    {
        // Gizmo updates for any other model are ignored, so the fields keep showing the selected
        // one.
        if (model != CurrentGuide)
        {
            return;
        }
        SetInformation(model);
    }


    public void PositionX_Update(string value)
    {
        // On success one axis is changed, the value is kept for the reset path, the gizmo is
        // pointed at the model and an undo step is recorded; on failure only the text is put back.
        if (float.TryParse(value, out float valueParsed))
        {
            CurrentGuide.transform.localPosition = new Vector3(valueParsed, CurrentGuide.transform.localPosition.y, CurrentGuide.transform.localPosition.z);
            LastPositionX = valueParsed;
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(CurrentGuide);
            TransformCommandSaveValues();
        }
        else
        {
            // LastPositionX is set only by successful edits in this method, not by SetInformation,
            // so before the first edit it is 0.
            Position_X.text = LastPositionX.ToString();
        }
    }
    public void PositionY_Update(string value)
    {
        if (float.TryParse(value, out float valueParsed))
        {
            CurrentGuide.transform.localPosition = new Vector3(CurrentGuide.transform.localPosition.x, valueParsed, CurrentGuide.transform.localPosition.z);
            LastPositionY = valueParsed;
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(CurrentGuide);
            TransformCommandSaveValues();
        }
        else
        {
            Position_Y.text = LastPositionY.ToString();
        }
    }
    public void PositionZ_Update(string value)
    {
        if (float.TryParse(value, out float valueParsed))
        {
            CurrentGuide.transform.localPosition = new Vector3(CurrentGuide.transform.localPosition.x, CurrentGuide.transform.localPosition.y, valueParsed);
            LastPositionZ = valueParsed;
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(CurrentGuide);
            TransformCommandSaveValues();
        }
        else
        {
            Position_Z.text = LastPositionZ.ToString();
        }
    }

    public void RotationX_Update(string value)
    {
        if (float.TryParse(value, out float valueParsed))
        {
            // Rotation edits follow the same pattern as position, writing one Euler axis and
            // keeping the other two as they read now.
            CurrentGuide.transform.localEulerAngles = new Vector3(valueParsed, CurrentGuide.transform.localEulerAngles.y, CurrentGuide.transform.localEulerAngles.z);
            LastRotationX = valueParsed;
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(CurrentGuide);
            TransformCommandSaveValues();
        }
        else
        {
            Rotation_X.text = LastRotationX.ToString();
        }
    }
    public void RotationY_Update(string value)
    {
        if (float.TryParse(value, out float valueParsed))
        {
            CurrentGuide.transform.localEulerAngles = new Vector3(CurrentGuide.transform.localEulerAngles.x, valueParsed, CurrentGuide.transform.localEulerAngles.z);
            LastRotationY = valueParsed;
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(CurrentGuide);
            TransformCommandSaveValues();
        }
        else
        {
            Rotation_Y.text = LastRotationY.ToString();
        }
    }

    public void RotationZ_Update(string value)
    {
        if (float.TryParse(value, out float valueParsed))
        {
            CurrentGuide.transform.localEulerAngles = new Vector3(CurrentGuide.transform.localEulerAngles.x, CurrentGuide.transform.localEulerAngles.y, valueParsed);
            LastRotationZ = valueParsed;
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(CurrentGuide);
            TransformCommandSaveValues();
        }
        else
        {
            Rotation_Z.text = LastRotationZ.ToString();
        }
    }


    //Undo and Redo System
    private float LastRotationX;
    private float LastRotationY;
    private float LastRotationZ;

    private float LastPositionX;
    private float LastPositionY;
    private float LastPositionZ;

    /// <summary>
    /// SinglelastData is the state before the next edit and SingleCurrentData the state just after
    /// the latest one.
    /// </summary>
    private TransformData SinglelastData;
    private TransformData SingleCurrentData;
    private void TransformCommandSaveValues()
    {
        NftEditor NFTreference = NftEditor.instance;

        GameObject ModelTarget = CurrentGuide;

        // Snapshots world and local position, Euler angles, scale, rotation, name, sibling index
        // and parent after the edit.
        SingleCurrentData = new TransformData(ModelTarget.transform.position, ModelTarget.transform.localPosition, ModelTarget.transform.localEulerAngles, ModelTarget.transform.localScale, ModelTarget.transform.rotation, ModelTarget.name, ModelTarget.transform.GetSiblingIndex(), ModelTarget.transform.parent);
        TransformCommand transformCommand = new TransformCommand();
        // The command receives the new snapshot first and the previous one second.
        transformCommand.InitializeCommand(SingleCurrentData, SinglelastData);
        CommandManager.SavedExecutedCommand(transformCommand);
        // The new state becomes the baseline, so edits chain: with baseline A, an edit to B
        // records a command holding B and A, then an edit to C records one holding C and B.
        SinglelastData = SingleCurrentData;
    }
}

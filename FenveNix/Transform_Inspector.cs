/*
 * Edits the local position, rotation and scale of the selected model through nine text fields and
 * records each change as a command. OnModelChange must run first: it stores the model, caches its
 * last valid values and fills the fields. When a field finishes editing, its handler parses the
 * text. On success it snapshots the transform, applies the one component, passes the model to the
 * editor gizmo and sends a TransformCommand holding before and after snapshots to CommandManager;
 * on failure the field reverts to the cached value. Scale fields change all three axes at once
 * unless the locker is closed.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class Transform_Inspector : InspectorBase
{
    [Header("X Values")]
    [SerializeField] private TMP_InputField x_Position;
    [SerializeField] private TMP_InputField x_Rotation;
    [SerializeField] private TMP_InputField x_Scale;
    [Header("Y Values")]
    [SerializeField] private TMP_InputField y_Position;
    [SerializeField] private TMP_InputField y_Rotation;
    [SerializeField] private TMP_InputField y_Scale;
    [Header("Z Values")]
    [SerializeField] private TMP_InputField z_Position;
    [SerializeField] private TMP_InputField z_Rotation;
    [SerializeField] private TMP_InputField z_Scale;
    [Space(20f)]
    [SerializeField] public InspectorTransformLocker lockerManager;

    /// <summary>
    /// Set only in OnModelChange; every change handler dereferences it, so a field edit made before
    /// any model is set throws.
    /// </summary>
    private GameObject _currentModel;

    /// <summary>
    /// Last successfully applied values, used to restore a field's text when parsing fails.
    /// </summary>
    private Vector3 lastPosition;
    private Vector3 lastRotation;
    private Vector3 lastScale;

    private bool Reset;

    /// <summary>
    /// Transform snapshot taken just before an edit; it becomes the undo state of the next command.
    /// </summary>
    TransformData SinglelastData;
    List<TransformData> MultiplelastData;
    List<TransformData> MultipleCurrentData;
    /// <summary>
    /// Snapshot taken just after an edit and paired with SinglelastData when the command is built.
    /// </summary>
    TransformData SingleCurrentData;

    /// <summary>
    /// Listeners are added here, not replaced, so calling SetInputFieldOnChangeValues a second time
    /// would make each edit run twice.
    /// </summary>
    private void Awake()
    {
        SetInputFieldOnChangeValues();
    }

    /// <summary>
    /// The last values are cached before SetValues, so a bad entry made right after selection
    /// reverts to the model's actual values.
    /// </summary>
    public override void OnModelChange(GameObject currentModel)
    {
        base.OnModelChange(currentModel);
        _currentModel = currentModel;

        lastPosition = currentModel.transform.localPosition;
        lastRotation = currentModel.transform.localEulerAngles;
        lastScale = currentModel.transform.localScale;

        SetValues(currentModel);
        Reset = false;
    }

    /// <summary>
    /// Every GameObject has a Transform, so this returns true for any model passed in.
    /// </summary>
    public override bool CanOpen(GameObject currentModel)
    {
        if (currentModel.GetComponent<Transform>() != null)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Marks the inspector as hidden through the Reset flag; OnModelChange clears it.
    /// </summary>
    public override void OnHideInspector()
    {
        base.OnHideInspector();
        Reset = true;
    }

    private string ConvertCommaToPoint(string input)
    {
        return input;
    }

    public void SetInputFieldOnChangeValues()
    {
        // onEndEdit fires when the user commits the text, for example by pressing Enter or leaving
        // the field, so the model does not change on each keystroke.
        x_Position.onEndEdit.AddListener(delegate (string data) { X_Position_Change(data); });
        y_Position.onEndEdit.AddListener(delegate (string data) { Y_Position_Change(data); });
        z_Position.onEndEdit.AddListener(delegate (string data) { Z_Position_Change(data); });

        x_Rotation.onEndEdit.AddListener(delegate (string data) { X_Rotation_Change(data); });
        y_Rotation.onEndEdit.AddListener(delegate (string data) { Y_Rotation_Change(data); });
        z_Rotation.onEndEdit.AddListener(delegate (string data) { Z_Rotation_Change(data); });

        x_Scale.onEndEdit.AddListener(delegate (string data) { X_Scale_Change(data); });
        y_Scale.onEndEdit.AddListener(delegate (string data) { Y_Scale_Change(data); });
        z_Scale.onEndEdit.AddListener(delegate (string data) { Z_Scale_Change(data); });

        // Each field invokes GarageManager's UsingUI with true when selected and with false when
        // deselected.
        x_Position.onSelect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(true); });
        x_Position.onDeselect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(false); });

        y_Position.onSelect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(true); });
        y_Position.onDeselect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(false); });

        z_Position.onSelect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(true); });
        z_Position.onDeselect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(false); });

        x_Rotation.onSelect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(true); });
        x_Rotation.onDeselect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(false); });

        y_Rotation.onSelect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(true); });
        y_Rotation.onDeselect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(false); });

        z_Rotation.onSelect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(true); });
        z_Rotation.onDeselect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(false); });

        x_Scale.onSelect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(true); });
        x_Scale.onDeselect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(false); });

        y_Scale.onSelect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(true); });
        y_Scale.onDeselect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(false); });

        z_Scale.onSelect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(true); });
        z_Scale.onDeselect.AddListener(delegate (string value) { GarageManager.instance.UsingUI.Invoke(false); });
    }

    public void X_Position_Change(string value)
    {
        float p = 0;
        value = ConvertCommaToPoint(value);
        // float.TryParse without a culture uses the current culture, which matches the
        // float.ToString that filled the field. With a period decimal separator, '3.5' sets x to
        // 3.5, while 'abc' fails and the text reverts to lastPosition.x.
        if (float.TryParse(value, out p))
        {
            // The before snapshot must be taken before the transform changes; otherwise the
            // command's undo state would equal the new state.
            SaveLastData();

            // Only x is replaced; y and z are read back from the current local position.
            _currentModel.transform.localPosition = new Vector3(p, _currentModel.transform.localPosition.y, _currentModel.transform.localPosition.z);

            lastPosition = _currentModel.transform.localPosition;
            // Passes the model to the editor gizmo again after the change.
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(_currentModel);

            // Records the after snapshot together with SinglelastData as one command.
            TransformCommandSaveValues();
        }
        else
        {
            x_Position.text = lastPosition.x.ToString();
        }
    }

    public void Y_Position_Change(string value)
    {
        float p = 0;
        value = ConvertCommaToPoint(value);
        if (float.TryParse(value, out p))
        {
            SaveLastData();

            _currentModel.transform.localPosition = new Vector3(_currentModel.transform.localPosition.x, p, _currentModel.transform.localPosition.z);

            lastPosition = _currentModel.transform.localPosition;
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(_currentModel);

            TransformCommandSaveValues();
        }
        else
        {
            y_Position.text = lastPosition.y.ToString();
        }
    }

    public void Z_Position_Change(string value)
    {
        float p = 0;
        value = ConvertCommaToPoint(value);
        if (float.TryParse(value, out p))
        {
            SaveLastData();

            _currentModel.transform.localPosition = new Vector3(_currentModel.transform.localPosition.x, _currentModel.transform.localPosition.y, p);

            lastPosition = _currentModel.transform.localPosition;
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(_currentModel);

            TransformCommandSaveValues();
        }
        else
        {
            z_Position.text = lastPosition.z.ToString();
        }
    }

    public void X_Rotation_Change(string value)
    {
        float p = 0;
        value = ConvertCommaToPoint(value);
        if (float.TryParse(value, out p))
        {
            SaveLastData();

            // Only x changes; the other two angles are read back from localEulerAngles, which may
            // differ from what was typed earlier.
            _currentModel.transform.localEulerAngles = new Vector3(p, _currentModel.transform.localEulerAngles.y, _currentModel.transform.localEulerAngles.z);

            // Unity reports Euler angles back in the 0 to 360 range, so an entry of -90 can be
            // cached as 270, and a later reverted field shows that form.
            lastRotation = _currentModel.transform.localEulerAngles;
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(_currentModel);

            TransformCommandSaveValues();
        }
        else
        {
            x_Rotation.text = lastRotation.x.ToString();
        }
    }

    public void Y_Rotation_Change(string value)
    {
        float p = 0;
        value = ConvertCommaToPoint(value);
        if (float.TryParse(value, out p))
        {
            SaveLastData();

            _currentModel.transform.localEulerAngles = new Vector3(_currentModel.transform.localEulerAngles.x, p, _currentModel.transform.localEulerAngles.z);

            lastRotation = _currentModel.transform.localEulerAngles;
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(_currentModel);

            TransformCommandSaveValues();
        }
        else
        {
            y_Rotation.text = lastRotation.y.ToString();
        }
    }

    public void Z_Rotation_Change(string value)
    {
        float p = 0;
        value = ConvertCommaToPoint(value);
        if (float.TryParse(value, out p))
        {
            SaveLastData();

            _currentModel.transform.localEulerAngles = new Vector3(_currentModel.transform.localEulerAngles.x, _currentModel.transform.localEulerAngles.y, p);

            lastRotation = _currentModel.transform.localEulerAngles;
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(_currentModel);

            TransformCommandSaveValues();
        }
        else
        {
            z_Rotation.text = lastRotation.z.ToString();
        }
    }

    public void X_Scale_Change(string value)
    {
        float p = 0;
        value = ConvertCommaToPoint(value);
        if (float.TryParse(value, out p))
        {
            SaveLastData();
            // With the locker open, one value sets all three axes. Typing 2 gives a scale of (2,
            // 2, 2), and SetValues rewrites every field, including the other two scale fields, to
            // match.
            if (!lockerManager.isClosed)
            {
                _currentModel.transform.localScale = new Vector3(p, p, p);
                SetValues(_currentModel);
            }
            else
            {
                // With the locker closed, only the x axis takes the new value.
                _currentModel.transform.localScale = new Vector3(p, _currentModel.transform.localScale.y, _currentModel.transform.localScale.z);

            }

            lastScale = _currentModel.transform.localScale;
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(_currentModel);

            TransformCommandSaveValues();
        }
        else
        {
            // Unparsable text reverts to the last applied x scale.
            x_Scale.text = lastScale.x.ToString();
        }
    }

    public void Y_Scale_Change(string value)
    {
        float p = 0;
        value = ConvertCommaToPoint(value);
        if (float.TryParse(value, out p))
        {
            SaveLastData();
            // Same locker rule as X_Scale_Change, applied from the y field.
            if (!lockerManager.isClosed)
            {
                _currentModel.transform.localScale = new Vector3(p, p, p);
                SetValues(_currentModel);
            }
            else
            {
                _currentModel.transform.localScale = new Vector3(_currentModel.transform.localScale.x, p, _currentModel.transform.localScale.z);

            }

            lastScale = _currentModel.transform.localScale;
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(_currentModel);

            TransformCommandSaveValues();
        }
        else
        {
            y_Scale.text = lastScale.y.ToString();
        }
    }

    public void Z_Scale_Change(string value)
    {
        float p = 0;
        value = ConvertCommaToPoint(value);
        if (float.TryParse(value, out p))
        {
            SaveLastData();
            if (!lockerManager.isClosed)
            {
                _currentModel.transform.localScale = new Vector3(p, p, p);
                SetValues(_currentModel);
            }
            else
            {
                _currentModel.transform.localScale = new Vector3(_currentModel.transform.localScale.x, _currentModel.transform.localScale.y, p);
            }
            lastScale = _currentModel.transform.localScale;
            NftEditor.instance.editorGyzmo.SetObjectBeingEdited(_currentModel);

            TransformCommandSaveValues();
        }
        else
        {
            // The revert uses lastScale, which after a uniform edit holds the same value on all
            // three axes.
            z_Scale.text = lastScale.z.ToString();
        }
    }

    /// <summary>
    /// Writes all nine components with float.ToString, so the fields show the transform's current
    /// values formatted in the current culture.
    /// </summary>
    public void SetValues(GameObject model)
    {
        x_Position.text = model.transform.localPosition.x.ToString();
        y_Position.text = model.transform.localPosition.y.ToString();
        z_Position.text = model.transform.localPosition.z.ToString();

        x_Rotation.text = model.transform.localEulerAngles.x.ToString();
        y_Rotation.text = model.transform.localEulerAngles.y.ToString();
        z_Rotation.text = model.transform.localEulerAngles.z.ToString();

        x_Scale.text = model.transform.localScale.x.ToString();
        y_Scale.text = model.transform.localScale.y.ToString();
        z_Scale.text = model.transform.localScale.z.ToString();
    }

    /// <summary>
    /// Builds the after snapshot from the current model: world and local position, local Euler
    /// angles, local scale, world rotation, name, sibling index and parent.
    /// </summary>
    void TransformCommandSaveValues()
    {
        var gManager = NftEditor.instance;

        GameObject m = _currentModel;

        SingleCurrentData = new TransformData(m.transform.position, m.transform.localPosition, m.transform.localEulerAngles,
                                                      m.transform.localScale, m.transform.rotation, m.name, m.transform.GetSiblingIndex(), m.transform.parent);

        TransformCommand command = new TransformCommand();

        // The current state is passed first and the before snapshot second; CommandManager
        // receives the command only after the change is already applied.
        command.InitializeCommand(SingleCurrentData, SinglelastData);
        CommandManager.SavedExecutedCommand(command);
    }

    /// <summary>
    /// Captures the same fields as TransformCommandSaveValues, but into SinglelastData and before
    /// the edit.
    /// </summary>
    void SaveLastData()
    {
        GameObject m = _currentModel;

        SinglelastData = new TransformData(m.transform.position, m.transform.localPosition, m.transform.localEulerAngles,
                                                      m.transform.localScale, m.transform.rotation, m.name, m.transform.GetSiblingIndex(), m.transform.parent);

    }
}

using System;
using System.Collections.Generic;
using Extensions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Every toggle found is assigned to this group, which keeps at most one toggle on at a time.
/// </summary>
[RequireComponent(typeof(ToggleGroup))]
public class MultiToggleElement : MonoBehaviour
{
    [SerializeField]
    private bool interactable;

    public UnityEvent<int> OnValueChanged;

    private Toggle[] _toggles;
    private ToggleGroup _toggleGroup;
    private int _previousNumberOfChildObjects;
    private readonly Dictionary<Toggle, UnityAction<bool>> _toggleListeners = new Dictionary<Toggle, UnityAction<bool>>();
    /// <summary>
    /// -1 means no value has been set yet; SetValue only stores indices inside the toggle range.
    /// </summary>
    private int _value = -1;

    #region Unity Event Functions

    private void OnEnable()
    {
        // Gets the toggle group
        if (_toggleGroup == null)
            _toggleGroup = GetComponent<ToggleGroup>();
        
        // Throws the error if after trying to get the component one is not found
        if (!_toggleGroup)
        {
            Debug.LogError("No toggle group found!", gameObject);
        }
    }

    private void Update()
    {
    }

    #endregion

    /// <summary>
    /// Invoke to update the value changed listeners, useful when you need to instantiate the elements of this
    /// Element in runtime.
    /// </summary>
    public void UpdateToggles()
    {
        // Resets the toggles
        _toggles = null;

        // Stored only; nothing shown here reads it.
        _previousNumberOfChildObjects = transform.childCount;
        
        // Gets all the toggles
        _toggles = transform.NoDepthGetComponentsInChildrenNonAlloc<Toggle>();
        
        // Sets the added predefined values (if valid)
        if (_toggles != null)
        {
            foreach (Toggle toggle in _toggles)
            {
                // All toggles start off without raising callbacks, so a rebuild does not report a
                // value.
                toggle.SetIsOnWithoutNotify(false);
                toggle.interactable = interactable;

                // Adds the on value changed listener
                if (_toggleListeners.TryGetValue(toggle, out UnityAction<bool> previousListener))
                    toggle.onValueChanged.RemoveListener(previousListener);
                UnityAction<bool> listener = isOn => OnAnyToggleValueChanged(toggle, isOn);
                _toggleListeners[toggle] = listener;
                toggle.onValueChanged.AddListener(listener);
                
                // Adds the toggle into the toggle group
                toggle.group = _toggleGroup;
            }
        }
        else
        {
            Debug.LogWarning("No toggles found on this breadcumb element!", gameObject);
        }
    }

    private void OnAnyToggleValueChanged(Toggle toggle, bool isOn)
    {
        // Turning a toggle on in a group also switches the previous one off; ignoring the off
        // event reports each change once.
        if (!isOn) // Only care about the changed toggles being on
            return;

        // Sets value with a non toggle value set 
        SetValue(toggle.transform.GetSiblingIndex(), false);
    }

    /// <summary>
    /// Sets an specific value into the element
    /// </summary>
    /// <param name="value"></param>
    /// <param name="requiresToggleValueSet"></param>
    /// <param name="notifyValueChange"></param>
    public void SetValue(int value, bool requiresToggleValueSet = true, bool notifyValueChange = false)
    {
        // Does nothing until UpdateToggles has run.
        if (_toggles == null)
             return;

        // Stores the value
        _value = Math.Clamp(value, 0, _toggles.Length - 1);

        // Sets the toggle the related value without invoking the callback 
        if (requiresToggleValueSet)
        {
            if (notifyValueChange) // Notifies the changed value
            {
                _toggles[_value].isOn = true;
                if (_toggles[_value].GetComponent<RoudToggleInfo>() != null)
                {
                    RoudToggleInfo rt = _toggles[_value].GetComponent<RoudToggleInfo>();
                    rt.background.GetComponent<Image>().color = rt.breadcrumbController.Settings.DefaultColor_bg;
                    
                }
            }
            else // Sets value without notifying it
                _toggles[_value].SetIsOnWithoutNotify(true);

        }

        // Invoked on every call, whatever notifyValueChange is set to.
        OnValueChanged?.Invoke(_value);
    }

    public void SetValue(int value)
    {
        // Picks the full overload explicitly so UnityEvent bindings get a single-parameter method.
        SetValue(value, true);
    }
}

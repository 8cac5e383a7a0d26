using FenveNix.NFTCommon.Components;
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attaches weapon or car part components to named model parts according to the category key.
/// </summary>
public class IGAEsencial : MonoBehaviour
{
    private Dictionary<string, Type> partTypes = new()
    {
        {"IGA.Weapons", typeof(WeaponPart) },
        {"IGA.Car", typeof(CarPart) }
    };

    /// <summary>
    /// Only these keys from the data are turned into parts; every one of them must also be handled
    /// by GetWeaponPartEnum.
    /// </summary>
    private List<string> PartsNames = new()
    {
        { "Reference.Magazine" },
        { "Reference.Slider" },
        { "Reference.DamageObject" }
    };

    #region Parsers
    // Utility method for handling weapon part type
    private IGAWeaponPartType GetWeaponPartEnum(string partKey) => partKey switch
    {
        "Reference.Slider" => IGAWeaponPartType.Slider,
        "Reference.Magazine" => IGAWeaponPartType.Magazine,
        "Reference.DamageObject" => IGAWeaponPartType.DamageObject,
        _ => throw new ArgumentException($"Chave desconhecida: {partKey}"),
    };

    #endregion Parsers

    #region Parts handling

    // Method that centralizes the processing for weapons and cars
    private void ProcessParts(string igaPart, Dictionary<string, object> data)
    {
        // Unknown categories are logged and skipped without throwing.
        if (!partTypes.ContainsKey(igaPart))
        {
            Debug.LogError($"Tipo desconhecido: {igaPart}");
            return;
        }

        var componentType = partTypes[igaPart];

        foreach (var entry in data)
        {
            if (PartsNames.Contains(entry.Key))
            {
                // Check if there is a transform and add the component if there is
                if (entry.Value is Transform transform)
                {
                    AddPartComponent(transform, componentType, entry.Key);
                }
            }
        }
    }

    // Method that adds the component based on the component type and responsible logical
    private void AddPartComponent(Transform transf, Type componentType, string partKey)
    {
        // A part that already has this component is left unchanged, so its weapon type is not
        // overwritten.
        if (transf.gameObject.GetComponent(componentType) != null)
        {
            Debug.LogWarning($"O componente do tipo {componentType.Name} já está presente no GameObject.");
            return;
        }

        var component = transf.gameObject.AddComponent(componentType) as IGAPart;

        if (component != null)
        {
            /* Settings specific for weapons */
            if (component is WeaponPart weaponPart)
            {
                weaponPart.WeaponPartType = GetWeaponPartEnum(partKey);
            }
            /* Settings specific for cars */
            else if (component is CarPart)
            {
            }
            else Debug.LogWarning($"Tipo de parte não reconhecido para: {componentType.Name}");
        }
    }

    /// <summary>
    /// Old parts are removed from the model before new ones are added. Removal is immediate, so
    /// the new components are added during this call.
    /// </summary>
    public void AddLogicPart(string igaPart, ref GameObject model, Dictionary<string, object> data)
    {
        RemoveParts(model.transform);
        ProcessParts(igaPart, data);
    }

    // Recursive methods to remove parts of previous IGAs
    private void RemoveParts(Transform part)
    {
        // Walks the whole subtree, so components on nested parts are cleared too.
        if (part.GetComponent<WeaponPart>() != null)
            DestroyImmediate(part.GetComponent<WeaponPart>());

        if (part.GetComponent<CarPart>() != null)
            DestroyImmediate(part.GetComponent<CarPart>());

        foreach (Transform child in part.transform)
            RemoveParts(child);
    }

    #endregion Parts handling
}

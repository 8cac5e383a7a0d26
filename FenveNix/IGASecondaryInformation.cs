/*
 * Designer-made asset for one IGA type: naming, availability flags, icon, tooltip, model
 * references, and the property groups that ProprietiesManager looks up by IGA_ID and turns into
 * panels of cards. Each Property pairs a data asset, whose concrete type picks the card kind, with
 * a balancing modifier and a default value that is kept as text and parsed on demand.
 */
using System.Collections.Generic;
using UnityEngine;
using ScriptableObjects;
using UE = UnityEngine;

[CreateAssetMenu(fileName = "IGA Info", menuName = "FenveNix/IGAs/IGA Info", order = 1)]
public class IGASecondaryInformation : ScriptableObject
{
    [Header("Name")]
    public string IGAName;
    public string IGA_ID;

    [Header("Information")]
    public string TypeLabel;
    public Sprite TypeIcon;
    public bool isIGAEnable;
    public bool isIGAComingSoon;

    [Header("Third Type")]
    public List<ThirdTypeScriptableObject> ThirdTypeList;

    [Header("Tooltip")]
    public string TooltipText;

    public List<DefaultModelsInfo> DefaultReferences;

    public List<NftObjectDetails> ObjectReferences;

    public List<PropertyGroups> Properties;


    public enum DefaultValueType
    {
        Int,
        Float,
        String,
        Bool,
    }

    [System.Serializable]
    public struct Property
    {
        /// <summary>
        /// A SliderProperty, ToggleProperty, DropdownProperty or IncreaseProperty asset gets a
        /// card; other types get none.
        /// </summary>
        public UE.ScriptableObject PropertieData;

        [Header("Balancing Values")]
        public float BalancingModifier;

        [Header("Property Default Value")]
        public DefaultValueType type;
        /// <summary>
        /// Stored as text whatever the type; the type field is not consulted by either parse method
        /// below.
        /// </summary>
        public string DefaultValue;

        public float DefaultValueInFloat()
        {
            try
            {
                // The invariant culture makes "1.5" parse as one and a half on any system locale.
                // Bad or out-of-range text logs an error and yields 0.
                return float.Parse(DefaultValue, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (System.FormatException)
            {
                Debug.LogError("A string não está em um formato válido.");
                return 0;
            }
            catch (System.OverflowException)
            {
                Debug.LogError("O número está fora do intervalo para o tipo float.");
                return 0;
            }
        }

        public bool DefaultValueInBool()
        {
            try
            {
                return bool.Parse(DefaultValue);
            }
            catch (System.FormatException)
            {
                Debug.LogError("A string não está em um formato válido para booleano.");
                return false;
            }
        }

    }

    [System.Serializable]
    public struct PropertyGroups
    {
        public string GroupName;

        public Color PropertyColor;

        public List<Property> Properties;
    }
}

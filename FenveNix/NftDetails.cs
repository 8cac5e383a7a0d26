/*
 * Holds descriptive data for one NFT: name, tags, selected IGA types, content flags and property
 * points. GetPropertyPoint reads PropertyValues and converts each entry to the type the caller
 * asks for.
 */
using System.Collections.Generic;
using UnityEngine;

public class NftDetails
{
    public readonly List<string> SelectedMeshPaths = new();

    /// <summary>
    /// Because IGAType is a struct, the properties below return copies; to change one, build a
    /// value and assign it back.
    /// </summary>
    public struct IGAType
    {
        public string IGA_ID;
        public string IGATypeName;
        public string PuppetId;
        public string IGA_Label_Name;

        /// <summary>
        /// Sets the ID, type name and label; PuppetId is left unchanged.
        /// </summary>
        public void InitializeType(string ID, string typeName,  string LabelName)
        {
            IGA_ID = ID;
            IGATypeName = typeName;
            IGA_Label_Name = LabelName;
        }
    }

    public string Name { get; set; }

    public string Description { get; set; }
    
    public GameObject Object;
    /// <summary>
    /// Wraps the public Object field and logs every assignment made through this property.
    /// </summary>
    public GameObject NftObject
    {
        get {
            return Object;
        }
        set {
            Debug.Log("I changed : " + value);
            Object = value; }
    }
    public List<string> StyleTags;
    public List<string> ThemeTags;
    public string PuppetID {get; set;}
    
    public IGAType IGASelectedPrimaryType { get; set; }
    
    public IGAType IGASelectedSecondaryType { get; set; }
    
    public string IGASelectedThirdType { get; set; }
    
    public List<string> SensitiveContent { get; set; }

    public Dictionary<string, int> PropertiesAndPoints { get; set; }

    public Dictionary<string, Dictionary<string,float>> DetailedPropertiesAndPoints { get; set; }
    
    public Dictionary<string, object> PropertyValues { get; set; }
    
    public T GetPropertyPoint<T>(string name)
    {
        // A null dictionary or a missing key returns default(T), e.g. 0 for int or null for
        // string, rather than throwing.
        if (PropertyValues != null && PropertyValues.TryGetValue(name, out var value))
        {
            try
            {
                // Converts through Convert.ChangeType, so a stored int 3 read as float gives 3f;
                // types without IConvertible support fail.
                return (T)System.Convert.ChangeType(value, typeof(T));
            }
            catch (System.InvalidCastException)
            {
                // A failed conversion is rethrown with a message naming the key and the target
                // type.
                throw new System.InvalidCastException($"O valor associado a '{name}' não pode ser convertido para {typeof(T).Name}.");
            }
            catch (System.Exception ex)
            {
                // Any other failure becomes a plain Exception whose message carries the key and
                // the original message.
                throw new System.Exception($"Erro ao converter o valor associado a '{name}': {ex.Message}");
            }
        }
        else
        {
            return default;
        }
    }

    public float TotalPoints { get; set; }
    
    public string Type { get; set; }
}

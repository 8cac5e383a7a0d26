/*
 * Holds the serializable description of one NFT: naming, up to three type entries, mesh and puppet
 * references, placed models with their transforms, guide models, object parts, typed properties,
 * sensitive-content tags and style/theme tags. Each nested class is a plain field holder filled
 * through its constructor, except NFT_Property, which uses NFT_PropertyPoints to turn an int,
 * float, string or bool into a type tag plus text and back again. Only QNFTFilePaths has an
 * initializer, so the other lists start null when an NftData is made with new.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class NftData
{
    public NFT_Naming nft_naming;
    public NFT_Type primaryType;
    public NFT_Type secondaryType;
    public NFT_Type ThirdType;
    public NFT_MeshInformation meshInformation;
    public NFT_PuppetInformation puppetInfo;
    public List<NFT_ModelPosition> modelPositions;
    public List<NFT_GuideModelInfo> guideModelsInformation;
    public List<NFT_Objects> listOfObjs;
    public List<NFT_Property> listOfProperties;
    public List<NFT_SensitiveContent> listSensitiveContent;

    public NFT_Tags Tags;

    public List<string> QNFTFilePaths = new List<string>();
    [System.Serializable]
    public class NFT_Tags
    {
         public List<string> StyleTags, ThemeTags;

        public NFT_Tags(List<string> styleTags, List<string> themeTags)
        {
            StyleTags = styleTags;
            ThemeTags = themeTags;
        }
    }
    
    [System.Serializable]
    public class NFT_MeshInformation
    {
        public string BaseMeshImporterPath;

        public NFT_MeshInformation(string path)
        {
            BaseMeshImporterPath = path;
        }
    }

    [System.Serializable]
    public class NFT_Type
    {
        public string TypeId;
        public string TypeName;
        public string secondaryId; //Uses to storage th secondary type who is linked to the current type && the armor link of the body

        public NFT_Type(string id, string name, string secondaryId)
        {
            TypeId = id;
            TypeName = name;
            this.secondaryId = secondaryId;
        }
    }
    
    [System.Serializable]
    public class NFT_PuppetInformation
    {
        public string PuppetID;

        public NFT_PuppetInformation(string id)
        {
            PuppetID = id;
        }
    }
    
    [System.Serializable]
    public class NFT_Naming
    {
        public string Name;
        public string Description;

        public NFT_Naming(string Name, string Description)
        {
            this.Name = Name;
            this.Description = Description;
        }
    }

    [System.Serializable]
    public class NFT_ModelPosition
    {
        public string modelName;
        public Vector3 localPosition;
        public Vector3 Position;
        /// <summary>
        /// Both local and world position and rotation are recorded, but only one Scale.
        /// </summary>
        public Quaternion localRotation;
        public Quaternion Rotation;
        public Vector3 Scale;
        /// <summary>
        /// objIdLinked and modelName also appear on NFT_Objects, so an entry here can be matched to
        /// one in listOfObjs.
        /// </summary>
        public int objIdLinked;

        public NFT_ModelPosition(string name, Vector3 localPos, Vector3 pos, Quaternion localRot, Quaternion Rot, Vector3 Scale, int objIdLinked)
        {
            modelName = name;
            localPosition = localPos;
            Position = pos;
            localRotation = localRot;
            Rotation = Rot;
            this.Scale = Scale;
            this.objIdLinked = objIdLinked;
        }
    }

    [System.Serializable]
    public class NFT_Objects
    {
        public string ObjectPartName;

        public int objIdLinked;

        public string modelName;

        public NFT_Objects(string nameObj, int objId, string model)
        {
            ObjectPartName = nameObj;
            this.objIdLinked = objId;

            modelName = model;
        }
    }
    
    [System.Serializable]
    public class NFT_Property
    {
        public string PropertieID;

        public NFT_PropertyPoints PropertieValue;


        /// <summary>
        /// The value is stored at once through SetPropertieValue, so constructing with an
        /// unsupported type throws the same exception as setting one.
        /// </summary>
        public NFT_Property(string propName, object totalPoints)
        {
            PropertieID = propName;
            SetPropertieValue(totalPoints);
        }
        
        /// <summary>
        /// A float is read in the invariant culture it is stored in, so a save reads the same on
        /// every machine.
        /// </summary>
        public object GetPropertieValue()
        {
            // The tag written by SetPropertieValue picks the parser, and any tag other than those
            // four throws.
            switch (PropertieValue.PropertieValueType)
            {
                case "int":
                    // int and bool are written with ToString and read back with Parse, and
                    // bool.Parse accepts the "True" and "False" that ToString produces.
                    return int.Parse(PropertieValue.PropertieValueSerialized);
                case "float":
                    return float.Parse(PropertieValue.PropertieValueSerialized, System.Globalization.CultureInfo.InvariantCulture);
                case "string":
                    return PropertieValue.PropertieValueSerialized;
                case "bool":
                    return bool.Parse(PropertieValue.PropertieValueSerialized);
                default:
                    throw new System.Exception("Tipo de dado desconhecido");
            }
        }

        public void SetPropertieValue(object value)
        {
            // The checks test the boxed runtime type, so a double such as 1.5 or a long is
            // rejected rather than converted; passing 1.5f stores tag "float" with text "1.5".
            if (value is int)
            {
                PropertieValue = new NFT_PropertyPoints("int", value.ToString());
            }
            else if (value is float)
            {
                // With the invariant culture the decimal point is fixed, so 0.25f becomes "0.25"
                // and not "0,25" on a system that uses a decimal comma.
                PropertieValue = new NFT_PropertyPoints("float", ((float)value).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
            else if (value is string)
            {
                PropertieValue = new NFT_PropertyPoints("string", value as string);
            }
            else if (value is bool)
            {
                PropertieValue = new NFT_PropertyPoints("bool", value.ToString());
            }
            else
            {
                // A null value fails all four is checks, because is returns false for null, so it
                // ends up here and throws.
                throw new System.Exception("Tipo de dado não suportado para serialização");
            }
        }
    }

    [System.Serializable]
    public class NFT_PropertyPoints
    {
       
        /// <summary>
        /// NFT_Property writes one of "int", "float", "string" or "bool" here, and the value itself
        /// exists only as text in PropertieValueSerialized.
        /// </summary>
        public string PropertieValueType;
        
        public string PropertieValueSerialized;


        public NFT_PropertyPoints(string type, string value)
        {
            PropertieValueType = type;
            PropertieValueSerialized = value;
        }
    }
    
    [System.Serializable]
    public class NFT_SensitiveContent
    {
        public string typeSensitive;

        public NFT_SensitiveContent(string type)
        {
            typeSensitive = type;
        }
    }

    [System.Serializable]
    public class NFT_GuideModelInfo
    {
        public string GuideModel_Name;
        public Vector3 GuideModel_localPosition;
        /// <summary>
        /// The rotation is kept as Euler angles here, while NFT_ModelPosition keeps Quaternions.
        /// </summary>
        public Vector3 GuideModel_localEulerAngles;

        public NFT_GuideModelInfo(string name, Vector3 localposition, Vector3 localEulerAngles)
        {
            GuideModel_Name = name;
            GuideModel_localPosition = localposition;
            GuideModel_localEulerAngles = localEulerAngles;
        }
    }

}

/*
 * Asset listing NFT types, which can nest further types, in a form both Unity and Newtonsoft.Json
 * serialize. Fields marked JsonIgnore live only in the Unity asset and are neither written to nor
 * read from JSON.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "NFTTypes", menuName = "FenveNix/NFTTypes", order = 0)]
    public class NftTypes : ScriptableObject
    {
        [Serializable]
        public class NftType
        {
            /// <summary>
            /// Sets the four identifying strings, while SecondaryType, TooltipText and the sprite
            /// stay unset and Enabled keeps its initial true.
            /// </summary>
            public NftType(string TypeId, string TypeName, string PuppetId, string DataTypeId) : this()
            {
                this.TypeId = TypeId;
                this.TypeName = TypeName;
                this.PuppetId = PuppetId;
                this.DataTypeId = DataTypeId;
            }
        
            /// <summary>
            /// Also reached from the four-argument overload through this(), before its body assigns
            /// the fields.
            /// </summary>
            public NftType()
            {
                
            }

            public string TypeId;
        
            public string TypeName;

            [JsonIgnore]
            public bool Enabled = true; 
        
            [Tooltip("Which puppet is this weapon type using?")]
            public string PuppetId;
            
            [Tooltip("The data type used by this nft")]
            public string DataTypeId;
        
            [JsonIgnore]
            public Sprite TypeSprite;

            [JsonIgnore]
            public bool ComingSoon;

            /// <summary>
            /// Holds instances of this same class, so types can nest to any depth.
            /// </summary>
            public NftType[] SecondaryType;

            public string TooltipText;
        }
        
        public List<NftType> Types;
    }
}

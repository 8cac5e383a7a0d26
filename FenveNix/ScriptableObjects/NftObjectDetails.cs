/*
 * Asset holding a single object descriptor, which names an expected kind of object along with
 * flags for mandatory use and selector visibility. The nested enum picks that kind, and a static
 * helper turns it into the runtime type a value should have. Audio and Model values are held as
 * string rather than as a Unity object.
 */
using System;
using UnityEngine;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "IGA Object Reference", menuName = "FenveNix/IGAs/IGA Object Reference", order = 1)]
    public class NftObjectDetails : ScriptableObject
    {
        [Serializable]
        public class NftObjectData
        {
            public string Id;
            [Tooltip("The name of this object, this should also be human-readable")]
            public string Name;
            [Tooltip("Should this info be mandatory?")]
            public bool IsMandatory;
            [Tooltip("The type that this object should be")]
            public NftObjectType ObjectType;
            public Sprite InformativeImage;
            public bool ShouldAppearInSelector;

            /// <summary>
            /// Transform and RectTransform map to their components and Audio and Model map to
            /// string. GameObject, and any numeric value not listed, fall to the default case and
            /// give GameObject.
            /// </summary>
            public static Type GetObjectType(NftObjectType nftObjectType)
            {
                switch (nftObjectType)
                {
                    case NftObjectType.Transform:
                        return typeof(Transform);
                    case NftObjectType.RectTransform:
                        return typeof(RectTransform);
                    case NftObjectType.Audio:
                        return typeof(string);
                    case NftObjectType.Model:
                        return typeof(string);
                    default:
                        return typeof(GameObject);
                }
            }
        }
        
        public NftObjectData objectDetail;

        /// <summary>
        /// Numbers are set explicitly and not in declaration order, so stored integers stay tied to
        /// each name. A new member needs a number not yet used, 5 or above.
        /// </summary>
        public enum NftObjectType
        {
            Transform = 0,
            RectTransform = 3,
            GameObject = 1,
            Audio = 2,
            Model = 4
        }
    }
}

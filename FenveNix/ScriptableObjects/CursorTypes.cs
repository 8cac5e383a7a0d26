/*
 * Asset that maps each cursor state to a texture, looked up by a linear scan of an editable list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ScriptableObjects
{
    [CreateAssetMenu(fileName = "Garage Cursor Types", menuName = "FenveNix/Garage Cursor Types", order = 0)]
    public class CursorTypes : ScriptableObject
    {
        [Serializable]
        public struct CursorType
        {
            public CursorStates Type;
            public Texture2D CursorTexture;
        }
        
        public List<CursorType> CursorList;

        public Texture2D GetCursorTexture(CursorStates type)
        {
            // The scan stops at the first match, so if a state is listed twice its first texture
            // wins.
            foreach (var item in CursorList)
            {
                if (type == item.Type)
                {
                    return item.CursorTexture;
                }
            }
            // Reached when no entry matches, including when the list is empty.
            return null; 
        }
    }
}

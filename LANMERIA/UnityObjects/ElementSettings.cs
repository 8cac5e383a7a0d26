/*
 * Serializable bundle of a sprite, label text and two colors, which Unity can store inside
 * component fields.
 */
using System;
using UnityEngine;

namespace LANMERIA.UnityObjects
{
    [Serializable]
    public struct ElementSettings
    {
        public Sprite BackGroundImage;
        public string text;
        public Color textColor;
        public Color buttonColor;
    }
}

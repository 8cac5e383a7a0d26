using System;
using UnityEngine;

namespace LANMERIA {
    /// <summary>
    /// Being a struct, each copy is independent, and a default value has ClickID 0 and ClickTime of
    /// DateTime.MinValue.
    /// </summary>
    internal struct ClickDetails
    {
        /// <summary>
        /// The index of the click
        /// </summary>
        public int ClickID { get; set; } 
        /// <summary>
        /// The position of the click
        /// </summary>
        public Vector2 ClickLocation { get; set; } 
        /// <summary>
        /// Time of the click
        /// </summary>
        public DateTime ClickTime { get; set; } 
        /// <summary>
        /// If the click has just started ( no positional infromation ) - this is used for lag resolution so actions can be taken with a delay
        /// </summary>
        public ClickPhase ClickPhase { get; set; } 
        /// <summary>
        /// Mouse or touch
        /// </summary>
        public ClickType ClickType { get; set; } 
    }
}

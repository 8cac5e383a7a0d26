/*
 * Records a pistol's parts and reference points as integer transform ids: slide, magazine, barrel,
 * grip, aim point, bullet and shell exits, and support grip.
 */
using Cysharp.Threading.Tasks;
using LANMERIA;
using UnityEngine;
using FenveNix.NFTCommon.Data;

namespace FenveNix.NFTCommon.Data
{
    public class PistolPuppetData : ComponentData
    {
        /// <summary>
        /// Each member is an id that refers to a transform, not the transform itself.
        /// </summary>
        public int SlideTransformId { get; set; }
        
        public int MagazineTransformId { get; set; }
        
        public int BarrelTransformId { get; set; }
        
        public int GripTransformId { get; set; }
        
        public int AimPointTransformId { get; set; }
        
        public int BulletExitTransformId { get; set; }
        
        public int ShellExitTransformId { get; set; }
        
        public int SupportGripTransformId { get; set; }
    }
}

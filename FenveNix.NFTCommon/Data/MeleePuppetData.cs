/*
 * Holds the damage and support-grip transforms as integer ids on a component record.
 */
using Cysharp.Threading.Tasks;
using LANMERIA;
using UnityEngine;
using FenveNix.NFTCommon.Data;

namespace FenveNix.NFTCommon.Data
{
    public class MeleePuppetData : ComponentData
    {
        public int DamageTransformId { get; set; }
        
        public int SupportGripTransformId { get; set; }
    }
}

/*
 * Carries a mesh filter's mesh as a name string on a component record.
 */
using Cysharp.Threading.Tasks;
using LANMERIA;
using UnityEngine;
using FenveNix.NFTCommon.Data;

namespace FenveNix.NFTCommon.Data
{
    public class MeshFilterData : ComponentData
    {
        public string MeshName
        {
            get;set;
        }
    }
}

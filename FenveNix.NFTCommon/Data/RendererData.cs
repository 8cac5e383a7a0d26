/*
 * Adds no members of its own beyond those of ComponentData.
 */
using Cysharp.Threading.Tasks;
using LANMERIA;
using UnityEngine;
using FenveNix.NFTCommon.Data;

namespace FenveNix.NFTCommon.Data
{
    public class RendererData : ComponentData
    {
       
    }
}

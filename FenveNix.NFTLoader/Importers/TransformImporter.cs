/*
 * Applies stored position, rotation and scale to an existing Transform, with no awaits, so it
 * completes synchronously.
 */
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Interfaces;
using Cysharp.Threading.Tasks;
using UnityEngine;

namespace FenveNix.NFTLoader.Importers
{
    public class TransformImporter : ComponentImporter<Transform, TransformData>
    {
        public override string TypeName()
        {
            return "Transform";
        }

        public override string EngineType()
        {
            return "Unity";
        }

        public override async UniTask ImportData(TransformData data, Transform component, AssetObject assetObject, CancellationToken cancellationToken = default)
        {
            // Position and Euler rotation are set in world space while scale is local, so the
            // result depends on the transform's parent at the time of the call.
            component.position = data.Position;
            component.eulerAngles = data.Rotation;
            component.localScale = data.Scale;
        }
    }
}

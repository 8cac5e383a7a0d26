/*
 * Configures a ParticleSystemRenderer from serialized renderer data. ImportData writes the render
 * mode first. Unless the mode is None, it then applies the parts that depend on it: meshes for
 * Mesh mode, stretch scales for Stretch mode, then materials, sorting, particle size limits,
 * alignment and custom vertex streams. Meshes and materials are resolved by name through the
 * AssetObject, one awaited lookup at a time. Shadow, light probe, motion vector and reflection
 * probe settings are written in every mode, including None.
 */
using System.Linq;
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Rendering;

namespace FenveNix.NFTLoader.Importers
{
    /// <summary>
    /// Component importer for particle system renderers.
    /// </summary>
    public class ParticleSystemRendererImporter : ComponentImporter<ParticleSystemRenderer, ParticleSystemRendererData>
    {
        public override string TypeName()
        {
            return "ParticleSystemRenderer";
        }

        public override string EngineType()
        {
            return "Unity";
        }
        
        /// <summary>
        /// Enum fields arrive as integers and are cast to Unity enums without range checks, so
        /// stored values must follow Unity's numbering. The token is passed to each asset lookup.
        /// </summary>
        public override async UniTask ImportData(ParticleSystemRendererData data, ParticleSystemRenderer component, AssetObject assetObject, CancellationToken cancellationToken = default)
        {
            component.renderMode = (ParticleSystemRenderMode)data.RenderMode;
            
            // With mode None this whole block is skipped, and the renderer keeps its earlier
            // meshes, materials, sorting and vertex streams.
            if (data.RenderMode != (int)ParticleSystemRenderMode.None)
            {
                // Import mesh
                if (data.RenderMode == (int)ParticleSystemRenderMode.Mesh &&
                    data.MeshNames != null &&
                    data.MeshNames.Any())
                {
                    // The buffer has one slot per name and is filled in order, so SetMeshes
                    // receives the meshes in MeshNames order; two names give a two-element array.
                    var meshBuffer = new Mesh[data.MeshNames.Length];
                    for(var i=0; i<data.MeshNames.Length; ++i)
                        meshBuffer[i] = await assetObject.RetrieveDataAsync<Mesh>(data.MeshNames[i], cancellationToken);
                    component.SetMeshes(meshBuffer);
                }
                
                // Stretched if set
                if(data.RenderMode == (int)ParticleSystemRenderMode.Stretch)
                {
                    // The stretch scales are written only in Stretch mode; other modes keep their
                    // previous values.
                    component.cameraVelocityScale = data.CameraVelocityScale;
                    component.velocityScale = data.VelocityScale;
                    component.lengthScale = data.LengthScale;
                    component.freeformStretching = data.FreeformStretching;
                    component.rotateWithStretchDirection = data.RotateWithStretchDirection;
                }
                // The normal direction is applied for every visible mode, not just one.
                component.normalDirection = (float)data.NormalDirection;
                
                // Import material
                if(!string.IsNullOrEmpty(data.MaterialName))
                    component.sharedMaterial = await assetObject.RetrieveDataAsync<Material>(data.MaterialName, cancellationToken);
                // A null or empty name keeps the current material; this trail material is used by
                // the trails module that ParticleSystemImporter enables.
                if(!string.IsNullOrEmpty(data.TrailMaterialName))
                    component.trailMaterial = await assetObject.RetrieveDataAsync<Material>(data.TrailMaterialName, cancellationToken);
                
                // Sort mode, alignment and mask interaction are integer casts; the size limits and
                // pivot are copied as stored.
                component.sortMode = (ParticleSystemSortMode)data.SortMode;
                component.sortingFudge = data.SortingFudge;
                component.minParticleSize = data.MinParticleSize;
                component.maxParticleSize = data.MaxParticleSize;
                component.alignment = (ParticleSystemRenderSpace)data.Alignment;
                component.flip = data.Flip;
                component.allowRoll = data.AllowRoll;
                component.pivot = data.Pivot;
                component.maskInteraction = (SpriteMaskInteraction)data.MaskInteraction;
                
                // VertexStreams
                if (data.CustomVertexStreams != null && data.CustomVertexStreams.Any())
                    component.SetActiveVertexStreams(data.CustomVertexStreams.ToList().ConvertAll(x => (ParticleSystemVertexStream)x));
            }
            
            // Universal

            component.shadowCastingMode = (ShadowCastingMode)data.ShadowCastingMode;
            // These settings follow the render-mode block and apply even when the mode is None.
            component.receiveShadows = data.ReceiveShadows;
            component.shadowBias = data.ShadowBias;
            component.lightProbeUsage = (LightProbeUsage)data.LightProbeUsage;
            component.motionVectorGenerationMode = (MotionVectorGenerationMode)data.MotionVectorGenerationMode;
            component.reflectionProbeUsage = (ReflectionProbeUsage)data.ReflectionProbeUsage;
        }
    }
}

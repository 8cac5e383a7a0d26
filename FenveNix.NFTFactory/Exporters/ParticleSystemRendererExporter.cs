/*
 * Converts a Unity ParticleSystemRenderer into a ParticleSystemRendererData record. The render
 * mode is always stored, and when it is None nothing else is read. Otherwise the mode-specific
 * fields are filled first, mesh names for Mesh and stretch scales for Stretch, followed by the
 * settings common to every visible mode. Meshes and materials the renderer uses are both named in
 * the record and passed to assetObject.AddToData.
 */
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using FenveNix.NFTCommon.Simplifiers;
using UnityEngine;

namespace FenveNix.NFTFactory.Exporters
{
    public class ParticleSystemRendererExporter : ComponentExporter<ParticleSystemRenderer, ParticleSystemRendererData>
    {
        public override string TypeName() => "ParticleSystemRenderer";
        public override string EngineType() => "Unity";

        public override ParticleSystemRendererData ExportData(ParticleSystemRenderer component, AssetObject assetObject)
        {
            // RenderMode is the only field set for a None renderer; every other field keeps its
            // default.
            var data = new ParticleSystemRendererData
            {
                RenderMode = (int)component.renderMode,
            };

            if (component.renderMode != ParticleSystemRenderMode.None)
            {
                if (component.renderMode == ParticleSystemRenderMode.Mesh)
                {
                    // GetMeshes fills the array and returns how many meshes it wrote, and the loop
                    // stops at that count. MeshNames entries past the count stay null. For
                    // example, meshCount 3 with three meshes yields three names in slot order, and
                    // each mesh is also passed to assetObject.
                    if (component.meshCount > 0)
                    {
                        var meshCount = component.meshCount;
                        data.MeshNames = new string[meshCount];
                        var meshes = new Mesh[meshCount];
                        var numMeshes = component.GetMeshes(meshes);
                        for (var i = 0; i < numMeshes; i++)
                        {
                            var mesh = meshes[i];
                            assetObject.AddToData(mesh);
                            data.MeshNames[i] = mesh.name;
                        }
                    }
                }

                // These stretch scales are read only in Stretch mode and stay at their defaults
                // otherwise.
                if (component.renderMode == ParticleSystemRenderMode.Stretch)
                {
                    data.CameraVelocityScale = component.cameraVelocityScale;
                    data.VelocityScale = component.velocityScale;
                    data.LengthScale = component.lengthScale;
                    data.FreeformStretching = component.freeformStretching;
                    data.RotateWithStretchDirection = component.rotateWithStretchDirection;
                }

                data.NormalDirection = (int)component.normalDirection;

                // Material names are stored for lookup, while the material objects go to
                // assetObject. A missing material leaves its name unset.
                if (component.sharedMaterial != null)
                {
                    var material = component.sharedMaterial;
                    data.MaterialName = material.name;
                    assetObject.AddToData(material);
                }

                if (component.trailMaterial != null)
                {
                    var material = component.trailMaterial;
                    data.TrailMaterialName = material.name;
                    assetObject.AddToData(material);
                }

                data.SortMode = (int)component.sortMode;
                data.SortingFudge = component.sortingFudge;
                data.MinParticleSize = component.minParticleSize;
                data.MaxParticleSize = component.maxParticleSize;
                data.Alignment = (int)component.alignment;
                data.Flip = component.flip;
                data.AllowRoll = component.allowRoll;
                data.Pivot = component.pivot;
                data.MaskInteraction = (int)component.maskInteraction;

                // The array is sized from activeVertexStreamsCount and filled, in the same order,
                // from the list that GetActiveVertexStreams produced, with each stream stored as
                // its integer enum value.
                if (component.activeVertexStreamsCount > 0)
                {
                    var vertStreamsCount = component.activeVertexStreamsCount;
                    var listOfVertStreamsIn = new System.Collections.Generic.List<ParticleSystemVertexStream>();
                    data.CustomVertexStreams = new int[vertStreamsCount];
                    component.GetActiveVertexStreams(listOfVertStreamsIn);
                    for (int i = 0; i < data.CustomVertexStreams.Length; ++i)
                    {
                        data.CustomVertexStreams[i] = (int)listOfVertStreamsIn[i];
                    }
                }

                data.ShadowCastingMode = (int)component.shadowCastingMode;
                data.ReceiveShadows = component.receiveShadows;
                data.ShadowBias = component.shadowBias;
                data.MotionVectorGenerationMode = (int)component.motionVectorGenerationMode;
                data.LightProbeUsage = (int)component.lightProbeUsage;
                data.ReflectionProbeUsage = (int)component.reflectionProbeUsage;
            }

            return data;
        }
    }
}

/*
 * Builds a MeshRenderer's material list by fetching each named material from the AssetObject, in
 * order and one await at a time. It then normalizes the names and render queue of the materials
 * the renderer actually holds afterwards.
 */
using System;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Data;
using Cysharp.Threading.Tasks;
using System.Threading;
using UnityEngine;


namespace FenveNix.NFTLoader.Importers
{
    public class MeshRendererImporter : ComponentImporter<MeshRenderer, MeshRendererData>
    {
        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.TypeName"/>
        public override string TypeName() => "MeshRenderer";
        
        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.EngineType"/>
        public override string EngineType() => "Unity";

        /// <inheritdoc cref="ComponentImporter{TUnityComponent, TNftData}.ImportData"/>
        public override async UniTask ImportData(MeshRendererData data, MeshRenderer component,
            AssetObject assetObject, CancellationToken cancellationToken = default)
        {
            // The array matches the name list one-to-one, so an empty name array yields an empty
            // material array and clears the renderer's materials.
            Material[] materials = new Material[data.MaterialNames.Length];
            for (int i = 0; i < materials.Length; i++)
            {
                materials[i] = await assetObject.RetrieveDataAsync<Material>(data.MaterialNames[i], cancellationToken);
            }

            // Setting materials rather than sharedMaterials gives per-renderer instances, which is
            // why the loop below reads component.materials back and may find "(Instance)" in the
            // names.
            component.materials = materials;
            
            // pool sometimes messed up material names. Best to set them here again manually.
            if(component != null)
                foreach (Material material in component.materials)
                {
                    if (material == null) continue;
                    // Example: "Metal (Instance)" becomes "Metal " after the replace and "Metal"
                    // after the trim.
                    material.name = material.name.Replace("(Instance)", string.Empty).Trim();
                    if (String.IsNullOrEmpty(material.name)) 
                    {
                        // This is reached only when stripping leaves an empty name. The fallback
                        // is the GameObject name plus a random non-negative int, so a clash is
                        // unlikely but possible.
                        var random = new System.Random();
                        material.name = component.gameObject.name + "-Material_" + random.Next().ToString();
                    }

                    // A value of -1 makes Unity use the render queue defined by the material's
                    // shader.
                    material.renderQueue = -1;
                }
        }
    }
}

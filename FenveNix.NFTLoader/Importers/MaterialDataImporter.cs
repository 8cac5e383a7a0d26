using System;
using System.Collections.Generic;
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Interfaces;
using FenveNix.NFTLoader.Runtime.MaterialChangers;
using Cysharp.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace FenveNix.NFTLoader.Importers
{
    /// <summary>
    /// Builds a Material from the stored shader name and properties (RGBA hex colours, floats,
    /// texture names, render queue and keywords), converting them for the active render pipeline.
    /// </summary>
    public class MaterialDataImporter : DataImporter<Material>
    {
        private readonly IAssetDatabaseHandler _assetDatabaseContext;
        private MaterialChanger _materialChanger;

        /// <summary>
        /// Unknown, LWRP and Custom have no shader or converter below, so they end up with null.
        /// </summary>
        private enum ERenderPipeline
        {
            Unknown = -1,
            BuiltIn = 0,
            HDRP = 1,
            LWRP = 2,
            Custom = 3
        }

        public MaterialDataImporter(IAssetDatabaseHandler assetDatabaseContext)
        {
            _assetDatabaseContext = assetDatabaseContext;
        }

        public override string TypeName()
        {
            return "Material";
        }

        public override string EngineType()
        {
            return "Unity";
        }

        public override async UniTask<Material> ImportDataAsync(AssetObject assetObject, string externalAssetName, CancellationToken cancellationToken = default)
        {
            var data = await _assetDatabaseContext.RetrieveAsync(assetObject.Asset.Id, externalAssetName, cancellationToken);

            if (data == null || data.Length == 0)
                return null;

            var text = System.Text.Encoding.UTF8.GetString(data);
            var matDataDic = AssetSerializer.DeserializeObject<Dictionary<string, object>>(text);

            // The exporter writes the shader name and its properties; besides the shader's own
            // values, the properties carry the render queue and the enabled keywords.
            var shaderName = (string)matDataDic["ShaderName"];
            IDictionary<string, object> properties = ((JObject)matDataDic["MaterialProperties"]).ToObject<Dictionary<string, object>>();
            var enabledKeywords = ((JArray)properties["EnabledKeywords"]).ToObject<List<string>>();
            var renderQueue = Convert.ToInt32(properties["RenderQueue"]);

            // A converter is only looked up when a pipeline asset is set in graphics settings.
            if ((bool)GraphicsSettings.renderPipelineAsset)
            {
                // The converter is kept in a field, so the last import decides its value.
                _materialChanger = GetConverter();
                if (_materialChanger != null)
                {
                    shaderName = _materialChanger.GetConvertedShaderName(shaderName);
                    properties = _materialChanger.ConvertMaterialProperties(shaderName, properties, enabledKeywords, out renderQueue);
                }
            }

            // A shader missing from this build falls back to the pipeline's default one.
            var material = new Material(Shader.Find(shaderName) ?? Shader.Find(GetDefaultShaderName()));
            // Properties the shader doesn't declare (the queue and keywords among them) are
            // skipped; the shader's property type tells how a value is stored.
            foreach (var property in properties)
            {
                var index = material.shader.FindPropertyIndex(property.Key);
                if (index < 0)
                    continue;

                switch (material.shader.GetPropertyType(index))
                {
                    case ShaderPropertyType.Color:
                        // Colours are RGBA hex without the '#'.
                        ColorUtility.TryParseHtmlString("#" + property.Value, out var color);
                        material.SetColor(property.Key, color);
                        break;
                    case ShaderPropertyType.Float:
                    case ShaderPropertyType.Range:
                        // Json.NET reads numbers as double or long, so they are converted, not
                        // unboxed.
                        material.SetFloat(property.Key, Convert.ToSingle(property.Value));
                        break;
                    case ShaderPropertyType.Texture:
                        // Texture fetches here do not pass the cancellation token, so they run to
                        // completion even after cancellation.
                        material.SetTexture(property.Key, await assetObject.RetrieveDataAsync<Texture2D>((string)property.Value));
                        break;
                }
            }

            material.shaderKeywords = enabledKeywords.ToArray();
            material.renderQueue = renderQueue;

            return material;
        }

        /// <summary>
        /// Reads only the quality-level pipeline; any asset type other than the HDRP one is treated
        /// as Custom.
        /// </summary>
        private static ERenderPipeline GetPipelineUsed()
        {
            if (!QualitySettings.renderPipeline)
                return ERenderPipeline.BuiltIn;

            return !QualitySettings.renderPipeline.GetType().Name.Equals("HDRenderPipelineAsset") ? ERenderPipeline.Custom : ERenderPipeline.HDRP;
        }

        /// <summary>
        /// Built-in gets an HD-to-Standard converter and HDRP a Standard-to-HD one; other pipelines
        /// get no conversion.
        /// </summary>
        private static MaterialChanger GetConverter()
        {
            return GetPipelineUsed() switch
            {
                ERenderPipeline.Unknown => null,
                ERenderPipeline.BuiltIn => new HDToStandardConverter(),
                ERenderPipeline.HDRP => new StandardToHDConverter(),
                ERenderPipeline.LWRP => null,
                ERenderPipeline.Custom => null,
                _ => null
            };
        }

        private static string GetDefaultShaderName()
        {
            return GetPipelineUsed() switch
            {
                ERenderPipeline.Unknown => null,
                ERenderPipeline.BuiltIn => "Standard",
                ERenderPipeline.HDRP => "HDRP/Lit",
                ERenderPipeline.LWRP => null,
                ERenderPipeline.Custom => null,
                _ => null
            };
        }
    }
}

using System;
using System.Collections.Generic;
using System.Threading;
using FenveNix.NFTCommon;
using FenveNix.NFTCommon.Interfaces;
using FenveNix.NFTLoader.Runtime.MaterialChangers;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Rendering;

namespace FenveNix.NFTLoader.Importers
{
    /// <summary>
    /// Builds a Material from a stored dictionary of texture names and 0-255 colour channels,
    /// picking a shader for the active render pipeline.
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

            // The record is decoded as ASCII, so any non-ASCII characters in names become '?'.
            var text = System.Text.Encoding.ASCII.GetString(data);
            var matDataDic = AssetSerializer.DeserializeObject<Dictionary<string, object>>(text);

            var matName = (string)matDataDic["matName"];
            var texColor = (string)matDataDic["texColor"];
            var texParameter = (string)matDataDic["texParameter"];
            var normalMap = (string)matDataDic["normalMap"];
            var emissionMap = (string)matDataDic["emissionMap"];
            var metallicMap = (string)matDataDic["metallicMap"];

            // Stored channels are 0-255 and Unity colours are 0-1, so 255 becomes 1.0 and 128
            // about 0.502.
            var colorR = (float)matDataDic["colorR"] / 255;
            var colorG = (float)matDataDic["colorG"] / 255;
            var colorB = (float)matDataDic["colorB"] / 255;
            var colorA = (float)matDataDic["colorA"] / 255;

            var emissiveColorR = (float)matDataDic["emissionR"] / 255;
            var emissiveColorG = (float)matDataDic["emissionG"] / 255;
            var emissiveColorB = (float)matDataDic["emissionB"] / 255;
            var emissiveColorA = (float)matDataDic["emissionA"] / 255;

            // The shader name depends on the pipeline: "Standard" for built-in, "HDRP/Lit" for
            // HDRP, null otherwise.
            var material = new Material(Shader.Find(GetDefaultShaderName()));

            // A converter is only looked up when a pipeline asset is set in graphics settings.
            if ((bool)GraphicsSettings.renderPipelineAsset)
            {
                // The converter is kept in a field, so the last import decides its value.
                _materialChanger = GetConverter();
                if (_materialChanger != null)
                    material.shader = Shader.Find(_materialChanger.GetConvertedShaderName(material.shader.name));
            }

            material.name = matName;
            // Each map is optional; an empty name leaves that slot unset rather than fetching
            // anything.
            if (!string.IsNullOrEmpty(texColor))
            {
                // Texture fetches here do not pass the cancellation token, so they run to
                // completion even after cancellation.
                var texture = await assetObject.RetrieveDataAsync<Texture2D>(texColor);
                material.SetTexture(Runtime.Utils.MainTextureName, texture);
            }

            if (!string.IsNullOrEmpty(texParameter))
            {
                var texture = await assetObject.RetrieveDataAsync<Texture2D>(texParameter);
                material.SetTexture(Runtime.Utils.SurfaceMetallicMapName, texture);
            }
            if (!string.IsNullOrEmpty(normalMap))
            {
                var texture = await assetObject.RetrieveDataAsync<Texture2D>(normalMap);
                material.SetTexture(Runtime.Utils.NormalMapName, texture);
            }
            if (!string.IsNullOrEmpty(emissionMap))
            {
                var texture = await assetObject.RetrieveDataAsync<Texture2D>(emissionMap);
                material.SetTexture(Runtime.Utils.EmissionMapName, texture);
            }
            if (!string.IsNullOrEmpty(metallicMap))
            {
                var texture = await assetObject.RetrieveDataAsync<Texture2D>(metallicMap);
                material.SetTexture(Runtime.Utils.MetallicMapName, texture);
            }


            // Colours are set after the shader change so the converter cannot overwrite them.
            material.SetColor(Runtime.Utils.BaseColorName, new Color(colorR, colorG, colorB, colorA));
            material.SetColor(Runtime.Utils.EmissiveColorName, new Color(emissiveColorR, emissiveColorG, emissiveColorB, emissiveColorA));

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

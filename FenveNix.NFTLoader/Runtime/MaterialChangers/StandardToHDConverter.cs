/*
 * Converts built-in Standard, particle and GLTFUtility material data to HDRP form. Shader names go
 * through the table with a fallback. Properties first go through the base rename pass; then HDRP
 * surface, parallax, emission and render-queue settings are added, based on the original Standard
 * values. Keywords are appended to the caller's enabledKeywords list, which is changed in place.
 * GLTFUtility shader names skip all of this and keep their properties exactly as given.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FenveNix.NFTLoader.Runtime.MaterialChangers
{
    public class StandardToHDConverter : MaterialChanger
    {
        private readonly Dictionary<string, string> _convertList;

        public StandardToHDConverter()
        {
            // Only plain Standard keeps a lit HDRP target, and only the opaque metallic
            // GLTFUtility shader keeps a GLTFUtility target; the transparent and specular
            // GLTFUtility shaders and both particle shaders map to HDRP/Unlit.
            _convertList = new Dictionary<string, string>
            {
                {"Standard", "HDRP/Lit"},
                {"Particles/Standard Unlit", "HDRP/Unlit"},
                {"Particles/Standard Surface", "HDRP/Unlit"},
                {"GLTFUtility/Standard (Metallic)", "GLTFUtility/URP/Standard (Metallic)"},
                {"GLTFUtility/Standard Transparent (Metallic)", "HDRP/Unlit"},
                {"GLTFUtility/Standard (Specular)", "HDRP/Unlit"},
                {"GLTFUtility/Standard Transparent (Specular)", "HDRP/Unlit"}
            };

            AddPropertyRename("_MainTex","_BaseColorMap");
            AddPropertyRename("_Color","_BaseColor");
            AddPropertyRename("_Glossiness","_Smoothness");
            AddPropertyRename("_BumpMap","_NormalMap");
            AddPropertyRename("_BumpScale","_NormalScale");
            AddPropertyRename("_ParallaxMap","_HeightMap");
            AddPropertyRename("_EmissionMap","_EmissiveColorMap");
            AddPropertyRename("_DetailAlbedoMap","_DetailMap");
            AddPropertyRename("_UVSec","_UVDetail");
            AddPropertyRename("_DetailNormalMapScale","_DetailNormalScale");
            AddPropertyRename("_Cutoff","_AlphaCutoff");
        }

        public override IDictionary<string, object> ConvertMaterialProperties(string shaderName, IDictionary<string, object> properties, IList<string> enabledKeywords, out int renderQueue)
        {
            // Returns the very same properties object rather than a copy, sets the opaque queue
            // and adds no keywords.
            if (shaderName.StartsWith("GLTFUtility"))
            {
                renderQueue = HDRenderQueue.ChangeType(HDRenderQueue.RenderQueueType.Opaque);
                return properties;
            }

            // The renames are stored on the instance, so "_MainTex" and "_Color" are set for the
            // target shader on every conversion.
            if (shaderName.Equals("HDRP/Unlit"))
            {
                // Unlit targets use the unlit color property names instead of the lit ones
                // registered in the constructor.
                AddPropertyRename("_MainTex", "_UnlitColorMap");
                AddPropertyRename("_Color", "_UnlitColor");
            }
            else
            {
                AddPropertyRename("_MainTex", "_BaseColorMap");
                AddPropertyRename("_Color", "_BaseColor");
            }
            
            // After this call the renamed keys are gone from convertedDict, so the later steps
            // read source values such as _ParallaxMap and _Mode from properties.
            var convertedDict = base.ConvertMaterialProperties(shaderName, properties, enabledKeywords, out renderQueue);

            if (properties.ContainsKey("_ParallaxMap"))
            {
                // _DisplacementMode is set whenever a parallax map exists, even if there is no
                // _Parallax amplitude.
                convertedDict["_DisplacementMode"] = 2.0f;
                if (properties.TryGetValue("_Parallax",out var parallaxValue))
                {
                    // Example: _Parallax 0.04 gives _HeightPoMAmplitude 0.08. Convert.ToSingle
                    // throws on a value it cannot convert.
                    convertedDict["_HeightPoMAmplitude"] = Convert.ToSingle(parallaxValue) * 2;
                }
            }
            
            // Without a _Mode entry, the switch runs on 0.
            var rendermode = 0;

            if (properties.TryGetValue("_Mode", out var value))
            {
                rendermode = Convert.ToInt32(value);
            }
            
            // A value that matches no case adds no surface properties and keeps the opaque queue
            // set by the base call.
            switch (rendermode)
            {
                case (int) StandardRenderingMode.Opaque:
                    convertedDict["_SurfaceType"] = 0; //Opaque
                    convertedDict["_BlendMode"] = 0; //Alpha
                    convertedDict["_AlphaCutoffEnable"] = 0; //Alpha Cutoff
                    convertedDict["_EnableBlendModePreserveSpecularLighting"] = 1;
                    renderQueue = HDRenderQueue.ChangeType(HDRenderQueue.RenderQueueType.Opaque);
                    break;
                case (int) StandardRenderingMode.Cutout:
                    convertedDict["_SurfaceType"] = 0; //Opaque
                    convertedDict["_BlendMode"] = 0; //Alpha
                    convertedDict["_AlphaCutoffEnable"] = 1; //Alpha Cutoff
                    convertedDict["_EnableBlendModePreserveSpecularLighting"] = 1;
                    renderQueue = HDRenderQueue.ChangeType(HDRenderQueue.RenderQueueType.Opaque,0,true);
                    break;
                case (int) StandardRenderingMode.Fade:
                    convertedDict["_SurfaceType"] = 1; //Transparent
                    convertedDict["_BlendMode"] = 0; //Alpha
                    convertedDict["_AlphaCutoffEnable"] = 0; //Alpha Cutoff
                    convertedDict["_EnableBlendModePreserveSpecularLighting"] = 0;
                    convertedDict["_TransparentDepthPrepassEnable"] = 1;
                    // Fade turns off preserved specular lighting and turns on the transparent
                    // depth prepass, unlike the other transparent modes.
                    enabledKeywords.Add("_SURFACE_TYPE_TRANSPARENT");
                    renderQueue = HDRenderQueue.ChangeType(HDRenderQueue.RenderQueueType.Transparent);
                    break;
                case (int)StandardRenderingMode.Transparent:
                    convertedDict["_SurfaceType"] = 1; //Transparent
                    convertedDict["_BlendMode"] = 0; //Alpha
                    convertedDict["_AlphaCutoffEnable"] = 0; //Alpha Cutoff
                    convertedDict["_EnableBlendModePreserveSpecularLighting"] = 1;
                    enabledKeywords.Add("_SURFACE_TYPE_TRANSPARENT");
                    renderQueue = HDRenderQueue.ChangeType(HDRenderQueue.RenderQueueType.Transparent);
                    break;
                case (int) StandardRenderingMode.TransparentCutout:
                    convertedDict["_SurfaceType"] = 1; //Transparent
                    convertedDict["_BlendMode"] = 0; //Alpha
                    convertedDict["_AlphaCutoffEnable"] = 1; //Alpha Cutoff
                    convertedDict["_EnableBlendModePreserveSpecularLighting"] = 1;
                    enabledKeywords.Add("_SURFACE_TYPE_TRANSPARENT");
                    renderQueue = HDRenderQueue.ChangeType(HDRenderQueue.RenderQueueType.Transparent,0,false,false);
                    break;
                // BehindWater gets exactly the same settings and queue as TransparentCutout.
                case (int) StandardRenderingMode.BehindWater:
                    convertedDict["_SurfaceType"] = 1; //Transparent
                    convertedDict["_BlendMode"] = 0; //Alpha
                    convertedDict["_AlphaCutoffEnable"] = 1; //Alpha Cutoff
                    convertedDict["_EnableBlendModePreserveSpecularLighting"] = 1;
                    enabledKeywords.Add("_SURFACE_TYPE_TRANSPARENT");
                    renderQueue = HDRenderQueue.ChangeType(HDRenderQueue.RenderQueueType.Transparent,0,false,false);
                    break;
            }

            if (properties.TryGetValue("_EmissionColor", out value))
            {
                // The stored emission color must be a string of hex digits without the leading
                // '#'. A value that fails to parse leaves _EmissiveColor unset.
                if (UnityEngine.ColorUtility.TryParseHtmlString("#" + (string)value, out Color newColor))
                {
                    // Emission is kept only when the source material had the _EMISSION keyword
                    // enabled; otherwise the color is written as black.
                    if (!enabledKeywords.Contains("_EMISSION"))
                    {
                        newColor = Color.black;
                    }

                    // "_EmissionEnabled" may hold any numeric type, so it is converted before
                    // the comparison.
                    if (convertedDict.TryGetValue("_EmissionEnabled",out value) && Convert.ToSingle(value) == 0f)
                    {
                        newColor = Color.black;
                    }
                    
                    // Written back in the same form without '#', as eight hex digits that include
                    // alpha; for example, black becomes "000000FF".
                    convertedDict["_EmissiveColor"] = UnityEngine.ColorUtility.ToHtmlStringRGBA(newColor).Replace("#", "");
                }
            }
            
            // Added on every non-GLTFUtility call. Add does not check whether the keyword is
            // already in the list.
            enabledKeywords.Add("_DISABLE_SSR_TRANSPARENT");
            
            // Checked on convertedDict because the base pass renamed _EmissionMap to this key.
            if (convertedDict.ContainsKey("_EmissiveColorMap"))
            {
                enabledKeywords.Add("_EMISSIVE_COLOR_MAP");
            }

            // An alpha-blend keyword forces alpha testing on and overrides the _AlphaCutoffEnable
            // value set by the switch, so Fade's 0 becomes 1. _ALPHATEST_ON is added only if it is
            // not already present.
            if (enabledKeywords.Contains("_ALPHABLEND_ON"))
            {
                if (!enabledKeywords.Contains("_ALPHATEST_ON"))
                {
                    enabledKeywords.Add("_ALPHATEST_ON");
                }

                convertedDict["_AlphaCutoffEnable"] = 1;
            }
            
            enabledKeywords.Add("_NORMALMAP_TANGENT_SPACE");

            return convertedDict;
        }

        public override string GetDefaultFallbackShader(string oldShaderName)
        {
            // Fallback for names outside the table: any GLTFUtility name goes to the URP metallic
            // variant, and everything else goes to HDRP/Lit.
            return oldShaderName.StartsWith("GLTFUtility") ? "GLTFUtility/URP/Standard (Metallic)" : "HDRP/Lit";
        }

        public override Dictionary<string, string> GetConvertList()
        {
            return _convertList;
        }
    }
}

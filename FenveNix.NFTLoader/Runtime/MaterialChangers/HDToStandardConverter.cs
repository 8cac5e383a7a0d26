/*
 * Maps HDRP and URP-variant shader names back to built-in Standard and GLTFUtility shaders, and
 * registers property renames that reverse StandardToHDConverter's. The base MaterialChanger uses
 * the table for shader lookups and the renames when it copies properties.
 */
using System.Collections.Generic;

namespace FenveNix.NFTLoader.Runtime.MaterialChangers
{
    public class HDToStandardConverter : MaterialChanger
    {
        private readonly Dictionary<string, string> _convertList;
        public HDToStandardConverter()
        {
            // Lookup table returned by GetConvertList. The base class consults it in both
            // CanConvert and GetConvertedShaderName.
            _convertList = new Dictionary<string, string>
            {
                {"HDRP/Lit", "Standard"},
                {"HDRP/Unlit", "Particles/Standard Unlit"},
                {"GLTFUtility/URP/Standard (Metallic)", "GLTFUtility/Standard (Metallic)"},
                {"GLTFUtility/URP/Standard Transparent (Metallic)", "GLTFUtility/Standard Transparent (Metallic)"},
                {"GLTFUtility/URP/Standard (Specular)", "GLTFUtility/Standard (Specular)"},
                {"GLTFUtility/URP/Standard Transparent (Specular)", "GLTFUtility/Standard Transparent (Specular)"}
            };

            // Each pair undoes one rename made by StandardToHDConverter, so _BaseColorMap becomes
            // _MainTex again.
            AddPropertyRename("_BaseColorMap","_MainTex");
            AddPropertyRename("_BaseColor","_Color");
            AddPropertyRename("_Smoothness","_Glossiness");
            AddPropertyRename("_NormalMap","_BumpMap");
            AddPropertyRename("_NormalScale","_BumpScale");
            AddPropertyRename("_HeightMap","_ParallaxMap");
            AddPropertyRename("_EmissiveColorMap","_EmissionMap");
            AddPropertyRename("_DetailMap","_DetailAlbedoMap");
            AddPropertyRename("_UVDetail","_UVSec");
            AddPropertyRename("_DetailNormalScale","_DetailNormalMapScale");
            AddPropertyRename("_AlphaCutoff","_Cutoff");
        }

        public override string GetDefaultFallbackShader(string oldShaderName)
        {
            // Used only for names that are not in the table. For example, "GLTFUtility/Other"
            // gives "GLTFUtility/Standard (Metallic)" and "HDRP/LayeredLit" gives "Standard".
            return oldShaderName.StartsWith("GLTFUtility") ? "GLTFUtility/Standard (Metallic)" : "Standard";
        }

        public override Dictionary<string, string> GetConvertList()
        {
            return _convertList;
        }
    }
}

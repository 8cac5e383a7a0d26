namespace FenveNix.NFTLoader.Runtime
{
    /// <summary>
    /// Material property names of the built-in Standard shader the importer fills.
    /// </summary>
    public static class Utils
    {
        public const string MainTextureName = "_MainTex";
        public const string BaseColorName = "_Color";
        public const string NormalMapName = "_BumpMap";
        public const string EmissionMapName = "_EmissionMap";
        public const string EmissiveColorName = "_EmissionColor";
        public const string MetallicMapName = "_MetallicGlossMap";
        public const string SurfaceMetallicMapName = "_SpecGlossMap";
    }
}

namespace FenveNix.NFTLoader.Runtime
{
    /// <summary>
    /// Render queue numbers for the converted materials, on Unity's queue scale (2000 geometry,
    /// 2450 alpha test, 3000 transparent).
    /// </summary>
    public static class HDRenderQueue
    {
        public enum RenderQueueType
        {
            Opaque,
            Transparent
        }

        /// <summary>
        /// The queue for the type, moved by offset; alpha-tested opaque materials go after the plain
        /// opaque ones. Decals are not drawn here, so receiveDecal changes nothing.
        /// </summary>
        public static int ChangeType(RenderQueueType type, int offset = 0, bool alphaTest = false, bool receiveDecal = false)
        {
            if (type == RenderQueueType.Transparent)
            {
                return 3000 + offset;
            }

            return (alphaTest ? 2450 : 2000) + offset;
        }
    }

    /// <summary>
    /// The Standard shader's "_Mode" values.
    /// </summary>
    public enum StandardRenderingMode
    {
        Opaque,
        Cutout,
        Fade,
        Transparent,
        TransparentCutout,
        BehindWater
    }
}

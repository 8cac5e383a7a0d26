namespace FenveNix.NFTCommon.Utils
{
    public static class LayerExtensions
    {
        /// <summary>
        /// The index of the lowest layer set in a layer mask value, e.g. 256 (1 &lt;&lt; 8) gives 8; 0
        /// for an empty mask.
        /// </summary>
        public static int ToLayer(this int layerMask)
        {
            var layer = 0;
            while (layerMask > 1 && (layerMask & 1) == 0)
            {
                layerMask >>= 1;
                layer++;
            }

            return layer;
        }
    }
}

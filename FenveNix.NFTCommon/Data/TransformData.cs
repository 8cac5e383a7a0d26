/*
 * Component data that keeps a transform's position, rotation and scale, each as a SimpleVector3.
 */
using FenveNix.NFTCommon.Simplifiers;

namespace FenveNix.NFTCommon.Data
{
    public class TransformData : ComponentData
    {
        #region PROPERTIES

        public SimpleVector3 Position { get; set; }
        public SimpleVector3 Rotation { get; set; }
        public SimpleVector3 Scale { get; set; }
        #endregion
    }
}

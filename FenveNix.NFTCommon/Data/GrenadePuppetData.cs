/*
 * Component record for a grenade puppet, holding its grab point as an integer transform id.
 */
namespace FenveNix.NFTCommon.Data
{
    public class GrenadePuppetData : ComponentData
    {
        public int grabPointTransformId { get; set; }
    }
}

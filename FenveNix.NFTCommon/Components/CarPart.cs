/*
 * A car part that adds no members of its own to IGAPart.
 */
namespace FenveNix.NFTCommon.Components
{
    public class CarPart : IGAPart
    {
    
    }
}

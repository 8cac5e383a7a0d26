/*
 * Base for serialized component records; every derived data class inherits its integer InstanceId.
 */
using FenveNix.NFTCommon.Enums;
using Newtonsoft.Json;

namespace FenveNix.NFTCommon.Data
{
    public class ComponentData
    {
        public int InstanceId { get; set; }
    }
}

/*
 * Plain property bag with a name, an asset type, two CID strings and a dictionary for any further
 * custom values.
 */
using System.Collections.Generic;

namespace LANMERIA.Data
{
    public class ImmutableData
    {
        public string Name { get; set; }
        public string AssetType { get; set; }
        public string FileCID { get; set; }
        public string ImageCID { get; set; }
        public Dictionary<string, object> CustomData { get; set; }

    }
}

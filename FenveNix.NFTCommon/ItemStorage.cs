/*
 * Names a value and tags it with an asset type name.
 */
namespace FenveNix.NFTCommon
{
    public class ItemStorage<T>
    {
        public string Name { get; set; }
        public T Value { get; set; }
        public string AssetType { get; set; }
    }
}

/*
 * Flat record describing one NFT, combining identifiers, owner, mint transaction and display
 * fields. TemplateId is nullable, so a missing template stays distinguishable from template 0,
 * while MaxSupply is a plain int that defaults to 0.
 */
using System.Collections.Generic;

namespace FenveNix.NFTCommon.DTOs
{
    public class NftDetail
    {
        public string Id { get; set; }
        public string Cid { get; set; }
        public int? TemplateId { get; set; }
        public string MintTransactionId { get; set; }
        public string Owner { get; set; }        
        public string Name { get; set; }
        public string AssetType { get; set; }
        public int MaxSupply { get; set; }
        public string ImageId { get; set; }
        public string ImageCid { get; set; }        
        public Dictionary<string, object> CustomData { get; set; }
    }
}

using Newtonsoft.Json;

namespace LANMERIA
{
    #region EOS data

    /// <summary>
    /// Simple EOS Data Struct
    /// </summary>
    internal class EOSData
    {
        /// <summary>
        /// EOS Account the quantity will be transfered from
        /// </summary>
        [JsonProperty("from")]
        public string From { get; set; }

        /// <summary>
        /// Charachter or Numeric string eg what contract the transfered the asset
        /// </summary>
        [JsonProperty("memo")]
        public string Memo { get; set; }

        /// <summary>
        /// Amount transfered from account to account
        /// </summary>
        [JsonProperty("quantity")]
        public string Quantity { get; set; }

        /// <summary>
        /// EOS Account the quantity will be transfered to
        /// </summary>
        [JsonProperty("to")]
        public string To { get; set; }


    }

    #endregion

    #region EOS Push

    /// <summary>
    /// Struct used to push signed transaction to eos
    /// </summary>
    internal class TransactionPush
    {
        /// <summary>
        /// Body of the EOS chain API push_transaction call. The keys must keep these exact
        /// snake_case names, since the node matches them literally. Each signature has to be made
        /// over the bytes in PackedTrx.
        /// </summary>
        [JsonProperty("signatures")]
        public string[] Signatures { get; set; }

        /// <summary>
        /// False tells the node that PackedTrx is sent uncompressed.
        /// </summary>
        [JsonProperty("compression")]
        public bool Compression { get; set; }

        [JsonProperty("packed_context_free_data")]
        public string PackedContextFreeData { get; set; }

        /// <summary>
        /// Hex of the serialized transaction. Once signed, these bytes must not change, or the
        /// signatures no longer match.
        /// </summary>
        [JsonProperty("packed_trx")]
        public string PackedTrx { get; set; }
    }

    /// <summary>
    /// Struct used to return eos transaction signature
    /// </summary>
    internal class TALDERENWalletSignatureReturn
    { 
        /// <summary>
        ///  array of player multisig signatures to be publish by TALDEREN server.
        /// </summary>
        [JsonProperty("signatures")]
        public string[] Signatures {get; set; }

        /// <summary>
        /// Packed Transaction hex string to be publish
        /// </summary>
        [JsonProperty("packed_trx")]
        public string PackedTrx { get; set; }

        /// <summary>
        /// Payload required if a user needs to sign a transaction using Anchor or Lynx
        /// </summary>
        [JsonProperty("esr")]
        public QUDOESRData EsrData { get; set; }
    }
    
    /// <summary>
    /// Result for the signature request
    /// </summary>
    internal class TransactionSignatureResult
    {
        /// <summary>
        ///  The Actual Signature metadata
        /// </summary>
        public TALDERENWalletSignatureReturn Signature { get; set; }
        
        /// <summary>
        ///  Indicates why the Signing Failed (if it failed)
        /// </summary>
        public string FailureReason { get; set; }

        /// <summary>
        /// Indicates if the Signing Request was successful
        /// </summary>
        public bool IsSuccess => Signature != null;

        /// <summary>
        /// Every member access uses ?., so a failed result with a null Signature still prints
        /// without throwing. IsSuccess depends only on Signature being non-null. FailureReason is
        /// printed whether or not it was set, and a successful result usually leaves it null.
        /// </summary>
        public override string ToString()
        {
            // EsrData is only present when the transaction must be signed by an external wallet;
            // otherwise its part prints empty.
            return
                $"Signatures: {Signature?.Signatures} || PackecdTRX : {Signature?.PackedTrx} || ESR Data: {Signature?.EsrData?.Esr} || Failure Reason: {FailureReason} || is Success: {IsSuccess}";
        }
    }

    /// <summary>
    /// Payload returned if transaction signing is required by Anchor or Lynx
    /// </summary>
    internal class QUDOESRData
    {
        /// <summary>
        /// ESR Encoded string of the transaction
        /// </summary>
        [JsonProperty("esr")]
        public string Esr;

        /// <summary>
        /// Tx expiration time
        /// </summary>
        [JsonProperty("expiration")]
        public string Expiration;

        /// <summary>
        /// Refrence block number
        /// </summary>
        [JsonProperty("ref_block_num")]
        public string RefBlockNum;

        /// <summary>
        /// Block prefix
        /// </summary>
        [JsonProperty("ref_block_prefix")]
        public string RefBlockPrefix;
    }
    
    #endregion

}

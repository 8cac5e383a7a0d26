/*
 * Carries two settable flags: whether a transaction is authorized and whether the main wallet is
 * used.
 */
using Newtonsoft.Json;

namespace LANMERIA {
    /// <summary>
    ///  Contains data for TransactionAuthorizationDetails
    /// </summary>
    internal class TransactionAuthorizationDetails {

        public bool Authorized { get;  set; }
        public bool UseMainWallet { get;  set; }

        /// <summary>
        /// Prints both flags, e.g. "AUTHORIZED: True USE_MAIN_WALLET: False".
        /// </summary>
        public override string ToString() {
            return $"AUTHORIZED: {Authorized} USE_MAIN_WALLET: {UseMainWallet}";
        }
    }
}

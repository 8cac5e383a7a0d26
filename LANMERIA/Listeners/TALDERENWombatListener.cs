using System;
using LANMERIA.Serializers;
using LANMERIA.Wallets;
using UnityEngine;

namespace LANMERIA.UnityObjects.TALDERENListeners
{
    /// <summary>
    /// Receives the Android wallet's answer to a signing request (sent to the listener object as a
    /// JSON message) and raises it as OnTransactionSigned(successful, signatures, serialized
    /// transaction).
    /// </summary>
    internal class TALDERENWombatListener : MonoBehaviour
    {
        internal static event Action<bool, string[], string> OnTransactionSigned;

        /// <summary>
        /// Called by the Android side with the sign result.
        /// </summary>
        private void OnWombatTransactionSigned(string json)
        {
            var signReturn = TALDERENJson.Deserialize<TALDERENAnchor.AnchorSignReturn>(json);
            bool successful = signReturn != null && signReturn.Successful;
            OnTransactionSigned?.Invoke(successful, signReturn?.Data?.Signatures, signReturn?.Data?.SerializedTransaction);
        }
    }
}

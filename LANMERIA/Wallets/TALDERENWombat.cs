/*
 * Routes a transaction signature request to the Wombat wallet through an Android-side class
 * reached by reflection, and returns the result through a callback. RequestTransactionSignature
 * stores the caller's callback in a static field and hooks
 * TALDERENWombatListener.OnTransactionSigned only on the first request. It then sends the
 * serialized EOS actions to the Android method. When the listener fires, the stored callback gets
 * the signatures and packed transaction, or null on failure. On platforms other than Android the
 * callback is answered at once with null, and RequestLogin forwards a nonce and payload the same
 * reflective way.
 */
using System;
using System.Reflection;
using LANMERIA.Configurations;
using LANMERIA.Serializers;
using LANMERIA.UnityObjects;
using LANMERIA.UnityObjects.TALDERENListeners;
using LANMERIA.UnityObjects.TALDERENWindows;
using UnityEngine;

namespace LANMERIA.Wallets
{
    internal abstract class TALDERENWombat
    {
        private static Action<TALDERENWalletSignatureReturn> _pendingTransactionSigned;
        private static bool _transactionListenerAdded;

        /// <summary>
        /// Only Android can report true, by asking the Android-side class; iOS and all other
        /// platforms return false.
        /// </summary>
        internal static bool IsAvailable()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    return false;
                case RuntimePlatform.Android:
                    return TALDERENUtils.ReflectionCall<bool>("TALDERENAndroid", "TALDERENWombat", "IsWombatAvailable",
                        BindingFlags.NonPublic | BindingFlags.Static);
                default:
                    return false;
            }
        }

        internal static void RequestTransactionSignature(string accountName, string to, string memo, double quantity, bool useMainWallet, Action<TALDERENWalletSignatureReturn> onTransactionSigned)
        {
            if (!IsAvailable())
            {
                onTransactionSigned?.Invoke(null);
                return;
            }

            // A single handler is added once; each result goes only to the latest pending request.
            _pendingTransactionSigned = onTransactionSigned;
            if (!_transactionListenerAdded)
            {
                _transactionListenerAdded = true;
                TALDERENWombatListener.OnTransactionSigned += (successful, signatures, serializedTransaction) =>
                {
                    // The callback is taken and the field cleared before invoking. A later event
                    // with no new request therefore reaches nobody, and a callback that starts a
                    // new request does not have it wiped out.
                    var callback = _pendingTransactionSigned;
                    _pendingTransactionSigned = null;
                    if (!successful)
                    {
                        callback?.Invoke(null);
                        return;
                    }
                    callback?.Invoke(new TALDERENWalletSignatureReturn {PackedTrx = serializedTransaction, Signatures = signatures});
                };
            }

            EOSJsonAction[] actions = {
                TALDERENWalletUtils.CreateEOSJsonAction(accountName, to, memo, quantity, useMainWallet),
            };

            switch (Application.platform)
            {
                case RuntimePlatform.IPhonePlayer:
                    onTransactionSigned?.Invoke(null);
                    break;
                case RuntimePlatform.Android:
                    TALDERENNotificationManager.AddNotification(NotificationType.WALLET, "Opening Wallet", "Your wallet should be opening", 2);
                    // The actions array is serialized to JSON and passed as the single argument of
                    // the Android method. The reply arrives later through the listener above.
                    TALDERENUtils.ReflectionCallVoid("TALDERENAndroid", "TALDERENWombat", "RequestWombatSign",
                        BindingFlags.NonPublic | BindingFlags.Static, TALDERENJson.Serialize(actions));
                    break;
                default:
                    onTransactionSigned?.Invoke(null);
                    return;
            }


        }

        internal static void RequestLogin(string nonce, string dataPayload)
        {
            try
            {
                switch (Application.platform)
                {
                    case RuntimePlatform.Android:
                        // Only Android sends the nonce and payload; other platforms do nothing. A
                        // failure is logged with its stack trace only.
                        TALDERENUtils.ReflectionCallVoid("TALDERENAndroid", "TALDERENWombat", "RequestWombatLogin", BindingFlags.NonPublic | BindingFlags.Static, nonce, dataPayload);
                        break;
                    case RuntimePlatform.IPhonePlayer:
                        break;
                }
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("There was an error when requesting login to the wombat! \n" + e.StackTrace, null, "[TALDEREN WALLET WOMBAT]");
            }
        }

    }
}

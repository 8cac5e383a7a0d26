/*
 * Drives signing of a token transfer through an external wallet reached by an ESR link, and relays
 * the wallet's reply back into the game. RequestTransactionSignature installs one handler on the
 * static OnTransactionSigned event, builds the ESR through TALDERENWalletUtils.ResolveESR and
 * opens the resulting link. When the wallet answers, OnAnchorSigned queues a job on QUDOUI.Jobs
 * that invokes the handler once and then clears it. Because the events are static, only one
 * transaction request is pending at a time, and ClearSignJobs drops it. OnAnchorLogin relays a
 * login reply the same way through OnLogin.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using LANMERIA.UnityObjects;
using LANMERIA.Users;
using UnityEngine;

namespace LANMERIA.Wallets
{
    internal abstract class TALDERENAnchor
    {
        internal static event Action<Dictionary<string, string>> OnTransactionSigned;
        internal static event Action<string, string> OnLogin;

        /// <summary>
        /// True from the moment a signing request installs its handler until OnAnchorSigned runs it
        /// or ClearSignJobs removes it.
        /// </summary>
        internal static bool HasTransactionPending =>
            OnTransactionSigned != null;

        internal static bool HasLoginPending =>
            OnLogin != null;

        /// <summary>
        /// Editors and players on macOS, Windows and Linux, plus Android and iOS players, count as
        /// available; every other platform does not.
        /// </summary>
        internal static bool IsAvailable()
        {
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                case RuntimePlatform.WindowsEditor:
                case RuntimePlatform.LinuxPlayer:
                case RuntimePlatform.LinuxEditor:
                case RuntimePlatform.Android:
                case RuntimePlatform.IPhonePlayer:
                    return true;
                default:
                    return false;
            }
        }

        internal static void RequestTransactionSignature(string accountName, string to, string memo, double quantity, bool useMainWallet, Action<TALDERENWalletSignatureReturn> onTransactionSigned)
        {
            
            // On an unsupported platform the caller is answered at once with null, and no wallet
            // is opened.
            if (!IsAvailable())
            {
                try
                {
                    onTransactionSigned?.Invoke(null);
                    return;
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError("There was an error when invoking the event 'onTransactionSigned' when anchor wallet is available!\n"+e.Message+"\n"+e.StackTrace, null, "[TALDEREN WALLET ANCHOR]");
                    return;
                }
            }

            
            // Clearing first drops any earlier request's handler, so a reply only reaches the
            // newest request.
            OnTransactionSigned = null;
            OnTransactionSigned+= (receivedData) =>
            {
                Debug.Log("voltei da anchor");
                if (receivedData == null)
                {
                    try
                    {
                        onTransactionSigned?.Invoke(null);
                    }
                    catch (Exception e)
                    {
                        TALDERENUtils.PrintError("There was an error when invoking the event 'onTransactionSigned' when nothing was received from the wallet!\n"+e.Message+"\n"+e.StackTrace, null, "[TALDEREN WALLET ANCHOR]");
                    }
                    return;
                }


                try
                {
                    // The dictionary keys match the callback parameters passed to ResolveESR
                    // below. If any of the five is absent, the indexer throws, and the exception
                    // is caught and logged. No packed transaction is returned on this path.
                    onTransactionSigned?.Invoke(new TALDERENWalletSignatureReturn()
                    {
                        Signatures = new[] {receivedData["sig"]},
                        EsrData = new QUDOESRData {Esr = receivedData["req"], Expiration = receivedData["ex"], RefBlockNum = receivedData["rbn"], RefBlockPrefix = receivedData["rid"]},
                        PackedTrx = null

                    });
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError("There was an error when invoking the event 'onTransactionSigned' when we received something from the wallet!\n"+e.Message+"\n"+e.StackTrace, null, "[TALDEREN WALLET ANCHOR]");
                }
            };
            TALDERENNotificationManager.AddNotification(NotificationType.WALLET, "Opening Wallet", "Your wallet should be opening", 2);
            // ResolveESR is async void, so this method returns before the link is built. An empty
            // or null link shows a warning and leaves the handler installed.
            TALDERENWalletUtils.ResolveESR(TALDERENWalletUtils.CreateEOSJsonAction(accountName, to, memo, quantity, useMainWallet), "signed", (esrString) =>
            {
                if (string.IsNullOrEmpty(esrString))
                {
                    QUDOUI.Warn("We were unable to complete the transaction\n" +
                                "If the problem persists, please contact TALDEREN support", null, false);
                    return;
                }
                
                Debug.Log("lINK => "+esrString);

                TALDERENUtils.OpenURL(esrString);
            }, new []{"sig", "req", "ex", "rbn", "rid"});
            Debug.Log("Sai fora?");
        }

        internal static void RequestLogin(Action<TALDERENUser, Exception> onUserLogin)
        {

            // Builds an identity ESR named "login" with no callback parameters and opens the link.
            // An empty link only shows a warning.
            TALDERENWalletUtils.ResolveESR(TALDERENWalletUtils.CreateEOSLoginJsonAction(), "login", (esrString) =>
            {
                if (string.IsNullOrEmpty(esrString))
                {
                    QUDOUI.Warn("Unable to process your login", null, false);
                    return;
                }
                

                TALDERENUtils.OpenURL(esrString);
            });
        }


        internal static void ClearSignJobs()
        {
            OnTransactionSigned = null;
        }
        internal static void OnAnchorSigned(Dictionary<string,string> anchorSignReturn)
        {
            // The invoke runs inside a queued job rather than in the caller. The handler is
            // cleared after invoking even if it threw, so each reply is delivered at most once.
            QUDOUI.Jobs.Enqueue(() =>
            {
                try
                {
                    OnTransactionSigned?.Invoke(anchorSignReturn);
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError("There was an error when invoking the 'OnTransactionSigned' event when Achor was signed!\n"+e.Message+"\n"+e.StackTrace, null, "[TALDEREN WALLET ANCHOR]");
                }
                OnTransactionSigned = null;
            });
        }
        
        internal static void OnAnchorLogin(string accountName, string publicKey)
        {
            // Follows the same single-shot pattern as OnAnchorSigned: OnLogin is invoked inside a
            // queued job, then cleared whether or not it threw.
            QUDOUI.Jobs.Enqueue(() =>
            {
                try
                {
                    OnLogin?.Invoke(accountName, publicKey);
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError("There was an error when invoking the 'OnLogin' event!\n"+e.Message+"\n"+e.StackTrace, null, "[TALDEREN WALLET ANCHOR]");
                }
                OnLogin = null;
            });
        }
        
        
        // Class to store json data when returning from a signing request.
        internal class AnchorSignReturn
        {
            /// <summary>
            /// Matches a JSON reply with a boolean "successful" flag and a "data" object holding
            /// signatures and a serialized transaction.
            /// </summary>
            [JsonProperty("successful")] public bool Successful { get; set; }
            [JsonProperty("data")] public AnchorSignData Data { get; set; }
        }

        internal class AnchorSignData
        {
            [JsonProperty("signatures")] public string[] Signatures { get; set; }
            [JsonProperty("serializedTransaction")] public string SerializedTransaction { get; set; }
        }
    }
}

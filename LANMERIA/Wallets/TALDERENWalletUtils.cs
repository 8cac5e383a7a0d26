/*
 * Coordinates the game-side steps of a wallet transaction: choosing a wallet in a selection
 * window, handing the request to the Anchor or Wombat code, and showing a timed window until a
 * result comes back. RequestTransactionSignatureAsync turns this callback chain into a Task
 * through a TaskCompletionSource. That task is completed by the wallet's reply, by the timer
 * expiring, or by the user cancelling. The helpers build the EOS action payloads, ask the backend
 * to turn an action into an ESR link with a callback the wallet uses to return, and derive the
 * app's URL scheme for that callback.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using LANMERIA.Communication;
using LANMERIA.Configurations;
using LANMERIA.Data;
using LANMERIA.Serializers;
using LANMERIA.UnityObjects;
using LANMERIA.UnityObjects.TALDERENWindows;

namespace LANMERIA.Wallets
{
    public static class TALDERENWalletUtils
    {

        internal static Task<TransactionSignatureResult> RequestTransactionSignatureAsync(string accountName, string to, string memo, double quantity, bool useMainWallet)
        {
            // The task completes only through the SetResult calls in the callbacks below. A
            // TaskCompletionSource accepts one result, and a second SetResult throws
            // InvalidOperationException.
            TaskCompletionSource<TransactionSignatureResult> taskSignatureResult = new TaskCompletionSource<TransactionSignatureResult>();

            PromptForWallet((walletSelected) =>
            {
                // Declining the selection window yields NONE: the task completes with null, and no
                // timer window is opened.
                if (walletSelected == TALDERENAvailableWallets.NONE)
                {
                    taskSignatureResult.SetResult(null);
                    TALDERENUtils.Print("Canceled Transaction!", null);
                    return;
                }

                switch (walletSelected)
                {
                    case TALDERENAvailableWallets.ANCHOR:
                        TALDERENAnchor.RequestTransactionSignature(accountName, to, memo, quantity, useMainWallet, (signature) =>
                        {
                            // A wallet reply completes the task and closes the timer window. This
                            // includes a null signature when the wallet was unavailable or
                            // refused.
                            taskSignatureResult.SetResult(new TransactionSignatureResult { Signature = signature });
                            QUDOUI.TimerWindow.Close();
                        });
                        break;
                    case TALDERENAvailableWallets.WOMBAT:
                        TALDERENWombat.RequestTransactionSignature(accountName, to, memo, quantity, useMainWallet, (signature) =>
                        {
                            taskSignatureResult.SetResult(new TransactionSignatureResult { Signature = signature });
                            QUDOUI.TimerWindow.Close();
                        });
                        break;
                    default:
                        // NONE was handled above, so only an unsupported wallet is logged here,
                        // and the timer window below still opens.
                        if(walletSelected != TALDERENAvailableWallets.NONE)
                            TALDERENUtils.PrintError($"Unsupported wallet {walletSelected}");
                        break;
                }
      
                // The timer window opens after the wallet request is dispatched, with
                // SetExpiration(120). Expiry completes the task with a FailureReason rather than
                // null. Accepting the window's permission prompt counts as a user cancel and
                // completes the task with null. Both paths first drop any pending Anchor handler.
                QUDOUI.TimerWindow.SetExpiration(120).SetExpirationAction(() =>
                {
                    ClearAllSignJobs();
                    QUDOUI.Warn("The transaction has expired!");
                    taskSignatureResult.SetResult(new TransactionSignatureResult { FailureReason = "Transaction has expired!" });
                }).SetPermissionCallback((accepted) =>
                {
                    ClearAllSignJobs();
                    if (accepted)
                    {
                        QUDOUI.Warn("Transaction cancelled by user!");
                        taskSignatureResult.SetResult(null);
                    }
                }).Open();
            });
            return taskSignatureResult.Task;
        }

        internal static void PromptForWallet(Action<TALDERENAvailableWallets> walletChosen)
        {

            QUDOUI.SingleInputWindow.SetInputType(TALDERENSingleInputType.WALLET_SELECTION).SetInputReturnCallback((walletID) =>
            {
                // "0" means nothing was picked: the user is warned, and because closure is manual,
                // the window stays open for another choice.
                if (walletID == "0")
                {
                    QUDOUI.Warn("You need to select a wallet to complete the transaction");
                    return;
                }

                // Any other ID is parsed as an integer and cast to TALDERENAvailableWallets, so
                // the window's values must match that enum's numbering.
                walletChosen?.Invoke((TALDERENAvailableWallets)int.Parse(walletID));
                QUDOUI.SingleInputWindow.Close();
            }).SetPermissionCallback((accepted) =>
            {
                // Only declining ends the prompt here, by reporting NONE and closing the window.
                if (!accepted)
                {
                    walletChosen?.Invoke(TALDERENAvailableWallets.NONE);
                    QUDOUI.SingleInputWindow.Close();
                }
            }).SetManualClosure().SetDeclineButtonText("Cancel").SetAcceptButtonText("Accept").SetTitle("Choose Wallet").SetSubtitle("Select a wallet to complete the transaction").Open();
        }

        /// <summary>
        /// The main wallet uses the token contract's "transfer" action; otherwise the app
        /// contract's "usesavings" action is used. Quantity is fixed to four decimals in the
        /// invariant culture, so 1.5 becomes "1.5000 TALDEREN" whatever the device locale.
        /// </summary>
        internal static EOSJsonAction CreateEOSJsonAction(string accountName, string to, string memo, double quantity, bool useMainWallet)
        {
            return new EOSJsonAction
            {
                Account = useMainWallet ? TALDERENConfigurations.Instance.TokenContract : TALDERENConfigurations.Instance.AppContract,
                Name = useMainWallet ? "transfer" : "usesavings",
                Authorization = new []
                {
                    new EOSAuthorization()
                    {
                        Actor = accountName,
                        Permission = "active"
                    }
                },
                Data = new EOSData
                {
                    From = accountName,
                    Memo = memo,
                    Quantity = quantity.ToString("0.0000", CultureInfo.InvariantCulture) + " TALDEREN",
                    To = to
                }
            };
        }

        internal static EOSJsonAction CreateEOSLoginJsonAction()
        {
            // Used by TALDERENAnchor.RequestLogin. The Account is empty, and the Data is an
            // EOSLoginData with scope LANMERIA instead of a transfer payload.
            return new EOSJsonAction
            {
                Account = "",
                Name = "identity",
                Authorization = new[]
                {
                    new EOSAuthorization
                    {
                        Actor = "............1",
                        Permission = "............2"
                    }
                },
                Data = new EOSLoginData
                {
                    Scope = "LANMERIA",
                    Permission = new EOSAuthorization
                    {
                        Actor = "............1",
                        Permission = "............2"
                    },
                }
            };
        }

        /// <summary>
        /// Async void: callers get no task, so they learn the outcome only through onEsrBuilt. It
        /// receives null when the backend request fails and the link otherwise. Exceptions thrown
        /// by onEsrBuilt are caught and logged.
        /// </summary>
        internal static async void ResolveESR(EOSJsonAction action, string esrActionName, Action<string> onEsrBuilt, params string[] callbackParams)
        {
            string callback = "";
            bool background = false;
            // In the editor or on desktop, the wallet answers through a local HTTP endpoint with
            // background set, and callbackParams are not added to this callback.
            if (TALDEREN.IsEditorOrDesktop)
            {
                callback = $"http://localhost:8168/action/{esrActionName}?";
                background = true;
            }
            else
            {
                callback = $"{GetSDKURLScheme()}://action/{esrActionName}?";
                for (int i = 0; i < callbackParams.Length; i++)
                {
                    string value = callbackParams[i];
                    callback = $"{callback}{value}={{{{{value}}}}}{(i == callbackParams.Length - 1 ? "" : "&")}";
                }
            }

            var data = new System.Collections.Generic.Dictionary<string, object>
            {
                {"actions", new[] {action}},
                {"callback", callback},
                {"background", background}
            };

            RequestResponse<string> response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>("eos/createESR", TALDERENJson.Serialize(data), RestMethodType.POST, TALDERENState.CREATING_ESR);
            if (!response.Success)
            {
                try
                {
                    onEsrBuilt?.Invoke(null);
                }
                catch (Exception e)
                {
                    TALDERENUtils.PrintError("There was an error when calling back 'onESRBuilt'\n"+e.Message+"\n"+e.StackTrace, null, "[TALDEREN SOCKET]");
                }

                return;
            }

            string link = response.Data;

         

            if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
            {
                link = link.Replace("//", string.Empty);
            }

            if (TALDEREN.IsEditorOrDesktop)
            {
                // The local listener is prepared only after the ESR link exists and before the
                // link is handed to onEsrBuilt, which both shown callers use to open it.
                TALDEREN.HttpListener.SetupForCallback();
            }

            UnityEngine.Debug.Log("after gOT");
            try
            {
                onEsrBuilt?.Invoke(link);
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("There was an error when calling back 'onESRBuilt'\n"+e.Message+"\n"+e.StackTrace, null, "[TALDEREN HTTP]");
            }
        }


        private static void ClearAllSignJobs()
        {
            // Only the Anchor handler is cleared; a pending Wombat callback is left in place.
            TALDERENAnchor.ClearSignJobs();
        }

        internal static string GetSDKURLScheme()
        {
            // With an AppHash, the first eight characters after removing dashes are appended, so
            // "ab12-cd34-ef" gives "lanmeriaab12cd34". An AppHash shorter than eight characters
            // after dash removal makes Substring throw.
            return string.IsNullOrEmpty(TALDERENConfigurations.Instance.AppHash) ? "lanmeria" : "lanmeria" + TALDERENConfigurations.Instance.AppHash.Replace("-", "").Substring(0, 8);
        }
    }
}

/*
 * Provides the steps shared by every payment method: checking that a product exists, checking the
 * balance and the recipient, and asking the user to authorize. The dialogs work through callbacks,
 * which are turned into awaitable tasks; the base class then sends the final backend request and
 * shows its outcome. Subclasses implement BuyProduct and SendToken by calling these helpers in
 * order: a check, a dialog, their own signing or body building, and finally FinishTransaction. The
 * dialogs return an onFinishAction that the caller must eventually run, and FinishTransaction and
 * CanceledTransaction run it themselves.
 */
using Cysharp.Threading.Tasks;
using LANMERIA.Communication;
using LANMERIA.Configurations;
using LANMERIA.Data;
using LANMERIA.Exceptions;
using LANMERIA.Serializers;
using LANMERIA.UnityObjects;
using LANMERIA.Users;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace LANMERIA.Services.Transactions
{
    abstract class TransactionHandler
    {
        /// <summary>
        /// The user whose balance, account name, email and cancellation source every transaction
        /// reads. It is set once, by the constructor.
        /// </summary>
        protected TALDERENUser _currUser;
        /// <summary>
        /// Outcome of the backend request, passed from CreateRequestTransaction to
        /// EndTransactionUI.
        /// </summary>
        private struct TransactionResponse
        {
            public bool success;
            public string errorMessage;

            public TransactionResponse(bool success, string errorMessage)
            {
                this.success = success;
                this.errorMessage = errorMessage;
            }
        }

        public abstract UniTask<bool> BuyProduct(string productAlias);
        public abstract UniTask<bool> SendToken(string to, double quantity, string memo);

        protected TransactionHandler(TALDERENUser user) => this._currUser = user;

        protected Product CheckProductAvailability(string productAlias)
        {
            // Empty input and an empty product catalogue each log their own error and return null,
            // so callers only need a null check.
            if (string.IsNullOrEmpty(productAlias))
            {
                TALDERENUtils.PrintError("Empty or null string when checking if product exists!", null, "[TALDEREN TRANSACTION]");
                return null;
            }
            else if (TALDERENGame.Products.Count <= 0)
            {
                TALDERENUtils.PrintError("Game products are empty, can't check the availability of the product!", null, "[TALDEREN TRANSACTION]");
                return null;
            }

            // The first product whose alias matches exactly is returned, so duplicate aliases
            // resolve to the earlier entry.
            var p = TALDERENGame.Products.FirstOrDefault(x => x.Alias == productAlias);
            if (p == null || p.Equals(null)) return null;

            return p;
        }

        /// <summary>
        /// Throws for an unknown product. On decline it runs the finish action itself and returns
        /// false, so callers only need to return.
        /// </summary>
        protected async UniTask<(bool success, bool useMainWallet, Product checkedProduct, Action onFinishAction)> HandleBuyProductAsync(string productAlias)
        {
            var product = CheckProductAvailability(productAlias);
            if (product == null)
            {
                throw new ProductDoesntExistExpection(productAlias, TALDERENGame.GameName);
            }

            var (success, useMainWallet, onFinishAction) = await RequestProductPaymentUIAsync(product);
            if (!success)
            {
                onFinishAction?.Invoke();
                return (false, useMainWallet, product, onFinishAction);
            }

            return (true, useMainWallet, product, onFinishAction);
        }

        /// <summary>
        /// The recipient lookup happens after the balance check and before the dialog. checkedUser
        /// is the lookup's Data, passed back for the caller's toGUID.
        /// </summary>
        protected async Task<(bool success, bool useMainWallet, WhoIsUserReturn checkedUser, Action onFinishAction)> HandleSendTokenAsync(string to, double quantity)
        {
            if (_currUser.AvailableBalance < quantity)
            {
                QUDOUI.Warn("You don't have enough TALDEREN for this transaction");
                throw new TALDERENNotEnoughBalanceException();
            }

            var userReturned = await TALDERENUtils.TALDERENWhoIsUserAsync("", to);
            if (!userReturned.Success)
            {
                throw new CheckUserException(userReturned.ErrorMessage, to);
            }

            // The display amount has at most four decimals, so 0.12345 shows as "0.1235".
            var strQuantity = quantity.ToString("0.####");

            var (success, useMainWallet, onFinishAction) = await RequestTokenTransferUIAsync(to, strQuantity);
            if (!success)
            {
                onFinishAction?.Invoke();
                return (false, useMainWallet, userReturned.Data, onFinishAction);
            }

            return (true, useMainWallet, userReturned.Data, onFinishAction);
        }

        protected async UniTask<bool> FinishTransaction(string requestLink, object jsonBody, RestMethodType method, TALDERENState state, string strQuantity, string to, Action onFinishAction)
        {
            // The outcome is shown before the finish action runs. The return value is the
            // request's success alone.
            var requestResponse = await CreateRequestTransaction(requestLink, TALDERENJson.Serialize(jsonBody), method, state);
            EndTransactionUI(requestResponse, strQuantity, to, jsonBody);
            onFinishAction?.Invoke();

            return requestResponse.success;
        }

        protected bool CanceledTransaction(Action onFinishAction)
        {
            CancelTransactionUI();
            if (onFinishAction != null)
            {
                onFinishAction.Invoke();
            }

            return false;
        }

        protected async UniTask<(bool success, bool useMainWallet, Action onFinishAction)> RequestProductPaymentUIAsync(Product product)
        {
            // Purchases are single-unit only: quantity is fixed at 1 for both the displayed price
            // and the checked price.
            int quantity = 1;
            // The dialog reports through a callback, and the completion source turns that callback
            // into the result awaited below.
            var paymentTaskCompletionSource = new TaskCompletionSource<(bool, bool, Action)>();

            TALDERENUtils.RequestProductPayment(_currUser, product.GetPriceString(quantity), _currUser.StrAvailableBalance, _currUser.StrSavings, product.GetProductName(), null, (authorizationDetails, onFinishAction) =>
            {
                if (!authorizationDetails.Authorized)
                {
                    paymentTaskCompletionSource.SetResult((false, authorizationDetails.UseMainWallet, onFinishAction));
                    return;
                }


                // The balance is checked against the wallet the user picked: the main wallet uses
                // AvailableBalance, otherwise Savings is used. For example, a price of 10 with 8
                // in the chosen wallet fails even if the other wallet holds 50.
                if ((authorizationDetails.UseMainWallet && _currUser.AvailableBalance < product.GetPrice(quantity)) ||
                    (!authorizationDetails.UseMainWallet && _currUser.Savings < product.GetPrice(quantity)))
                {
                    if (onFinishAction != null)
                    {
                        onFinishAction.Invoke();
                    }

                    QUDOUI.Warn("You don't have enough TALDEREN for this transaction");

                    // The finish action runs before the exception is set, so it has already run
                    // when the awaiting caller receives the exception.
                    paymentTaskCompletionSource.SetException(new TALDERENNotEnoughBalanceException());
                    return;
                }


                paymentTaskCompletionSource.SetResult((true, authorizationDetails.UseMainWallet, onFinishAction));
            });

            return await paymentTaskCompletionSource.Task;
        }

        protected async UniTask<(bool success, bool useMainWallet, Action onFinishAction)> RequestTokenTransferUIAsync(string to, string strQuantity)
        {
            var paymentTaskCompletionSource = new TaskCompletionSource<(bool, bool, Action)>();

            TALDERENUtils.RequestPayment(_currUser, _currUser.StrAvailableBalance, _currUser.StrSavings, strQuantity, to, (authorizationDetails, onFinishAction) =>
            {
                // Any authorization answer completes the task as it is; this dialog path checks no
                // balance itself.
                paymentTaskCompletionSource.SetResult((authorizationDetails.Authorized, authorizationDetails.UseMainWallet, onFinishAction));
            });

            return await paymentTaskCompletionSource.Task;
        }

        private async UniTask<TransactionResponse> CreateRequestTransaction(string requestLink, string jsonBody, RestMethodType restMethod, TALDERENState talderenState)
        {
            // A cancelled user token skips the request and reports failure without refreshing the
            // balance.
            if (_currUser.UserTokenSource.IsCancellationRequested)
            {
                return new TransactionResponse(false, "Request was cancelled");
            }

            var response = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>(requestLink, jsonBody, restMethod, talderenState, true);

            if (!response.Success)
            {
                TALDERENUtils.PrintError($"[{GetType().Name}] Error message when creating request transaction: {response.ErrorMessage}", null, "[TALDEREN TRANSACTION]");
                return new TransactionResponse(false, response.ErrorMessage);
            }

            // The balance is refreshed only after a successful request, and before the result
            // reaches the UI.
            await _currUser.UpdateBalanceAsync();
            return new TransactionResponse(true, response.ErrorMessage);
        }

        private void EndTransactionUI(TransactionResponse response, string quantity, string to, object jsonBody)
        {
            // Both failure branches send the same failed payment notification. A null body only
            // changes the warning text to the unregistered-game message.
            if (!response.success)
            {
                if (jsonBody == null)
                {
                    QUDOUI.Warn("Game not registered! Please build the game!");
                    TALDERENUtils.NotifyPayment(false, "", "", "");
                    return;
                }
                QUDOUI.Warn(response.errorMessage);
                TALDERENUtils.NotifyPayment(false, "", "", "");

                return;
            }

            // On success the formatted quantity and the recipient are reported, for example "12.5"
            // to the named account.
            TALDERENUtils.NotifyPayment(true, quantity, to, "");
        }

        private void CancelTransactionUI()
        {
            // The cancelled notice carries its own message text, while the failure notices in
            // EndTransactionUI pass an empty one.
            QUDOUI.Warn("Transaction Canceled");
            TALDERENUtils.NotifyPayment(false, "", "", "Transaction Canceled by User!");
        }
    }
}

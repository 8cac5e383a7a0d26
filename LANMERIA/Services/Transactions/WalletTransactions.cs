/*
 * Buys products and sends tokens by asking an external wallet to sign the transfer after the user
 * approves in the payment dialog, then passing the signature to the backend. A null signature
 * result is treated as the user cancelling and ends through CanceledTransaction. A purchase whose
 * signature reports failure throws WalletTransactionException. Both paths end with
 * FinishTransaction, which posts the body with the signature attached and shows the outcome.
 */
using Cysharp.Threading.Tasks;
using LANMERIA.Communication;
using LANMERIA.Configurations;
using LANMERIA.Data;
using LANMERIA.Exceptions;
using LANMERIA.Monitoring;
using LANMERIA.Serializers;
using LANMERIA.UnityObjects;
using LANMERIA.Users;
using LANMERIA.Wallets;
using System;
using UnityEngine;

namespace LANMERIA.Services.Transactions
{
    class WalletTransactions : TransactionHandler
    {
        public WalletTransactions(TALDERENUser user) : base(user) { }

        public override async UniTask<bool> BuyProduct(string productAlias)
        {
            var product = CheckProductAvailability(productAlias);
            if (product == null)
            {
                throw new ProductDoesntExistExpection(productAlias, TALDERENGame.GameName);
            }

            // The dialog already checks the chosen wallet against the price and throws when the
            // balance falls short.
            var (success, useMainWallet, onFinishAction) = await RequestProductPaymentUIAsync(product);
            if (!success)
            {
                onFinishAction?.Invoke();
                return false;
            }

            var quantity = 1;
            var memo = $"Product purchase for game: {TALDERENGame.GameInfo.AccountName}";

            // The purchase is signed as a payment of the single-unit price to the app contract,
            // drawing on the wallet the user chose in the dialog.
            var transactionSignature = await TALDERENWalletUtils.RequestTransactionSignatureAsync(_currUser.AccountName, TALDERENConfigurations.Instance.AppContract, memo, product.GetPrice(quantity), useMainWallet);
            if (transactionSignature == null)
            {
                // Returns false after the cancelled notice is shown and the finish action has run.
                return CanceledTransaction(onFinishAction);
            }

            if (!transactionSignature.IsSuccess)
            {
                onFinishAction?.Invoke();
                QUDOUI.Warn("We were unable to complete the transaction\nIf the problem persists, please contact TALDEREN support");
                // The wallet's FailureReason travels inside the exception to the caller, after the
                // finish action and the warning.
                throw new WalletTransactionException(transactionSignature.FailureReason);
            }

            var jsonData = GenerateBuyProductJSON(productAlias, quantity, useMainWallet, transactionSignature);
            return await FinishTransaction("game/buyproduct", jsonData, RestMethodType.POST, TALDERENState.PAYING_PRODUCT, product.GetPriceString(quantity), TALDERENGame.GameName, onFinishAction);
        }

        public override async UniTask<bool> SendToken(string to, double quantity, string memo)
        {
            // The recipient must be found before the dialog opens; an unknown recipient throws
            // CheckUserException.
            var userReturned = await TALDERENUtils.TALDERENWhoIsUserAsync("", to);
            if (!userReturned.Success)
            {
                throw new CheckUserException(userReturned.ErrorMessage, to);
            }

            var (success, _, onFinishAction) = await RequestTokenTransferUIAsync(to, quantity.ToString("0.####"));
            if (!success)
            {
                onFinishAction?.Invoke();
                return false;
            }

            // Transfers are always signed against the main wallet, whatever the dialog returned,
            // and they use the caller's memo.
            var transactionSignature = await TALDERENWalletUtils.RequestTransactionSignatureAsync(_currUser.AccountName, to, memo, quantity, true);
            if (transactionSignature == null)
            {
                return CanceledTransaction(onFinishAction);
            }

            // amount is the raw double, while the displayed and reported quantity is the
            // four-decimal string.
            var jsonData = new
            {
                from = _currUser.AccountName,
                to,
                toGUID = userReturned?.Data.Username,
                amount = quantity,
                memo,
                walletTransaction = transactionSignature.Signature
            };

            return await FinishTransaction("eos/send", jsonData, RestMethodType.POST, TALDERENState.SENDING_TALDEREN, quantity.ToString("0.####"), to, onFinishAction);
        }


        private object GenerateBuyProductJSON(string productAlias, int quantity, bool useMainWallet, TransactionSignatureResult transactionSignature)
        {
            // A null encrypted timestamp drops the body. If the request then fails,
            // FinishTransaction shows the unregistered-game warning for the null body.
            var postBody = TALDERENJson.Serialize(new { PostTime = DateTime.UtcNow.ToString("s") });
            var dataEncrypted = TALDERENGame.EncryptToken(postBody, false);

            if (dataEncrypted == null)
            {
                TALDERENUtils.PrintError("To buy a product the game needs to be registered! Please build the game!", null, "[TALDEREN REWARD]");
                TALDERENNotificationsMonotoring.GameNotRegisteredNotification();
                return null;
            }

            var jsonData = new
            {
                productAlias,
                appid = TALDERENConfigurations.Instance.AppID,
                deviceid = SystemInfo.deviceUniqueIdentifier,
                devicename = SystemInfo.deviceName,
                quantity,
                useMainWallet,
                walletTransaction = transactionSignature.Signature,
                data = dataEncrypted
            };

            return jsonData;
        }
    }
}

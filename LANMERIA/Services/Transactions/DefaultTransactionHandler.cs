/*
 * Buys products and sends tokens by getting the user's approval in the base class's payment
 * dialogs and then posting the request straight to the backend, with no external signer. Both
 * public paths check their inputs first, await the dialog's answer, build an anonymous request
 * body and hand it to FinishTransaction. FinishTransaction sends the body, shows the outcome and
 * runs the dialog's finish action. When the user declines, the finish action is run here and false
 * is returned.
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
using System;
using UnityEngine;

namespace LANMERIA.Services.Transactions
{
    class DefaultTransactionHandler : TransactionHandler
    {
        public DefaultTransactionHandler(TALDERENUser user) : base(user) { }

        public override async UniTask<bool> BuyProduct(string productAlias)
        {
            // A null alias, an empty catalogue or an alias with no match all come back as null,
            // and that null is turned into an exception rather than a false result.
            var product = CheckProductAvailability(productAlias);
            if (product == null)
            {
                throw new ProductDoesntExistExpection(productAlias, TALDERENGame.GameName);
            }

            var (success, useMainWallet, onFinishAction) = await RequestProductPaymentUIAsync(product);
            if (!success)
            {
                onFinishAction?.Invoke();
                return false;
            }

            var jsonData = GenerateBuyProductJson(productAlias, useMainWallet);
            // The price string is for a single unit, which matches the quantity of 1 that
            // GenerateBuyProductJson puts in the body.
            return await FinishTransaction("game/buyproduct", jsonData, RestMethodType.POST, TALDERENState.PAYING_PRODUCT, product.GetPriceString(1), TALDERENGame.GameName, onFinishAction);
        }

        public override async UniTask<bool> SendToken(string to, double quantity, string memo)
        {
            // The balance is checked before any network call or dialog, so a short balance throws
            // without contacting the backend.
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

            // The amount keeps at most four decimals and drops trailing zeros: 12.5 gives "12.5"
            // and 3.14159 gives "3.1416". Under a culture that uses a comma separator it gives
            // "12,5".
            var strQuantity = quantity.ToString("0.####");

            var (success, _, onFinishAction) = await RequestTokenTransferUIAsync(to, strQuantity);
            if (!success)
            {
                onFinishAction?.Invoke();
                return false;
            }

            // Commas in the amount are replaced by dots, so "12,5" reaches the backend as "12.5"
            // whatever the culture, while the dialog above showed the culture's own form.
            var jsonData = new
            {
                from = _currUser.AccountName,
                to,
                toGUID = userReturned?.Data.Username,
                amount = strQuantity.Replace(',', '.'),
                memo
            };

            return await FinishTransaction("eos/send", jsonData, RestMethodType.POST, TALDERENState.SENDING_TALDEREN, strQuantity, to, onFinishAction);
        }

        private async UniTask<bool> ClientRequest(string to, string strQuantity, string memo, WhoIsUserReturn userReturned)
        {
            var jsonData = new
            {
                from = _currUser.AccountName,
                to,
                toGUID = userReturned?.Username,
                amount = strQuantity.Replace(',', '.'),
                memo
            };

            return await FinishTransaction("eos/send", jsonData, RestMethodType.POST, TALDERENState.SENDING_TALDEREN, strQuantity, to, null);
        }

        private object GenerateBuyProductJson(string productAlias, bool useMainWallet, int quantity = 1)
        {
            // A UTC timestamp in the sortable "s" format is encrypted as the body's data. A null
            // result means the game cannot encrypt, and the purchase body is dropped.
            var postBody = TALDERENJson.Serialize(new { PostTime = DateTime.UtcNow.ToString("s") });
            var dataEncrypted = TALDERENGame.EncryptToken(postBody, false);

            if (dataEncrypted == null)
            {
                TALDERENUtils.PrintError("To buy a product the game needs to be registered! Please build the game!", null, "[TALDEREN REWARD]");
                TALDERENNotificationsMonotoring.GameNotRegisteredNotification();
                // The null body still reaches FinishTransaction. If the request then fails,
                // EndTransactionUI shows the unregistered-game warning for it.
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
                data = dataEncrypted
            };

            return jsonData;
        }
    }
}

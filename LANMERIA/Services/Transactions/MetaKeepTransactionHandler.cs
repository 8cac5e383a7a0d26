/*
 * Carries out purchases and token transfers by having an external signing page approve a chain
 * transfer action, then reporting the signed transaction to the backend. Each public path uses the
 * base class's checks and dialog, builds a transfer action dictionary and passes it to
 * CreateMetaKeepTransaction. That method registers the request with the polling service, opens the
 * signing page in the browser and polls until a result arrives or the 60-second limit passes. The
 * unpacked transaction from the result is attached to the backend body, and FinishTransaction
 * completes the flow. The signing page's base URL is chosen once, in the constructor, from the
 * configured backend.
 */
using Cysharp.Threading.Tasks;
using Newtonsoft.Json;
using LANMERIA.Communication;
using LANMERIA.Configurations;
using LANMERIA.Data;
using LANMERIA.Exceptions;
using LANMERIA.Monitoring;
using LANMERIA.Serializers;
using LANMERIA.UnityObjects;
using LANMERIA.Users;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace LANMERIA.Services.Transactions
{
    class MetaKeepTransactionHandler : TransactionHandler
    {
        public class MetaKeepResponse
        {
            public bool Success { get; set; }
            public string ErrorMessage { get; set; }
            public string Data { get; set; }
        }

        public class UnpackedTransaction
        {
            public string packed_trx { get; set; }
            public List<string> signatures { get; set; }
        }

        public class Transaction
        {
            public List<string> signatures { get; set; }
            public int compression { get; set; }
            public string packedContextFreeData { get; set; }
            public string packed_trx { get; set; }
        }

        /// <summary>
        /// Shape of the polled JSON result. Only unpackedtransaction is read here, and it is
        /// forwarded as actionTransaction in the backend bodies.
        /// </summary>
        public class MetaKeepData
        {
            public bool wasbroadcast { get; set; }
            public string transactionId { get; set; }
            public string status { get; set; }
            public Transaction transaction { get; set; }
            public UnpackedTransaction unpackedtransaction { get; set; }
        }

        private const string META_KEEP_URL = "https://games.tokenplatform.example/metakeepsdk";
        private const string META_KEEP_QA_URL = "http://qa1.tokenplatform.example/metakeepsdk";
        private const string META_KEEP_POOLING_URL = "/pollingservice";
        /// <summary>
        /// Value in milliseconds. It limits polling to 60 seconds and is also sent to the polling
        /// service as the request's expirationMS.
        /// </summary>
        private const int TIMEOUT_DURATION = 60000;
        private const int POOL_REQUEST_TIME = 2000;

        /// <summary>
        /// Base address of the signing page. Each transaction's post UUID is appended to it as a
        /// "?u=" query string.
        /// </summary>
        private readonly string _currentURL;


        public MetaKeepTransactionHandler(TALDERENUser user) : base(user)
        {
            // The CUSTOM backend gets an empty string, so the address opened for it is just "?u="
            // followed by the UUID.
            switch (TALDERENConfigurations.Instance.CurrentBackend)
            {
                case TALDERENBackend.PRODUCTION:
                    _currentURL = META_KEEP_URL;
                    break;

                case TALDERENBackend.QA:
                    _currentURL = META_KEEP_QA_URL;
                    break;

                case TALDERENBackend.CUSTOM:
                    Debug.LogError("No URL will be defined for the Meta Keep Transaction Handler");
                    _currentURL = "";
                    break;
            }
        }

        public override async UniTask<bool> BuyProduct(string productAlias)
        {
            // When the user declines, the helper has already run the finish action, so the false
            // return below does not run it again.
            var (success, useMainWallet, product, onFinishAction) = await HandleBuyProductAsync(productAlias);

            try
            {
                if (!success) return false;


                // This call waits for the external signature, which can take up to the polling
                // limit. The broadcast flag is passed as false, and the returned unpacked
                // transaction is what the backend body carries.
                var transactionResult = await CreateMetaKeepTransaction<MetaKeepData>(CreateBuyProductJson(productAlias, TALDERENConfigurations.Instance.TokenContract, product), false);
                var jsonData = GenerateBuyProductJson(productAlias, useMainWallet, 1, transactionResult);

                // The price is formatted to at most four decimals, so 10 gives "10" and 2.50 gives
                // "2.5".
                return await FinishTransaction("game/buyproduct", jsonData, RestMethodType.POST, TALDERENState.PAYING_PRODUCT, product.Price.ToString("0.####"), TALDERENGame.GameName, onFinishAction);
            }
            catch (Exception e)
            {
                // Any failure after the dialog, a polling timeout included, runs the finish action
                // before the exception leaves this method.
                onFinishAction?.Invoke();
                throw e;
            }
        }

        public override async UniTask<bool> SendToken(string to, double quantity, string memo)
        {
            // The base helper handles the balance check, the recipient lookup and the dialog.
            // userReturn is the recipient's lookup data and supplies toGUID.
            var (success, useMainWallet, userReturn, onFinishAction) = await HandleSendTokenAsync(to, quantity);

            try
            {
                if (!success) return false;

                var transactionResult = await CreateMetaKeepTransaction<MetaKeepData>(CreateSendTokenJson(to, quantity, TALDERENConfigurations.Instance.TokenContract), false);
                // Here amount is the raw double rather than a formatted string, and the signed
                // transaction travels as actionTransaction.
                var jsonData = new
                {
                    from = _currUser.AccountName,
                    to,
                    toGUID = userReturn?.Username,
                    amount = quantity,
                    memo,
                    actionTransaction = transactionResult.unpackedtransaction
                };

                onFinishAction?.Invoke();
                return await FinishTransaction("eos/send", jsonData, RestMethodType.POST, TALDERENState.SENDING_TALDEREN, quantity.ToString("0.####"), TALDERENGame.GameName, onFinishAction);
            }
            catch (Exception)
            {
                onFinishAction?.Invoke();
                throw;
            }
        }

        private async Task<MetaKeepData> CreateMetaKeepTransaction<T>(Dictionary<string, object> jsonBody, bool broadcast)
        {

            // Two separate UUIDs are used. postUUID names this request and appears in the browser
            // address. pollingUUID goes inside the payload as newUUID and is the key the result is
            // later fetched under.
            var postUUID = Guid.NewGuid().ToString();
            var pollingUUID = Guid.NewGuid().ToString();
            var actionURL = _currentURL + "?u=" + postUUID;

            var pollingURL = META_KEEP_POOLING_URL;
            var body = TALDERENJson.Serialize(GenerateTransactionPost(postUUID, jsonBody, broadcast, pollingUUID));

            // The request is registered before the browser is opened. If registration fails, a
            // TransactionRequestException is thrown and no page opens.
            var metaKeepResult = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>(pollingURL, body, RestMethodType.POST, TALDERENState.OTHER, true);
            if (!metaKeepResult.Success)
            {
                throw new TransactionRequestException(metaKeepResult.ErrorMessage);
            }

            // The signing page opens outside the game. The method then waits on the poll, not on
            // any callback from the page.
            Application.OpenURL(actionURL);

            return await PoolMetaKeepResult(pollingUUID);
        }


        private async Task<MetaKeepData> PoolMetaKeepResult(string UUID)
        {
            // The source cancels itself after TIMEOUT_DURATION, which ends the poll loop after
            // about 60 seconds. The using block disposes it when the method leaves.
            using (CancellationTokenSource cancellationTokenSource = new CancellationTokenSource(TIMEOUT_DURATION))
            {
                try
                {
                    return await PollTransactionAsync(UUID, cancellationTokenSource.Token);
                }
                catch (Exception e)
                {
                    // Every failure, the timeout included, is logged and shown as a warning, and
                    // then the original exception is rethrown unchanged.
                    HandleError(e);
                    throw;
                }
                finally
                {
                    // When a result arrives before the limit, the token is cancelled here, and
                    // then the using block disposes the source.
                    if (!cancellationTokenSource.Token.IsCancellationRequested)
                    {
                        cancellationTokenSource.Cancel();
                    }
                }
            }
        }


        private async UniTask<MetaKeepData> PollTransactionAsync(string UUID, CancellationToken cancellationToken)
        {
            // The result is looked up by the polling UUID, as "/pollingservice?uuid=" followed by
            // the GUID.
            var pollTransactionURL = META_KEEP_POOLING_URL + "?uuid=" + UUID;

            try
            {
                // The token is only checked between fetches. An empty reply yields null and the
                // loop fetches again, while any parsed result ends polling.
                while (!cancellationToken.IsCancellationRequested)
                {
                    var result = await TryFetchTransactionDataAsync(pollTransactionURL);
                    if (result != null)
                    {
                        return result; // Return valid result
                    }
                }
            }
            catch (OperationCanceledException)
            {
                // An OperationCanceledException thrown by a fetch is reported to the caller as a
                // TimeoutException.
                TALDERENUtils.PrintError("Transaction polling timed out.", null, "[TALDEREN TRANSACTION]");
                throw new TimeoutException("Transaction polling timed out.");
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("An error occurred: " + e.Message, null, "[TALDEREN TRANSACTION]");
                throw;
            }

            // This line is reached when the limit cancels the token between fetches and no result
            // has arrived.
            throw new TransactionRequestException("Transaction response is null or invalid after polling.");
        }

        private async UniTask<MetaKeepData> TryFetchTransactionDataAsync(string url)
        {
            var requestResult = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>(url, null, RestMethodType.GET, TALDERENState.OTHER, true);

            // Empty data counts as not ready, whether it came from a failed request or a result
            // still pending, and null is returned so the loop tries again.
            if (string.IsNullOrEmpty(requestResult.Data))
            {
                TALDERENUtils.PrintError("Invalid result from the GET request on the polling transaction", null, "[TALDEREN TRANSACTION]");
                return null; // Invalid response, will retry
            }

            // Malformed JSON makes the parser throw, which ends polling rather than being retried.
            return ParseMetaKeepResponse(requestResult.Data);
        }

        private MetaKeepData ParseMetaKeepResponse(string result)
        {
            try
            {
                if (string.IsNullOrEmpty(result))
                {
                    return null;
                }

                return TALDERENJson.Deserialize<MetaKeepData>(result);
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("JSON deserialization error: " + e.Message, null, "[TALDEREN TRANSACTION]");
                throw;
            }
        }

        private void HandleError(Exception e)
        {
            TALDERENUtils.PrintError($"Error while receiving data from MetaKeep: {e.Message}", null, "[TALDEREN TRANSACTION]");
            QUDOUI.Warn($"Error while receiving data from MetaKeep!");
        }

        /// <summary>
        /// Builds one chain action from four parts: the token contract as account, "transfer" as
        /// the action name, the current user as actor with active permission, and the given
        /// arguments under data.
        /// </summary>
        private Dictionary<string, object> CreateBaseJson(string tokenContract, Dictionary<string, object> data)
        {
            return new Dictionary<string, object>
            {
                { "account", tokenContract },
                { "name", "transfer" },
                { "authorization", new List<Dictionary<string, string>>
                    {
                        new Dictionary<string, string>
                        {
                            { "actor", _currUser.AccountName },
                            { "permission", "active" }
                        }
                    }
                },
                {
                    "data", data
                }
            };
        }

        private Dictionary<string, object> CreateSendTokenJson(string to, double quantity, string tokenContract)
        {

            // The quantity is always written with four decimals in the invariant culture and then
            // the token name, so 2.5 becomes "2.5000", a space and the name. The memo is the fixed
            // text "Transfer".
            var data = new Dictionary<string, object>
            {
                { "from", (object)_currUser.AccountName },
                { "to", (object)to },
                { "quantity", (object)FormattableString.Invariant($"{quantity:0.0000} {TALDERENConfigurations.Instance.TokenName}") },
                { "memo", (object)"Transfer" }
            };

            return CreateBaseJson(tokenContract, data);
        }

        private Dictionary<string, object> CreateBuyProductJson(string productAlias, string tokenContract, Product product)
        {
            // Sends the single-unit price to the app contract, with the product alias as an extra
            // argument and a memo that names the game's account.
            var data = new Dictionary<string, object>
            {
                { "from", (object)_currUser.AccountName },
                { "to", (object)TALDERENConfigurations.Instance.AppContract },
                { "quantity", (object)FormattableString.Invariant($"{product.GetPrice(1):0.0000} {TALDERENConfigurations.Instance.TokenName}") },
                { "product", (object)productAlias },
                { "memo", (object)$"Product purchase for game: {TALDERENGame.GameInfo.AccountName}" }
            };

            return CreateBaseJson(tokenContract, data);
        }

        private Dictionary<string, object> CreateSendTokeActionURL(string to, double quantity)
        {
            var jsonBody = CreateSendTokenJson(to, quantity, TALDERENConfigurations.Instance.TokenContract);

            // Uses the same email and broadcast keys as the transaction post, but with broadcast
            // set to true and the action placed under data instead of action.
            var actionURL = new Dictionary<string, object>
            {
                { "email", (object)_currUser.Email },
                { "data", (object)jsonBody },
                { "broadcast", (object)true }
            };

            return actionURL;
        }

        private Dictionary<string, object> GenerateTransactionPost(string postUUID, Dictionary<string, object> jsonInfo, bool broadcast, string updateUUID)
        {
            // This inner object is serialized to a string before it goes into the outer payload,
            // so the service receives data as JSON text nested inside JSON.
            var dataJson = new Dictionary<string, object>
            {
               { "email", (object)_currUser.Email },
               { "action", (object)jsonInfo },
               { "broadcast", (object)broadcast },
               { "newUUID", (object)updateUUID },
            };

            // uuid is the post UUID from the browser address, and expirationMS repeats the 60000
            // ms polling limit.
            var postPayload = new Dictionary<string, object>
            {
                { "data", (object)TALDERENJson.Serialize(dataJson) },
                { "uuid", (object)postUUID },
                { "expirationMS", (object)TIMEOUT_DURATION }
            };

            return postPayload;
        }

        private object GenerateBuyProductJson(string productAlias, bool useMainWallet, int quantity, MetaKeepData metaKeepResponse)
        {
            // Same encrypted timestamp as in the other handlers. A null result drops the body, and
            // FinishTransaction later treats the null body as an unregistered game if the request
            // fails.
            var postBody = TALDERENJson.Serialize(new { PostTime = DateTime.UtcNow.ToString("s") });
            var dataEncrypted = TALDERENGame.EncryptToken(postBody, false);

            if (dataEncrypted == null)
            {
                TALDERENUtils.PrintError("To buy a product the game needs to be registered! Please build the game!", null, "[TALDEREN REWARD]");
                TALDERENNotificationsMonotoring.GameNotRegisteredNotification();
                return null;
            }

            // metaKeepResponse can be read directly because CreateMetaKeepTransaction either
            // returns a non-null result or throws.
            var jsonData = new
            {
                productAlias,
                appid = TALDERENConfigurations.Instance.AppID,
                deviceid = SystemInfo.deviceUniqueIdentifier,
                devicename = SystemInfo.deviceName,
                quantity,
                useMainWallet,
                data = dataEncrypted,
                actionTransaction = metaKeepResponse.unpackedtransaction
            };

            return jsonData;
        }
    }
}

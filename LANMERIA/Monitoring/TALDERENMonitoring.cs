using System;
using LANMERIA.Communication;
using LANMERIA.Data;
using LANMERIA.Serializers;
using UnityEngine;
using Cysharp.Threading.Tasks;
using LANMERIA.Users;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;



namespace LANMERIA.Monitoring
{
    /// <summary>
    /// Static entry points for the SDK version check and the maintenance checks. Results go into
    /// TALDEREN's static state, except for the two methods that return a MaintenanceResponse.
    /// </summary>
    internal static class TALDERENMonitoring
    {
        // Ensure that at least this version is used for LANMERIA
        private const string SDK_MINIMUM_VERSION = "0.9.8.0";
        // On versions previous to this, allow to use, but ask for an update
        private const string SDK_NEEDS_TO_UPDATE_VERSION = SDK_MINIMUM_VERSION;
        #region SDK Version Control

        // SDK Version Control, requests the current version from the backend
        internal static async UniTask CheckSDKVersion()
        {
            try
            {

             
                Version SDKUPGRADEVERSION = new Version("0.9.8.1");
                RequestResponse<string> TALDERENRequestStatus = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>("api/currentSDKVersion", null, RestMethodType.GET, TALDERENState.GET_SDK_VERSION, true);
                if (TALDERENRequestStatus.Data != null)
                {
                    // System.Version throws on a malformed string. The catch below turns that into
                    // a logged error.
                    Version AskSDK = new Version( TALDERENRequestStatus.Data);
                    // Check if SDK version has to Update
                    if (SDKUPGRADEVERSION < new Version(SDK_MINIMUM_VERSION))
                    {
                        // The checks run from strictest to loosest, so a version below the minimum
                        // is Blocked even if it is also below the update threshold.
                        TALDEREN.SDKVersionState = SDKVersionState.Blocked;
                    }
                    else if (SDKUPGRADEVERSION < new Version(SDK_NEEDS_TO_UPDATE_VERSION))
                    {
                        TALDEREN.SDKVersionState = SDKVersionState.HasToUpdate;
                    }
                    else
                    {
                        TALDEREN.SDKVersionState = SDKVersionState.UptoDateVersion;
                    }
                }
                else
                {
                    // A null body leaves SDKVersionState as it was.
                    TALDERENUtils.PrintError("Empty response from the Server", null, "[TALDEREN REQUEST]");
                }
            }
            catch
            {
                // Every exception here is only logged, whether from the request or from parsing a
                // version. The caller never sees it.
                TALDERENUtils.PrintError("Error when trying to get the SDK version", null, "[TALDEREN REQUEST]");
            }
        }

        #endregion

        /// <summary>
        /// Requests the API Endpoint, Logouts the user if we are in maintenance mode
        /// </summary>
        /// <returns></returns>
        internal static async UniTask RequestIsSDKInMaintenance()
        {
            // A maintenance lookup runs only when the root call fails or throws. A successful root
            // call makes no second request.
            try
            {
                //Calling root endpoint should throw errors if we are in maintenance mode
                RequestResponse<string> TALDERENRequestStatus = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>("", null, RestMethodType.GET, TALDERENState.GET_API, true);

                if (!TALDERENRequestStatus.Success)
                {
                    //Something went wrong calling the root endpoint
                    //Check for other  responses
                    await CheckMaintenanceStatus();
                }
            }
            catch
            {
                // default to checking maintenance status, TALDERENRequesterHandler sometimes failed
                await CheckMaintenanceStatus();
            }
        }

        /// <summary>
        /// This is only triggered where there is an error from the api endpoint call
        /// </summary>
        /// <returns></returns>
        private static async UniTask CheckMaintenanceStatus()
        {
            // This logout passes ignoreBackendReport false. It sets neither MaintenanceState nor
            // the icon, unlike GetMaintenanceState with LogoutSDK set.
            switch (await GetMaintenanceState())
            {
                case MaintenanceResponse.TALDERENDown:
                    var DownSession = TALDEREN.GetActiveUserSession();
                    if (DownSession != null)
                    {
                        DownSession.Logout(logoutState =>
                        {
                        }, "TALDEREN Offline", ignoreBackendReport: false);
                        TALDERENUtils.PrintError("TALDEREN is on Offline!", null, "[TALDEREN MAINTENANCE]");
                    }
                    else
                    {
                        TALDERENUtils.PrintError("Error trying to get the Current User on Request Maintenance!", null, "[TALDEREN MAINTENANCE]");
                    }
                    break;
                case MaintenanceResponse.TALDERENMaintenance:
                    var Session = TALDEREN.GetActiveUserSession();
                    if (Session != null)
                    {
                        Session.Logout(logoutState =>
                        {
                        }, "TALDEREN Maintenance", ignoreBackendReport: false);
                        TALDERENUtils.PrintError("TALDEREN is on Maintenance!", null, "[TALDEREN MAINTENANCE]");
                    }
                    else
                    {
                        TALDERENUtils.PrintError("Error trying to get the Current User on Request Maintenance!", null, "[TALDEREN MAINTENANCE]");
                    }
                    break;

                // An isOnline result lands here: the root call failed, but the maintenance
                // endpoint reported no outage.
                default:
                    TALDERENUtils.PrintError("Unknow ERROR on Request Maintenance!", null, "[TALDEREN MAINTENANCE]");
                    break;
            }
        }



        /// <summary>
        /// Check if the SDK is In Maintenance 
        /// One use only : the Scanqr to log user or connect socket
        ///Important : This function only logs out the SDK when LogoutSDK is set.
        /// </summary>
        internal static async UniTask<MaintenanceResponse> isSDKInMaintenance(bool LogoutSDK = false)
        {

            // The last argument is false here, while RequestIsSDKInMaintenance passes true for the
            // same endpoint.
            RequestResponse<string> TALDERENRequestStatus = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>("", null, RestMethodType.GET, TALDERENState.GET_API, false);

            // A successful root call returns isOnline without asking the maintenance endpoint.
            if (TALDERENRequestStatus.Success)
            {
                return MaintenanceResponse.isOnline;
            }
            else
            {
                // LogoutSDK is passed on, so a logout happens only when the caller asked for it.
                return await GetMaintenanceState(LogoutSDK);
            }
        }

        ///<summary>
        ///The type MaintenanceResponse has 3 states!:
        ///->isOnline             ==> All Good, TALDEREN is online
        ///->TALDERENDown             ==> TALDEREN is offline
        ///->TALDERENMaintenance      ==> TALDEREN is on Maintenance Mode. Means updating or restart the server..  
        /// </summary>
        internal static async UniTask<MaintenanceResponse> GetMaintenanceState(bool LogoutSDK = false)
        {
            try
            {
                // Yields an HTTP status code, or -1 when no status was obtained.
                int Response = await TALDERENRequesterHandler.Instance.CreateSimpleRequestStatusCode("maintenance/");

                if (Response != -1)
                {
                    switch (Response)
                    {
                        // Status 500 means down and 503 means maintenance. Any other code, 200 and
                        // 404 included, counts as online.
                        case 500:
                            if (LogoutSDK)
                            {

                                // The state is set before the session lookup, so it holds even
                                // when no user is logged in.
                                TALDEREN.MaintenanceState = MaintenanceResponse.TALDERENDown;
                                var DownSession = TALDEREN.GetActiveUserSession();
                                if (DownSession != null)
                                {

                                    DownSession.Logout(logoutState =>
                                    {
                                        // The icon updates only inside the logout callback, so
                                        // with no active session the icon is left alone.
                                        TALDERENIconHandler.TALDERENIconStateHandler.Invoke(MaintenanceResponse.TALDERENDown);
                                    }, "TALDEREN Offline", ignoreBackendReport: true);

                                }
                            }
                            return MaintenanceResponse.TALDERENDown;
                        case 503:
                            if (LogoutSDK)
                            {
                                TALDEREN.MaintenanceState = MaintenanceResponse.TALDERENMaintenance;
                                var Session = TALDEREN.GetActiveUserSession();
                                if (Session != null)
                                {
                                    Session.Logout(logoutState =>
                                    {
                                        TALDERENIconHandler.TALDERENIconStateHandler.Invoke(MaintenanceResponse.TALDERENMaintenance);
                                    }, "TALDEREN Maintenance", ignoreBackendReport: true);
                                  
                                }
                            }
                            return MaintenanceResponse.TALDERENMaintenance;
                        default:
                            return MaintenanceResponse.isOnline;

                    }
                }
                else
                {
                    // Getting no status at all counts as down, but it never logs the user out,
                    // even with LogoutSDK set.
                    TALDERENUtils.PrintError("Error when tring to get Maintenance State", null, "");
                    return MaintenanceResponse.TALDERENDown;
                }



            }
            catch
            {
                // An exception counts as online, so a failing lookup never logs the player out.
                return MaintenanceResponse.isOnline;
            }
        }

        /// <summary>
        /// The order of values is isOnline, TALDERENDown, TALDERENMaintenance. Any code that stores
        /// these as integers depends on it.
        /// </summary>
        public enum MaintenanceResponse
        {
            isOnline, TALDERENDown, TALDERENMaintenance
        }

        /// <summary>
        /// The values run from most to least restrictive.
        /// </summary>
        public enum SDKVersionState
        {
            Blocked, HasToUpdate, UptoDateVersion
        }
    }




}

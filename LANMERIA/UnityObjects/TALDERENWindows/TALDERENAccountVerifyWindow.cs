/*
 * Prompts the user to verify their account and, if they accept, asks the server to resend the
 * verification email to the user's address. SetUserInformation puts the address in the subtitle
 * and then wires the permission callback through SetVerifyButton. A declined prompt does nothing.
 * An accepted one awaits ResendEmail and shows any non-empty text it returns as a warning.
 * ResendEmail posts the email as JSON and returns the response data, falling back to the error
 * message when the data is empty.
 */
using System;
using Cysharp.Threading.Tasks;
using LANMERIA.Communication;
using LANMERIA.Data;
using LANMERIA.Serializers;
using LANMERIA.Users;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LANMERIA.UnityObjects.TALDERENWindows
{
    internal class TALDERENAccountVerifyWindow : TALDERENPermissionWindow
    {
        internal void SetUserInformation(TALDERENUser user)
        {
            SetSubtitle("<b>To grab your rewards, please verify your account. </b>" +
                        "\r\nOnce you select VERIFY, we'll send a confirmation email to:\r\n" + user.Email);

            SetVerifyButton(user);
        }

        internal void SetVerifyButton(TALDERENUser user)
        {
            SetPermissionCallback(async isAccepted =>
            {
                if (isAccepted == false)
                {
                    return;
                }

                // ResendEmail yields an empty string when the result is null or the request
                // throws, so those cases show no warning.
                await ResendEmail(user).ContinueWith(message =>
                {
                    if (string.IsNullOrEmpty(message) == false)
                    {
                        QUDOUI.Warn(message, null, false);
                    }
                });
            });
        }

        internal async UniTask<string> ResendEmail(TALDERENUser user)
        {
            var bodyContent = new
            {
                email = user.Email,
            };
            try
            {
                var result = await TALDERENRequesterHandler.Instance.CreateRequestAsync<string>(
                    "/auth/verification/resend",
                    TALDERENJson.Serialize(bodyContent),
                    RestMethodType.POST, TALDERENState.OTHER, true);
                if (result != null)
                {
                    // Data takes precedence: the error message is returned only when Data is null
                    // or empty, so a response carrying both shows Data.
                    if (!string.IsNullOrEmpty(result.Data))
                        return result.Data;
                    return result.ErrorMessage;
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, and execution falls through to the empty-string return
                // below.
                TALDERENUtils.PrintError("Error when trying to Resend Email | Error Message : " + ex.Message, null,
                    "[TALDEREN REQUEST]");
            }

            return "";
        }

        public struct ResendEmailResult
        {
            public bool Success;
            public string Message;
        }
    }
}

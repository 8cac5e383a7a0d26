using System;
using System.Collections.Generic;
using System.Web;
using UnityEngine;

namespace LANMERIA.UnityObjects.TALDERENListeners
{
    /// <summary>
    /// Mobile end of the wallet callback: the wallet reopens the game through its URL scheme
    /// ("lanmeria...://action/{name}?..."), and the values are handed on as the desktop listener
    /// does.
    /// </summary>
    internal class QUDOURIListener : MonoBehaviour
    {
        private void OnEnable() => Application.deepLinkActivated += OnDeepLinkActivated;

        private void OnDisable() => Application.deepLinkActivated -= OnDeepLinkActivated;

        private void OnDeepLinkActivated(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || uri.Host != "action")
                return;

            var values = new Dictionary<string, string>();
            var query = HttpUtility.ParseQueryString(uri.Query);
            foreach (string key in query.AllKeys)
            {
                if (key != null)
                    values[key] = query[key];
            }

            TALDERENHttpListener.OnWalletCallback(uri.AbsolutePath.Trim('/'), values);
        }
    }
}

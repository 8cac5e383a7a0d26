/*
 * Runs a small local HTTP server on port 8168 that receives the wallet's answer and dispatches it
 * by action name. SetupForCallback opens the listener and starts Listen, an async loop that takes
 * one request at a time. For each request the loop replies with a short plain-text page, collects
 * the values from the query string and body, and passes them to OnWalletCallback. The mobile
 * deep-link listener calls the same OnWalletCallback, so both platforms share the dispatch.
 * Closing the listener in OnDestroy makes the pending wait throw, which ends the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web;
using LANMERIA.Wallets;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace LANMERIA.UnityObjects.TALDERENListeners
{
    /// <summary>
    /// Desktop and editor end of the wallet callback: the signing requests built with
    /// "http://localhost:8168/action/{name}" as callback are answered here, and their values are
    /// handed to TALDERENAnchor.
    /// </summary>
    internal class TALDERENHttpListener : MonoBehaviour
    {
        private const string CALLBACK_PREFIX = "http://localhost:8168/";
        private const string SIGNED_ACTION = "signed";
        private const string LOGIN_ACTION = "login";

        private HttpListener _listener;

        /// <summary>
        /// Starts listening for the wallet callback, unless it already listens.
        /// </summary>
        internal void SetupForCallback()
        {
            // A listener that exists but has stopped is replaced by a new one rather than
            // restarted.
            if (_listener != null && _listener.IsListening)
                return;

            try
            {
                _listener = new HttpListener();
                _listener.Prefixes.Add(CALLBACK_PREFIX);
                // If the prefix cannot be taken, for example because another process holds the
                // port, Start throws and the error is logged; no callback will then be received.
                _listener.Start();
                Listen(_listener);
            }
            catch (Exception e)
            {
                TALDERENUtils.PrintError("Could not listen for the wallet callback: " + e.Message, this, TALDERENUtils.TALDERENLogIdentifier.TALDEREN_HTTP);
            }
        }

        /// <summary>
        /// Hands a wallet callback ("signed" or "login" with its values) to the wallet bridge.
        /// </summary>
        internal static void OnWalletCallback(string action, Dictionary<string, string> values)
        {
            switch (action)
            {
                case SIGNED_ACTION:
                    TALDERENAnchor.OnAnchorSigned(values);
                    break;
                case LOGIN_ACTION:
                    // A missing key leaves the out value null, and null is passed on.
                    values.TryGetValue("sa", out var accountName);
                    values.TryGetValue("link_key", out var publicKey);
                    TALDERENAnchor.OnAnchorLogin(accountName, publicKey);
                    break;
                default:
                    TALDERENUtils.PrintWarning("Unknown wallet callback: " + action, null, TALDERENUtils.TALDERENLogIdentifier.TALDEREN_HTTP);
                    break;
            }
        }

        private async void Listen(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // The listener was stopped.
                    return;
                }

                string path = context.Request.Url.AbsolutePath.Trim('/');
                Dictionary<string, string> values = ReadValues(context.Request);

                // The reply is sent and the response closed before dispatching, so the browser
                // gets its page without waiting for the wallet bridge's handler.
                byte[] page = Encoding.UTF8.GetBytes("You can now return to the game.");
                context.Response.ContentType = "text/plain; charset=utf-8";
                context.Response.OutputStream.Write(page, 0, page.Length);
                context.Response.Close();

                // Paths outside "action/" get the page but are not dispatched; "/action/signed/"
                // trims to "action/signed" and gives the action "signed".
                if (path.StartsWith("action/"))
                    OnWalletCallback(path.Substring("action/".Length), values);
            }
        }

        /// <summary>
        /// The values come in the query string or, for a background callback, as a JSON object in
        /// the body.
        /// </summary>
        private static Dictionary<string, string> ReadValues(HttpListenerRequest request)
        {
            var values = new Dictionary<string, string>();
            var query = HttpUtility.ParseQueryString(request.Url.Query);
            foreach (string key in query.AllKeys)
            {
                // A query part without "=" comes back with a null key and is skipped.
                if (key != null)
                    values[key] = query[key];
            }

            if (!request.HasEntityBody)
                return values;

            string body;
            using (var reader = new StreamReader(request.InputStream, request.ContentEncoding))
                body = reader.ReadToEnd();

            try
            {
                // Body values overwrite query values with the same name; numbers and objects are
                // stored as their JSON text.
                foreach (var property in JObject.Parse(body).Properties())
                    values[property.Name] = property.Value.Type == JTokenType.String ? (string)property.Value : property.Value.ToString();
            }
            catch (Exception e)
            {
                // A body that is not a JSON object is logged, and the query values alone are
                // returned.
                TALDERENUtils.PrintError("Invalid wallet callback body: " + e.Message, null, TALDERENUtils.TALDERENLogIdentifier.TALDEREN_HTTP);
            }

            return values;
        }

        private void OnDestroy()
        {
            if (_listener != null && _listener.IsListening)
                _listener.Close();
        }
    }
}

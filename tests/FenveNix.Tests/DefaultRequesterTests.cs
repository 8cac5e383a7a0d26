/*
 * Checks one login round trip of DefaultRequester against a local HttpListener. The test picks a
 * free loopback port, registers SDK settings that point at it if the project has none, and serves
 * a single request on a background task. That task records what arrived and answers with a JSON
 * envelope and a session cookie. The test then checks the parsed response and the stored cookie.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using LANMERIA;
using LANMERIA.Communication;
using LANMERIA.Data;
using UnityEngine;
using Xunit;

namespace FenveNix.Tests
{
    public class DefaultRequesterTests
    {
        [Fact]
        public async Task RequestReadsTheEnvelopeAndTheSessionCookie()
        {
            // The port is found before the listener starts, so the prefix and the settings agree
            // on it.
            int port = FreePort();
            using var listener = new HttpListener();
            listener.Prefixes.Add($"http://127.0.0.1:{port}/");
            listener.Start();
            EnsureSettings(port);

            string method = null, path = null, body = null;
            // The handler serves exactly one context, so the request below must be the only one
            // sent to this port.
            Task serve = Task.Run(async () =>
            {
                HttpListenerContext context = await listener.GetContextAsync();
                method = context.Request.HttpMethod;
                path = context.Request.Url.AbsolutePath;
                using (var reader = new StreamReader(context.Request.InputStream))
                    body = reader.ReadToEnd();

                // The envelope's account_name is what the assertion reads back as
                // Data.AccountName.
                byte[] reply = Encoding.UTF8.GetBytes("{\"success\":true,\"errorMessage\":\"\",\"data\":{\"username\":\"player\",\"account_name\":\"player12345\"}}");
                // The assertion expects the requester to keep this value under
                // SESSION_COOKIE_NAME.
                context.Response.Headers.Add("Set-Cookie", "connect.sid=s3ss10n; Path=/; HttpOnly");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(reply, 0, reply.Length);
                context.Response.Close();
            });

            RequestResponse<GenericUserRefresh> response = await new DefaultRequester().CreateRequestAsync<GenericUserRefresh>(
                $"http://127.0.0.1:{port}/api/auth/login", "{\"username\":\"player\"}", RestMethodType.POST, TALDERENState.LOGGING_IN, false);
            // Awaiting the handler makes its captured method, path and body visible before the
            // assertions, and surfaces any exception it threw.
            await serve;

            Assert.Equal("POST", method);
            Assert.Equal("/api/auth/login", path);
            Assert.Equal("{\"username\":\"player\"}", body);
            Assert.True(response.Success, response.ErrorMessage);
            Assert.Equal(200, response.StatusCode);
            Assert.Equal("player12345", response.Data.AccountName);
            Assert.Equal("s3ss10n", response.Cookies[DefaultRequester.SESSION_COOKIE_NAME]);
        }

        /// <summary>
        /// The SDK reads its settings once; without a settings asset of the project, the CUSTOM
        /// backend of this test is registered.
        /// </summary>
        private static void EnsureSettings(int port)
        {
            // A settings asset already in the project takes precedence, and the registration below
            // is skipped.
            if (Resources.Load<TextAsset>("LANMERIABuildSettings") != null)
                return;

            string settings = "{\"SelectedEnv\":2,\"CustomDomain\":\"127.0.0.1:" + port + "/api\",\"Game\":{\"AppName\":\"FenveNix\",\"AppID\":\"test-app\"}}";
            // The asset's text is the Base64 of the JSON, not the JSON itself.
            Resources.Register("LANMERIABuildSettings", () => new TextAsset(Convert.ToBase64String(Encoding.UTF8.GetBytes(settings))));
        }

        private static int FreePort()
        {
            // Binding to port 0 lets the system choose an unused port, which is read back and then
            // released.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }
    }
}

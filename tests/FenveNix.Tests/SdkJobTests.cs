/*
 * Drives the SDK's login, session, achievement, highscore, bug-report, display-name, transfer and
 * restore calls from xunit facts. Frames are pumped on the test thread so the SDK's main-thread
 * continuations actually run. Each fact calls Start first, which installs the main thread, logs
 * out leftover sessions, registers the two generated users once per process and clears the shared
 * log buffer; Dispose uninstalls the main thread afterwards. Until is the core wait that Wait,
 * Login and Logout build on, and several facts check captured log lines because some calls answer
 * only by logging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using FenveNix.Host;
using LANMERIA;
using LANMERIA.Communication;
using LANMERIA.Data;
using LANMERIA.Encryptation.Types;
using LANMERIA.Exceptions;
using LANMERIA.Users;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace FenveNix.Tests
{
    /// <summary>
    /// The SDK's jobs, from its own calls, against the server stand-in (stubs/server, started by tests/run on
    /// LANMERIA_PORT; the shipped settings name the same port). The game has no "identifier" key, so the
    /// calls that need the game's signature stop at "game not registered".
    /// </summary>
    public class SdkJobTests : IDisposable
    {
        /// <summary>
        /// Both users share this password; the wrong-password checks use a different value so the
        /// refusal path is reached.
        /// </summary>
        private const string Password = "Passw0rd";
        /// <summary>
        /// The random ten-character suffix keeps the names unique per process, so repeated runs
        /// against the same server do not collide at registration.
        /// </summary>
        private static readonly string A = "a" + Guid.NewGuid().ToString("N").Substring(0, 10);
        private static readonly string B = "b" + Guid.NewGuid().ToString("N").Substring(0, 10);
        /// <summary>
        /// Captured log text; every read and write locks on the list itself.
        /// </summary>
        private static readonly List<string> Logs = new List<string>();
        /// <summary>
        /// Static because xunit creates a new instance per fact, while registration and the log
        /// handler must happen only once per process.
        /// </summary>
        private static bool _registered;

        /// <summary>
        /// Makes the test's thread the main thread (set inside the test, where xunit's own context would otherwise
        /// catch the SDK's async calls), ends a session a failed test left, registers the two users once and
        /// starts the test's log.
        /// </summary>
        private static void Start()
        {
            // Must come first, because the logout and registration below wait on frames run on
            // this thread.
            Engine.InstallMainThread();
            // ToArray copies the sessions because Logout removes entries while this loop runs; a
            // null session list yields an empty array.
            foreach (TALDERENUser left in TALDEREN.ActiveSessions?.ToArray() ?? Array.Empty<TALDERENUser>())
                Logout(left);
            if (!_registered)
            {
                // Hooked up inside the registration guard so the handler is added once and lines
                // are not captured twice.
                Application.logMessageReceived += (text, stack, type) => { lock (Logs) Logs.Add(text); };
                foreach (string name in new[] { A, B })
                {
                    bool? done = null;
                    // done stays null until the callback fires; Until waits for a value, then
                    // Assert.True fails if it is false.
                    TALDERENLogin.Register(name, Password, name + "@example.com", null, "", true, true, false, false, (ok, e) => done = ok);
                    Until(() => done.HasValue);
                    Assert.True(done);
                }
                _registered = true;
            }
            // Clearing after registration means Logged only sees lines written during the current
            // fact.
            lock (Logs) Logs.Clear();
        }

        /// <summary>
        /// Pairs with InstallMainThread in Start; xunit disposes each fact's instance after it
        /// runs.
        /// </summary>
        public void Dispose() => Engine.UninstallMainThread();

        /// <summary>Runs frames (the SDK continues on the main thread) until the condition holds.</summary>
        internal static void Until(Func<bool> done, int seconds = 30)
        {
            // The deadline defaults to 30 seconds from now.
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!done() && DateTime.UtcNow < end)
            {
                // The condition is checked before each frame, so one that already holds runs no
                // frame; otherwise one frame runs, then a 5 ms sleep.
                Engine.RunFrame();
                Thread.Sleep(5);
            }
            // Rechecked after the loop so a timeout fails with "timed out", while a condition met
            // on the last frame still passes.
            Assert.True(done(), "timed out");
        }

        internal static T Wait<T>(Task<T> task)
        {
            Until(() => task.IsCompleted);
            // GetResult rethrows the task's own exception, not an AggregateException, which lets
            // Assert.Throws match TALDERENException in the login fact.
            return task.GetAwaiter().GetResult();
        }

        /// <summary>
        /// Faults are not observed here; a failed task simply ends the wait.
        /// </summary>
        private static void Wait(Task task) => Until(() => task.IsCompleted);

        private static bool Logged(string text) { lock (Logs) return Logs.Any(l => l.Contains(text)); }

        private static TALDERENUser Login(string name)
        {
            TALDERENUser user = Wait(TALDERENLogin.LoginAsync(name, Password).AsTask());
            // Login can resolve before the game data loads, so this also waits for initialization
            // and a positive game balance before callers read game lists.
            Until(() => TALDEREN.Initialized && TALDERENGame.GameBalance > 0);
            return user;
        }

        private static void Logout(TALDERENUser user)
        {
            bool? done = null;
            user.Logout(ok => done = ok, "test done");
            // Waits both for the callback and for removal from ActiveSessions, so the next Start
            // or Login sees no stale session.
            Until(() => done.HasValue && !TALDEREN.ActiveSessions.Contains(user));
        }

        [Fact]
        public void LoginOpensTheSessionAndAWrongPasswordIsRefused()
        {
            Start();
            var refused = Assert.Throws<TALDERENException>(() => Wait(TALDERENLogin.LoginAsync(A, "Wr0ngpass").AsTask()));
            Assert.Equal("Wrong username or password", refused.Message);

            TALDERENUser user = Login(A);
            Assert.True(user.LoggedIn);
            Assert.Equal(A, user.Username);
            Assert.Same(user, TALDEREN.GetActiveUserSession());
            Logout(user);
        }

        [Fact]
        public void InitFillsTheGameInfoAndLists()
        {
            Start();
            TALDERENUser user = Login(A);
            Assert.Equal("FenveNix", TALDERENGame.GameInfo.Name);
            Assert.Equal("FenveNix", Wait(TALDERENTelegram.GetGameInfo().AsTask()).Name);
            // Fixed counts from the server's game data: 12 achievements, 25 highscores and 25
            // leaderboards.
            Assert.Equal(12, TALDERENGame.Achievements.Count);
            Assert.Equal(25, TALDERENGame.Highscores.Count);
            Assert.Equal("extraslot", TALDERENGame.Products.Single().Alias);
            Assert.Equal(25, TALDERENGame.Leaderboards.Count);
            Assert.True(TALDERENGame.HasBugReportEnabled);
            Assert.Contains("UI", TALDEREN.BugCategories);
            Assert.True(TALDERENGame.GameBalance > 0);
            Logout(user);
        }

        [Fact]
        public void GiveAchievementStopsAtGameNotRegistered()
        {
            Start();
            TALDERENUser user = Login(A);
            int answers = 0;
            // Called twice so the counter shows that neither call ever answers.
            user.GiveAchievement("qudotutorial", (ok, reward) => answers++);
            user.GiveAchievement("qudotutorial", (ok, reward) => answers++);
            // Without the game's signature the callback is not called, so the log line is the only
            // sign the call finished.
            Until(() => Logged("To send Achievements the game needs to be registered!"));

            // The forced full update reloads the user, so HasAchievement reflects the server
            // rather than local state.
            Wait(user.FullUpdate(true).AsTask());
            Assert.Equal(0, answers);
            Assert.False(user.HasAchievement("qudotutorial"));
            Logout(user);
        }

        [Fact]
        public void SubmitHighscoreIsQueuedAndTheLeaderboardHasNoUnsignedScore()
        {
            Start();
            TALDERENUser user = Login(A);
            (bool ok, double score)? answer = null;
            user.SubmitHighscore("lvl1high", 1234, (ok, score) => answer = (ok, score));
            // The score is only queued, so the callback fires at once with ok and the submitted
            // value, and is checked without Until.
            Assert.Equal((true, 1234d), answer);

            Logout(user); // the queued scores are sent at logout
            Until(() => Logged("To send Highscores the game needs to be registered!"));
            // Reloading the leaderboards makes GetLeaderboard read the server's current entries.
            Wait(TALDERENGame.GetGameLeaderboardsAsync().AsTask());
            Assert.DoesNotContain(TALDERENGame.GetLeaderboard("lvl1high"), e => e.Username == A);
        }

        [Fact]
        public void ReportBugWithAScreenshotStopsAtGameNotRegistered()
        {
            Start();
            TALDERENUser user = Login(A);
            // The 8 by 8 texture gives the report a screenshot to upload.
            var report = new BugReportContent { BugTitle = "Wheel", Description = "The wheel floats", Category = "UI", ImageUpload = new Texture2D(8, 8) };
            int answers = 0;
            user.ReportBug(report, (ok, error) => answers++);
            Until(() => Logged("To report a bug the game needs to be registered!"));
            Assert.Equal(0, answers);

            BugReported[] reports = null;
            // reports stays null until the callback; an empty array shows nothing reached the
            // server.
            user.GetBugsReported(r => reports = r);
            Until(() => reports != null);
            Assert.Empty(reports);
            Logout(user);
        }

        [Fact]
        public void DisplayNameChanges()
        {
            Start();
            TALDERENUser user = Login(A);
            (bool ok, string error)? answer = null;
            // A wrong password must answer (false, "Wrong password") and leave the name unchanged.
            user.ChangeDisplayName("Wrong Pass", "Wr0ngpass", (ok, error) => answer = (ok, error));
            Until(() => answer.HasValue);
            Assert.Equal((false, "Wrong password"), answer);

            answer = null;
            // Five characters after the prefix keep the new name unique per run.
            user.ChangeDisplayName("Driver " + A.Substring(1, 5), Password, (ok, error) => answer = (ok, error));
            Until(() => answer.HasValue);
            Assert.True(answer.Value.ok, answer.Value.error);
            // Refresh reloads the user, so DisplayName shows the server's value.
            Assert.True(Wait(user.Refresh().AsTask()));
            Assert.Equal("Driver " + A.Substring(1, 5), user.DisplayName);
            Logout(user);
        }

        [Fact]
        public void SendTALDERENIsRefusedWithZeroBalanceAndToOneself()
        {
            Start();
            // B logs in only to read its account name, then logs out so A holds the only session.
            TALDERENUser other = Login(B);
            string otherAccount = other.AccountName;
            Logout(other);

            TALDERENUser user = Login(A);
            var answers = new List<bool>();
            // New users hold zero balance, so this transfer fails and only logs; answers stays
            // empty.
            user.SendTALDEREN(otherAccount, 1, "gift", ok => answers.Add(ok));
            Until(() => Logged($"Error when sending TALDEREN to {otherAccount}"));
            Assert.Empty(answers);

            // Sending to oneself answers once with false and logs the self-send exception's
            // message.
            user.SendTALDEREN(user.AccountName, 1, "to me", ok => answers.Add(ok));
            Until(() => Logged(new TALDERENSendToSelfException().Message));
            Assert.Equal(new[] { false }, answers);

            Wait(user.FullUpdate(true).AsTask());
            // The history can still be null right after the full update, hence the extra wait.
            Until(() => user.TransactionHistory != null);
            Assert.Empty(user.TransactionHistory);
            Assert.Equal(0, user.Balance);
            Logout(user);
        }

        [Fact]
        public void LogoutEndsTheSessionOnTheServer()
        {
            Start();
            TALDERENUser user = Login(B);
            // The cookie is kept so it can be replayed after logout.
            SessionCookie cookie = user.UserCookie;
            Logout(user);

            Assert.Null(TALDEREN.GetActiveUserSession());
            Assert.False(TALDERENUserCookieEncrypt.RetrieveUserCookiePrefs().ContainsKey(user.AccountName));
            // The ended session's cookie is sent directly; "Not logged in" shows the server
            // dropped the session, not only the client.
            var refresh = Wait(DefaultRequester.SendEnvelopeAsync<GenericUserRefresh>("profile/current_user_lite", null, RestSharp.Method.GET,
                TALDERENState.REFRESHING_USER, cookie).AsTask());
            Assert.Equal("Not logged in", refresh.ErrorMessage);
        }

        [Fact]
        public void SessionIsRestoredOnASecondStart()
        {
            Start();
            TALDERENUser first = Login(A);
            // The first run ends without logging out: only the saved cookie outlives it.
            Engine.Quit();
            // Emptying the session list leaves only the saved cookie for the restore to use.
            TALDEREN.ActiveSessions.Clear();

            TALDERENUser restored = null;
            Exception error = null;
            // The account name selects which saved cookie is restored.
            TALDERENLogin.RestoreSession((u, e) => (restored, error) = (u, e), first.AccountName);
            Until(() => restored != null || error != null);
            Assert.Null(error);
            Assert.NotSame(first, restored);
            Assert.Equal(A, restored.Username);
            // An equal ConnectSID shows the saved cookie was reused rather than a new login made.
            Assert.Equal(first.UserCookie.ConnectSID, restored.UserCookie.ConnectSID);
            Logout(restored);
        }

        [Fact]
        public void ASavedSessionTheServerNoLongerKnowsIsDroppedAtItsFailedRestore()
        {
            Start();
            // Cleared first so the cookie saved next is the only one.
            TALDERENUserCookieEncrypt.ClearUserCookiesPrefs();
            TALDERENUserCookieEncrypt.SaveUserCookie(A, new SessionCookie { CookieFieldName = DefaultRequester.SESSION_COOKIE_NAME, ConnectSID = "s%3Aended" });

            Exception error = null;
            // No account name is given, so the restore works from whatever session is saved.
            TALDERENLogin.RestoreSession((u, e) => error = e, null);
            Until(() => error != null);
            // A second wait, since the saved session may be dropped after the error callback
            // fires.
            Until(() => !TALDERENLogin.HasSavedSession);
        }

        [Fact]
        public void GarageOnASecondStartRestoresTheSessionThroughTheLoginButton()
        {
            Start();
            TALDERENUserCookieEncrypt.ClearUserCookiesPrefs(); // a new player: the first start has no saved session
            Login(A);
            Engine.Quit();
            TALDEREN.ActiveSessions.Clear();

            // The scenes are registered before loading the first one by name.
            Scenes.Register();
            SceneManager.LoadScene(Scenes.First, LoadSceneMode.Additive);
            // The newest garage's (the scenes of one name share their roots here).
            var login = SceneManager.GetSceneByName(Scenes.First).GetRootGameObjects().Last(root => root.name == "LoginController").GetComponent<LoginController>();
            // The login controller restores the saved session on its own; this waits until it
            // holds a user.
            Until(() => login.getCurrentTalderenUser() != null);
            TALDERENUser restored = TALDEREN.GetActiveUserSession();
            Assert.Same(restored, login.getCurrentTalderenUser());
            Assert.Equal(A, restored.Username);
            // The login button's label shows the restored user's display name.
            Assert.Equal(restored.DisplayName, GameObject.Find("TALDERENLoginButton/usernameText").GetComponent<TMP_Text>().text);
            Logout(restored);
        }
    }
}

/*
 * Shared setup for every test class. The first constructor starts the Portal on a free loopback
 * port, routes WWW traffic to it through the proxy environment variable and creates the Game
 * object with its GameBehaviour. Every constructor then clears what earlier tests left behind:
 * open web views, saved login prefs, the static login user and the Google Plus sign-in. It then
 * reruns Init, so each test begins with test domains, English, US and logging on. Because portal,
 * game and the client are static, the assembly attribute makes the tests run one at a time.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GardeVio;
using GardeVio.Common;
using PortalStandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GardeVio.Tests
{
    /// <summary>
    /// The game's part: a scene object, the portal stand-in on loopback reached through the engine
    /// stand-in's proxy setting, and Client.Init for the test domains. Each test starts signed out.
    /// </summary>
    public abstract class Game
    {
        /// <summary>
        /// AppId shows up as ClientAppID in the page URLs the tests check.
        /// </summary>
        public const string AppId = "1001";
        /// <summary>
        /// Secret is the AES key for the stored prefs, and the tests decrypt with the same value.
        /// </summary>
        public const string Secret = "0123456789abcdef0123456789abcdef";
        protected static Portal portal;
        protected static GameObject game;

        protected Game()
        {
            if (portal == null)
            {
                // Binding port 0 lets the OS choose a free port. The listener is stopped right
                // away so the Portal can take that port.
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                int port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                portal = new Portal(Path.Combine(AppContext.BaseDirectory, "portal.json"));
                portal.Start(port);
                // WWW reads this variable to reach the portal. LoginFailsOffline clears it to cut
                // that route.
                Environment.SetEnvironmentVariable(WWW.ProxyVariable, "http://127.0.0.1:" + port);
                game = new GameObject("Game");
                game.AddComponent<GameBehaviour>();
            }
            UniWebView view;
            while ((view = UnityEngine.Object.FindObjectOfType<UniWebView>()) != null) UnityEngine.Object.Destroy(view.gameObject);
            // These are the four prefs the login tests read or expect to be absent.
            foreach (string key in new[] { "GardeVioLastLogin", "GardeVioGuest", "GardeVioMember", "GardeVioGooglePlusLoginInfo" }) PlayerPrefs.DeleteKey(key);
            Client.loginUserInfo = new GardeVio.Entity.UserInfo();
            GooglePlus.SignOut();
            Client.instance.Init(game, AppId, Secret, false, "en", 1, "US", true);
        }

        /// <summary>
        /// The web view on screen once its page has loaded.
        /// </summary>
        protected static UniWebView LoadedPage()
        {
            UniWebView view = null;
            // The loop waits until a view exists and also has a current URL. The view is captured
            // inside the lambda so it can be returned.
            Assert.True(Player.RunUntil(() => (view = UnityEngine.Object.FindObjectOfType<UniWebView>()) != null && view.currentUrl != null));
            return view;
        }

        /// <summary>
        /// Registers a member by email and returns its login reply.
        /// </summary>
        protected static string[] NewMember(string email)
        {
            Outcome login = Outcome.Login();
            GardeVio.Entity.Common member = new GardeVio.Entity.Common();
            // Type "5" with an email address registers an email member. Register gets null
            // callbacks, so the reply is caught through the login callbacks.
            member.UserType = "5";
            member.UserEmail = email;
            Client.instance.Register(member, null, null);
            return login.Succeeds().ExtraValue.Split('|');
        }

        /// <summary>
        /// Runs a login call with no route to the portal and returns the failure it ends in.
        /// </summary>
        protected static SPGResult LoginFailsOffline(Action call)
        {
            // The proxy value is saved before it is cleared, and the finally block restores it
            // even when Fails throws, so later tests can reach the portal again.
            string proxy = Environment.GetEnvironmentVariable(WWW.ProxyVariable);
            Environment.SetEnvironmentVariable(WWW.ProxyVariable, null);
            try
            {
                Outcome failed = Outcome.Login();
                call();
                return failed.Fails();
            }
            finally
            {
                Environment.SetEnvironmentVariable(WWW.ProxyVariable, proxy);
            }
        }

        /// <summary>
        /// Copies the signed-in user's ID, type and token into a new Common. A test can then change
        /// its fields without touching the stored login user.
        /// </summary>
        protected static GardeVio.Entity.Common LoggedIn()
        {
            GardeVio.Entity.Common data = new GardeVio.Entity.Common();
            data.UserID = Client.instance.GetLoginUserInfo().UserID;
            data.UserType = Client.instance.GetLoginUserInfo().UserType;
            data.AuthToken = Client.instance.GetLoginUserInfo().AuthToken;
            return data;
        }
    }

    public class GameBehaviour : MonoBehaviour
    {
        /// <summary>
        /// Holds only the latest message. Earlier messages are overwritten.
        /// </summary>
        public string webMessage;

        /// <summary>
        /// This method is private, yet the T3WebView2 test shows that web view messages arrive in
        /// it.
        /// </summary>
        private void OnCallbackWebView(string msg)
        {
            webMessage = msg;
        }
    }

    /// <summary>
    /// Catches the one callback a call ends in.
    /// </summary>
    public class Outcome
    {
        /// <summary>
        /// Each field stays null until its callback runs. Each one keeps only the last result.
        /// </summary>
        public SPGResult success, fail;

        public void Ok(SPGResult result)
        {
            success = result;
        }

        public void No(SPGResult result)
        {
            fail = result;
        }

        public static Outcome Login()
        {
            Outcome outcome = new Outcome();
            Client.instance.OnResponseLoginSuccess = outcome.Ok;
            Client.instance.OnResponseLoginFail = outcome.No;
            return outcome;
        }

        public SPGResult Succeeds()
        {
            // Succeeds pumps until either callback has run. If the fail callback came, it fails
            // the test and reports that result's Result and ExtraValue.
            Assert.True(Player.RunUntil(() => success != null || fail != null), "no callback");
            Assert.True(fail == null, "failed: " + fail?.Result + " " + fail?.ExtraValue);
            return success;
        }

        public SPGResult Fails()
        {
            // Fails mirrors Succeeds: if the success callback came, the test fails with that
            // ExtraValue.
            Assert.True(Player.RunUntil(() => success != null || fail != null), "no callback");
            Assert.True(success == null, "succeeded: " + success?.ExtraValue);
            return fail;
        }
    }
}

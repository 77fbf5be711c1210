/*
 * Exercises each sign-in path of the client against the local Portal that the Game base class
 * starts: guest, email member, stored login, login-page messages, Google Plus and Facebook. Each
 * test attaches an Outcome to the login callbacks before it makes the call. It then blocks on
 * Succeeds or Fails, which pump the player until one of the two callbacks fires. A login reply
 * arrives as a pipe-separated ExtraValue. Field 2 matches GetLoginUserInfo().UserID and field 5
 * matches UserKey. Field 4 carries the type code, and field 3 is compared between two logins of
 * the same member.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using com.jalritix.T3GooglePlus;
using GardeVio.Common;
using Prime31;
using UnityEngine;
using Xunit;

namespace GardeVio.Tests
{
    public class ClientLoginTests : Game
    {
        [Fact]
        public void InitPicksTheDomainsAndTheDevicesOs()
        {
            // With the fourth argument true and an empty language and location, the client must
            // choose the domains that have no "test" prefix and report "US" as the location.
            Client.instance.Init(game, AppId, Secret, true, "", 1, "", false);
            Assert.Equal("api.gameportal.example", Client.instance.GetApiDomain());
            Assert.Equal("app.gameportal.example", Client.instance.GetAppDomain());
            Assert.Equal((int)OS.Android, Client.instance.GetOS());
            Assert.Equal("US", Client.instance.GetLocation());
            // Init can run again on the same instance, and the later call replaces the domains.
            // The base constructor depends on this to reset the client before every test.
            Client.instance.Init(game, AppId, Secret, false, "en", 1, "US", false);
            Assert.Equal("testapi.gameportal.example", Client.instance.GetApiDomain());
        }

        [Fact]
        public void GuestRegistersOnceAndSignsInAgainAsTheStoredGuest()
        {
            // GuestRegisterLogin takes no callbacks, so its reply can only be caught through the
            // login callbacks that Outcome.Login attaches.
            Outcome first = Outcome.Login();
            Client.instance.GuestRegisterLogin();
            string[] guest = first.Succeeds().ExtraValue.Split('|');
            Assert.Equal("4", guest[4]);
            Assert.Equal(guest[2], Client.instance.GetLoginUserInfo().UserID);

            Outcome logOut = new Outcome();
            // LogOut clears the user ID but keeps the GardeVioGuest pref. Because of that, the
            // second GuestRegisterLogin must sign in as the same guest, with the same field 2, and
            // must not create a new one.
            Client.instance.LogOut(logOut.Ok, logOut.No);
            Assert.Equal("", Client.instance.GetLoginUserInfo().UserID);
            Assert.True(PlayerPrefs.HasKey("GardeVioGuest"));

            Outcome again = Outcome.Login();
            Client.instance.GuestRegisterLogin();
            Assert.Equal(guest[2], again.Succeeds().ExtraValue.Split('|')[2]);
        }

        [Fact]
        public void RegisterStoresTheMemberAndMemberCheckRefusesAnotherToken()
        {
            string[] member = NewMember("register@example.com");
            Assert.Equal("GardeVioMember", PlayerPrefs.GetString("GardeVioLastLogin"));
            Assert.Equal(member[5], Client.instance.GetLoginUserInfo().UserKey);
            // The stored member is the whole login reply, pipe-joined and then AES-ECB encrypted
            // with Secret. Decrypting it must give the same fields back.
            Assert.Equal(string.Join("|", member), AES.Decrypt(PlayerPrefs.GetString("GardeVioMember"), Secret, CipherMode.ECB));

            GardeVio.Entity.Common data = LoggedIn();
            // A token the portal never issued makes MemberCheck fail with "11", and the stored
            // member pref is removed as well.
            data.AuthToken = "not-issued";
            Outcome check = new Outcome();
            Client.instance.MemberCheck(data, check.Ok, check.No);
            Assert.Equal("11", check.Fails().Result);
            Assert.False(PlayerPrefs.HasKey("GardeVioMember"));

            Outcome unknownType = Outcome.Login();
            // UserType "7" is a type that Register does not accept. Register gets null callbacks,
            // so its "10" failure must arrive through the login-fail callback.
            data.UserType = "7";
            Client.instance.Register(data, null, null);
            Assert.Equal("10", unknownType.Fails().Result);
        }

        [Fact]
        public void LoginAuthCheckPassesUntilLogOutThenReportsOne()
        {
            NewMember("auth@example.com");
            Outcome check = new Outcome();
            Client.instance.LoginAuthCheck(check.Ok, check.No);
            Assert.Equal("0", check.Succeeds().Result);

            Outcome logOut = new Outcome();
            // LogOut answers "0" and removes both the member pref and the last-login pref. After
            // that, LoginAuthCheck reports "1" through its fail callback.
            Client.instance.LogOut(logOut.Ok, logOut.No);
            Assert.Equal("0", logOut.success.Result);
            Assert.False(PlayerPrefs.HasKey("GardeVioMember"));
            Assert.False(PlayerPrefs.HasKey("GardeVioLastLogin"));

            Outcome after = new Outcome();
            Client.instance.LoginAuthCheck(after.Ok, after.No);
            Assert.Equal("1", after.Fails().Result);
        }

        [Theory]
        [InlineData("login", "loginInfo")]
        [InlineData("register", "registerInfo")]
        public void LoginPageMessageSignsTheMemberIn(string path, string arg)
        {
            string[] member = NewMember(path + "@example.com");
            // Signing out removes GardeVioLastLogin, so Login shows the page and does not go
            // straight to the stored member.
            Client.instance.LogOut(r => { }, r => { });
            Outcome login = Outcome.Login();
            Client.instance.Login();
            UniWebView page = LoadedPage();
            // The page URL carries AppId as ClientAppID and the "en" language set by the base
            // Init.
            Assert.StartsWith("http://testapp.gameportal.example/Default.aspx?ClientAppID=1001&language=en", page.currentUrl);
            page.Navigate("uniwebview://" + path + "?" + arg + "=" + Uri.EscapeDataString(string.Join("|", member)));
            Assert.Equal(member[2], login.Succeeds().ExtraValue.Split('|')[2]);
            Assert.Null(UnityEngine.Object.FindObjectOfType<UniWebView>());
        }

        [Fact]
        public void LoginPageGooglePlusIosMessageGoesToTheGooglePlusDelegate()
        {
            Outcome login = new Outcome();
            // A loginGooglePlusIos message is routed to OnResponseGooglePlusLoginSuccess, and the
            // raw GooglePlusWebInfo value becomes ExtraValue.
            Client.instance.OnResponseGooglePlusLoginSuccess = login.Ok;
            Client.instance.Login();
            LoadedPage().Navigate("uniwebview://loginGooglePlusIos?GooglePlusWebInfo=ios-account");
            Assert.Equal("ios-account", login.Succeeds().ExtraValue);
        }

        [Fact]
        public void LoginWithAStoredLoginGoesStraightToMemberCheck()
        {
            // NewMember leaves a last-login pref in place, so Login signs this member in without
            // opening any web view.
            string[] member = NewMember("stored@example.com");
            Outcome login = Outcome.Login();
            Client.instance.Login();
            Assert.Null(UnityEngine.Object.FindObjectOfType<UniWebView>());
            Assert.Equal(member[3], login.Succeeds().ExtraValue.Split('|')[3]);
        }

        [Fact]
        public void LoginPageClosedOrNotLoadedFails()
        {
            Outcome closed = Outcome.Login();
            Client.instance.Login();
            // Closing the login page ends in "-100". With no proxy route the page never loads, and
            // Login ends in "-99".
            LoadedPage().ClickCloseButton();
            Assert.Equal("-100", closed.Fails().Result);

            Assert.Equal("-99", LoginFailsOffline(() => Client.instance.Login()).Result);
        }

        [Fact]
        public void GooglePlusDirectLoginRegistersTheAccountAndALaterLoginReusesItsMember()
        {
            // deviceAccounts fixes the account that the Google Plus activity reports.
            GooglePlusActivity.deviceAccounts = new List<string> { "direct@gmail.com" };
            UnityEngine.Object.Destroy(GameObject.Find("GooglePlusObj"));
            Outcome first = Outcome.Login();
            Client.instance.GooglePlusDirectLogin();
            string[] member = first.Succeeds().ExtraValue.Split('|');
            // The first login stores the account and the new user ID, pipe-joined and encrypted,
            // under GardeVioGooglePlusLoginInfo. A later plain Login must sign the same member in
            // without a page.
            Assert.Equal("direct@gmail.com|" + member[2], AES.Decrypt(PlayerPrefs.GetString("GardeVioGooglePlusLoginInfo"), Secret, CipherMode.ECB));

            Outcome again = Outcome.Login();
            Client.instance.Login();
            Assert.Equal(member[3], again.Succeeds().ExtraValue.Split('|')[3]);
        }

        [Fact]
        public void LoginPageGooglePlusMessageSignsTheDeviceAccountIn()
        {
            GooglePlusActivity.deviceAccounts = new List<string> { "page@gmail.com" };
            Outcome login = Outcome.Login();
            Client.instance.Login();
            // The googleplus message signs in the device account, and the reply's type field is
            // "5".
            LoadedPage().Navigate("uniwebview://loginSnsAuth?loginSnsInfo=googleplus");
            Assert.Equal("5", login.Succeeds().ExtraValue.Split('|')[4]);
        }

        [Fact]
        public void ResponseGoogleLoginRegistersTheDecodedAccount()
        {
            byte[] id = Encoding.UTF8.GetBytes("native@gmail.com");
            byte[] token = Encoding.UTF8.GetBytes("native-token");
            Outcome login = Outcome.Login();
            // The arguments are a status code followed by a length and UTF-8 bytes for the account
            // ID, then for the token. The decoded ID is registered and stored just as in the
            // direct login.
            Client.instance.ResponseGoogleLogin(0, id.Length, id, token.Length, token);
            string[] member = login.Succeeds().ExtraValue.Split('|');
            Assert.Equal("native@gmail.com|" + member[2], AES.Decrypt(PlayerPrefs.GetString("GardeVioGooglePlusLoginInfo"), Secret, CipherMode.ECB));

            byte[] offline = Encoding.UTF8.GetBytes("offline@gmail.com");
            Assert.Equal("-99", LoginFailsOffline(() => Client.instance.ResponseGoogleLogin(0, offline.Length, offline, token.Length, token)).Result);
        }

        [Fact]
        public void LoginPageFacebookMessageSignsTheDevicesFacebookUserIn()
        {
            // deviceUser is the profile JSON that the Facebook combo hands back. When it is set to
            // null, the same page message ends in "-100".
            FacebookCombo.deviceUser = "{\"id\":\"fb-1\",\"name\":\"Fb Player\",\"email\":\"fb@example.com\",\"gender\":\"male\"}";
            Outcome login = Outcome.Login();
            Client.instance.Login();
            LoadedPage().Navigate("uniwebview://loginSnsAuth?loginSnsInfo=facebook");
            string[] member = login.Succeeds().ExtraValue.Split('|');
            Assert.Equal(member[2], Client.instance.GetLoginUserInfo().UserID);

            FacebookCombo.deviceUser = null;
            Client.instance.LogOut(r => { }, r => { });
            Outcome failed = Outcome.Login();
            Client.instance.Login();
            LoadedPage().Navigate("uniwebview://loginSnsAuth?loginSnsInfo=facebook");
            Assert.Equal("-100", failed.Fails().Result);
        }
    }
}

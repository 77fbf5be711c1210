/*
 * Checks the client's building blocks one at a time: AES against a fixed cipher text, the T3WWW
 * HTTP helper, both web view wrappers, the Facebook profile parser, IAPProduct's price split and
 * DebugLog. Asynchronous parts are awaited with Player.RunUntil, which pumps the engine until the
 * condition holds. Web view messages are observed through GameBehaviour.webMessage on the shared
 * game object.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using GardeVio.Common;
using UnityEngine;
using Xunit;

namespace GardeVio.Tests
{
    public class ComponentTests : Game
    {
        [Fact]
        public void AesIsThePortalProtocolsAes256EcbWithPkcs7()
        {
            // The cipher text was made by openssl enc -aes-256-ecb with the secret's bytes as key.
            Assert.Equal("rcPOxqwitVx+e+xVJcXb5SonFyD14L4OBiXztxeMdR4=", AES.Encrypt("{\"UserType\":\"4\"}", Secret, CipherMode.ECB));
            // Decrypting the same cipher text must give back the original JSON exactly.
            Assert.Equal("{\"UserType\":\"4\"}", AES.Decrypt("rcPOxqwitVx+e+xVJcXb5SonFyD14L4OBiXztxeMdR4=", Secret, CipherMode.ECB));
        }

        [Fact]
        public void T3WWWGetsPostsAndReportsErrors()
        {
            string got = null, posted = null, error = null;
            new T3WWW(game.GetComponent<GameBehaviour>(), text => got = text, e => error = e).Get("http://testapp.gameportal.example/App/AppMainEventGetPar.aspx?ClientAppID=1001");
            new T3WWW(game.GetComponent<GameBehaviour>(), text => posted = text, e => error = e).Post("http://testapp.gameportal.example/App/AppMainEventGetPar.aspx", new System.Collections.Generic.Dictionary<string, string> { { "ClientAppID", "1002" } });
            // The Get and the Post run side by side and are awaited together.
            Assert.True(Player.RunUntil(() => got != null && posted != null));
            Assert.Equal("EV100|EV200", got);
            // For app 1002 the page answers with an empty body. That counts as success, not as an
            // error.
            Assert.Equal("", posted);
            new T3WWW(game.GetComponent<GameBehaviour>(), text => got = text, e => error = e).Get("http://testapp.gameportal.example/Missing.aspx");
            Assert.True(Player.RunUntil(() => error != null));
            // A page the portal does not know reaches the error callback as the status line "404
            // Not Found".
            Assert.Equal("404 Not Found", error);
        }

        [Fact]
        public void T3WebviewIsVisibleOnceLoadedAndNotOnceClosed()
        {
            T3Webview view = T3Webview.Instantiate(game);
            bool closed = false;
            view._delegateClose = () => closed = true;
            view.url = "http://testapp.gameportal.example/Default.aspx";
            view.Load();
            // Load returns before the page arrives, so the view becomes visible only after frames
            // are pumped.
            Assert.False(view.IsVisible());
            Assert.True(Player.RunUntil(() => view.IsVisible()));
            // ClickCloseButton runs _delegateClose at once, and the view is hidden and its "web"
            // object removed.
            view.ClickCloseButton();
            Assert.True(closed);
            Assert.False(view.IsVisible());
            Assert.Null(GameObject.Find("web"));
        }

        [Fact]
        public void T3WebView2LoadsAPageAndHandsPageMessagesToItsParent()
        {
            GameBehaviour parent = game.GetComponent<GameBehaviour>();
            T3WebView2 web = new GameObject("web2").AddComponent<T3WebView2>();
            web.Init(game);
            WebViewObject native = GameObject.Find("WebViewObject").GetComponent<WebViewObject>();
            Assert.True(native.visible);
            web.SetMargin(new Rect(10.7f, 20, 30, 40));
            // The margins reach the native view as whole numbers. A left margin of 10.7 becomes
            // 10, so fractions are dropped rather than rounded.
            Assert.Equal(new[] { 10, 20, 30, 40 }, native.margins);
            web.LoadURL("http://testapp.gameportal.example/App/AppMainEvent.aspx", "eventpostKey=EV100");
            Assert.True(Player.RunUntil(() => parent.webMessage == T3WebView2.MSG_PageFinished));
            // The native view's messages reach the parent through OnCallbackWebView: first the
            // page-finished message, then the close message.
            native.Send(T3WebView2.MSG_ClickCloseButton);
            Assert.Equal(T3WebView2.MSG_ClickCloseButton, parent.webMessage);
            // Term terminates the native view and removes the WebViewObject game object.
            web.Term();
            Assert.True(native.terminated);
            Assert.Null(GameObject.Find("WebViewObject"));
        }

        [Fact]
        public void FacebookProfileBecomesEmailNameGenderIdAndPicture()
        {
            SPGResult success = null, fail = null;
            GardeVio.Facebook.instance.OnResponseFBLoginSuccess = r => success = r;
            GardeVio.Facebook.instance.OnResponseFBLoginFail = r => fail = r;
            GardeVio.Facebook.instance.completionMyinfoHandler(null, "{\"id\":\"42\",\"name\":\"Jane Q Doe\",\"gender\":\"Female\"}");
            // The reply is email|name|gender|id|picture. The name loses its spaces ("Jane Q Doe"
            // becomes "JaneQDoe"), "Female" becomes 2, and the email is left empty because the
            // JSON has none. The picture URL is built from the id.
            Assert.Equal("|JaneQDoe|2|42|https://graph.facebook.com/42/picture?type=large", success.ExtraValue);

            // An error with no result goes to the fail callback with "-99".
            GardeVio.Facebook.instance.completionMyinfoHandler("graph error", null);
            Assert.Equal("-99", fail.Result);
        }

        [Theory]
        [InlineData("US$0.99", "US$", "0.99")]
        [InlineData("₩1,200", "₩", "1,200")]
        [InlineData("", "", "")]
        public void IAPProductSplitsThePriceAtItsFirstDigit(string storePrice, string symbol, string price)
        {
            IAPProduct product = new IAPProduct(new GoogleSkuInfo { productId = "gem_100", price = storePrice });
            Assert.Equal(symbol, product.currencySymbol);
            Assert.Equal(price, product.price);
        }

        [Fact]
        public void DebugLogWritesOnlyWithLoggingOn()
        {
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                // Logging is on because the base constructor called Init with its last argument
                // true. The Init call that follows turns it off.
                DebugLog.Log("logged line");
                Client.instance.Init(game, AppId, Secret, false, "en", 1, "US", false);
                DebugLog.Log("silent line");
            }
            finally
            {
                // Console output is restored in the finally block so later tests write to the real
                // console again.
                Console.SetOut(console);
            }
            Assert.Contains("logged line", output.ToString());
            Assert.DoesNotContain("silent line", output.ToString());
        }
    }
}

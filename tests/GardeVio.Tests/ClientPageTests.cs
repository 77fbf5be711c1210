using System;
using System.IO;
using System.Text.RegularExpressions;
using ImageVideoContactPicker;
using UnityEngine;
using Xunit;

namespace GardeVio.Tests
{
    public class ClientPageTests : Game
    {
        [Theory]
        [InlineData("en")]
        [InlineData("ko")]
        public void AgreementLoadsTheShippedPageWhoseAgreeLinkAgrees(string language)
        {
            // The language chooses which shipped AppAgreement_<language>.html is loaded from the
            // asset folder, and the view must be shown.
            Client.instance.Init(game, AppId, Secret, false, language, 1, "KR", true);
            Outcome agree = new Outcome();
            Client.instance.Agreement(agree.Ok, agree.No);
            UniWebView page = LoadedPage();
            Assert.EndsWith("AppAgreement_" + language + ".html", page.currentUrl);
            Assert.True(page.shown);
            string html = File.ReadAllText(Path.Combine(UniWebView.androidAssetFolder, "www", "AppAgreement_" + language + ".html"));
            page.Navigate(Regex.Match(html, "href=\"(uniwebview://[^\"]+)\"").Groups[1].Value);
            Assert.Equal("0", agree.Succeeds().Result);
        }

        [Fact]
        public void AgreementClosedOrNotLoadedFails()
        {
            Outcome closed = new Outcome();
            Client.instance.Agreement(closed.Ok, closed.No);
            LoadedPage().ClickCloseButton();
            Assert.Equal("-100", closed.Fails().Result);

            string folder = UniWebView.androidAssetFolder;
            // Pointing the static asset folder at the "missing" subfolder makes the page load fail
            // with "-99". The finally block restores the folder because every later test shares
            // it.
            UniWebView.androidAssetFolder = Path.Combine(folder, "missing");
            try
            {
                Outcome failed = new Outcome();
                Client.instance.Agreement(failed.Ok, failed.No);
                Assert.Equal("-99", failed.Fails().Result);
            }
            finally
            {
                UniWebView.androidAssetFolder = folder;
            }
        }

        [Fact]
        public void EventBannerShowsEachEventThenTheNoticeAsEachIsClosed()
        {
            Outcome events = new Outcome();
            Client.instance.GetEventBanner(events.Ok, events.No);
            // The event pages open in this order, followed by the notice page. Success must not be
            // reported until the last page is closed.
            foreach (string page in new[] { "AppMainEvent.aspx?eventpostKey=EV100", "AppMainEvent.aspx?eventpostKey=EV200", "EventNoticeMain.aspx?ClientAppID=1001" })
            {
                UniWebView view = LoadedPage();
                Assert.Contains(page, view.currentUrl);
                Assert.Null(events.success);
                view.ClickCloseButton();
            }
            Assert.Equal("0", events.Succeeds().Result);
            // GetEventParams opens the first event page again.
            Client.instance.GetEventParams();
            Assert.Contains("eventpostKey=EV100", LoadedPage().currentUrl);

            // For app 1002 the portal's event-parameter page returns an empty body, as the T3WWW
            // test shows, and the banner call fails with "-99".
            Client.instance.Init(game, "1002", "fedcba9876543210", false, "en", 1, "US", true);
            Outcome none = new Outcome();
            Client.instance.GetEventBanner(none.Ok, none.No);
            Assert.Equal("-99", none.Fails().Result);
        }

        [Fact]
        public void UserPageReportsItsMessages()
        {
            NewMember("spot@example.com");
            GardeVio.Entity.Common user = LoggedIn();
            Outcome spot = new Outcome();
            Client.instance.OpenSpot(user, spot.Ok, spot.No);
            UniWebView page = LoadedPage();
            // The user page URL is built from the FORUM page name and the signed-in member's ID
            // and token.
            Assert.Contains("pageName=FORUM&userID=" + user.UserID + "&authToken=" + user.AuthToken, page.currentUrl);
            // A message name the client has no special handling for is passed back as the success
            // ExtraValue, here openShop.
            page.Navigate("uniwebview://openShop?item=7");
            Assert.Equal("openShop", spot.Succeeds().ExtraValue);

            foreach (string deleteResult in new[] { "Success", "Fail" })
            {
                Outcome deleted = new Outcome();
                Client.instance.OnResponseMemberDeleteSuccess = deleted.Ok;
                Client.instance.OpenSpot(user, spot.Ok, spot.No);
                LoadedPage().Navigate("uniwebview://DeleteAccount?DeleteResult=" + deleteResult);
                // Both results reach OnResponseMemberDeleteSuccess: "0" for Success and "-99" for
                // Fail. That is why only the success field is read.
                Assert.Equal(deleteResult == "Success" ? "0" : "-99", deleted.success.Result);
            }

            Outcome closed = new Outcome();
            Client.instance.OpenSpot(user, closed.Ok, closed.No);
            LoadedPage().ClickCloseButton();
            Assert.Equal("-100", closed.Fails().Result);
        }

        [Fact]
        public void DataTransferPageGivesTheTransferInfo()
        {
            NewMember("transfer@example.com");
            Outcome transfer = new Outcome();
            Client.instance.OpenDataTransfer(LoggedIn(), transfer.Ok, transfer.No);
            UniWebView page = LoadedPage();
            Assert.Contains("pageName=DATATRANS", page.currentUrl);
            page.Navigate("uniwebview://datatransferauth?transferInfo=T-123");
            Assert.Equal("T-123", transfer.Succeeds().ExtraValue);
            Assert.Equal("0", transfer.success.Result);

            Outcome empty = new Outcome();
            Client.instance.OpenDataTransfer(LoggedIn(), empty.Ok, empty.No);
            // An empty transferInfo still calls the success callback, but with Result "-99".
            LoadedPage().Navigate("uniwebview://datatransferauth?transferInfo=");
            Assert.Equal("-99", empty.Succeeds().Result);
        }

        [Fact]
        public void UploadMediaFileSendsThePickedImage()
        {
            string image = Path.Combine(Path.GetTempPath(), "gardevio-profile.png");
            // The file holds six bytes, so the reply's ExtraValue takes the form result|file
            // name|byte count.
            File.WriteAllBytes(image, new byte[] { 137, 80, 78, 71, 0, 255 });
            AndroidPicker.pickedImage = image;
            Outcome upload = new Outcome();
            Client.instance.UploadMediaFile(upload.Ok, upload.No);
            Assert.Equal("0|gardevio-profile.png|6", upload.Succeeds().ExtraValue);
            // The portal keys uploads by file name and must hold exactly the bytes on disk.
            Assert.Equal(File.ReadAllBytes(image), portal.uploads["gardevio-profile.png"]);

            // A picked path with no file behind it ends in "-99".
            AndroidPicker.pickedImage = image + ".missing";
            Outcome missing = new Outcome();
            Client.instance.UploadMediaFile(missing.Ok, missing.No);
            Assert.Equal("-99", missing.Fails().Result);
        }

        [Fact]
        public void UserPageUploadMediaMessageUploadsTheProfileImage()
        {
            string image = Path.Combine(Path.GetTempPath(), "gardevio-spot.png");
            File.WriteAllBytes(image, new byte[] { 1, 2, 3 });
            AndroidPicker.pickedImage = image;
            NewMember("upload@example.com");
            Outcome upload = new Outcome();
            // An UploadMedia message from the user page reports through the OnResponseUpload
            // callbacks. OpenSpot's own callbacks get empty lambdas here.
            Client.instance.OnResponseUploadSuccess = upload.Ok;
            Client.instance.OnResponseUploadFail = upload.No;
            Client.instance.OpenSpot(LoggedIn(), (r) => { }, (r) => { });
            LoadedPage().Navigate("uniwebview://UploadMedia?pageName=profile");
            Assert.Equal("0|gardevio-spot.png|3", upload.Succeeds().ExtraValue);
        }
    }
}

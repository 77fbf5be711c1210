using System;
using System.Collections.Generic;
using System.Globalization;
using com.jalritix.T3GooglePlus;
using UnityEngine;
using Xunit;

namespace GardeVio.Tests
{
    public class ClientGameTests : Game
    {
        [Fact]
        public void CheckInspectReportsWhetherTheGameIsUnderInspection()
        {
            Outcome open = new Outcome();
            Client.instance.CheckInspect(open.Ok, open.No);
            // With the setup the Game base gives, the check answers "0".
            Assert.Equal("0", open.Succeeds().Result);

            // The second and third Init differ only in the key argument: the first is expected to
            // report the inspection message with "1", the other to be refused with "-99".
            Client.instance.Init(game, "1002", "fedcba9876543210", false, "en", 1, "US", true);
            Outcome inspection = new Outcome();
            Client.instance.CheckInspect(inspection.Ok, inspection.No);
            Assert.Equal("1|Under maintenance until 06:00 UTC", inspection.Succeeds().ExtraValue);

            Client.instance.Init(game, "1002", "0123456789abcdef", false, "en", 1, "US", true);
            Outcome refused = new Outcome();
            Client.instance.CheckInspect(refused.Ok, refused.No);
            Assert.Equal("-99", refused.Fails().Result);
        }

        [Fact]
        public void GameRegisterKeepsTheCharacterName()
        {
            NewMember("game@example.com");
            GardeVio.Entity.Common data = LoggedIn();
            data.CharacterName = "Hero";
            Outcome register = new Outcome();
            Client.instance.GameRegister(data, register.Ok, register.No);
            // The answer echoes the character name sent with the register call.
            Assert.Equal("0|Hero", register.Succeeds().ExtraValue);
        }

        [Fact]
        public void DevicePushSetUpAndCancelReachThePortal()
        {
            NewMember("push@example.com");
            Outcome setUp = new Outcome();
            Client.instance.DevicePushSetUp("push-token-1", setUp.Ok, setUp.No);
            // Set-up echoes the token; cancelling answers "cancelled".
            Assert.Equal("0|push-token-1", setUp.Succeeds().ExtraValue);
            Outcome cancel = new Outcome();
            Client.instance.DevicePushCancel(cancel.Ok, cancel.No);
            Assert.Equal("0|cancelled", cancel.Succeeds().ExtraValue);
        }

        [Fact]
        public void CurrentUTCTimeIsThePortalsTimeNow()
        {
            Outcome time = new Outcome();
            Client.instance.CurrentUTCTime(time.Ok, time.No);
            // The time comes as "yyyy-MM-dd HH:mm:ss", parsed invariantly, and must lie within 5
            // seconds either way of this machine's UTC clock.
            DateTime now = DateTime.ParseExact(time.Succeeds().ExtraValue, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            Assert.InRange((DateTime.UtcNow - now).TotalSeconds, -5, 5);
        }

        [Fact]
        public void DeviceGoogleAccountGivesTheDevicesAccountsOrMinusOne()
        {
            // Two device accounts come back joined by '|'; an empty list gives result "-1".
            GooglePlusActivity.deviceAccounts = new List<string> { "a@gmail.com", "b@gmail.com" };
            Outcome accounts = new Outcome();
            Client.instance.DeviceGoogleAccount(accounts.Ok, accounts.No);
            Assert.Equal("a@gmail.com|b@gmail.com", accounts.success.ExtraValue);

            GooglePlusActivity.deviceAccounts = new List<string>();
            Outcome none = new Outcome();
            Client.instance.DeviceGoogleAccount(none.Ok, none.No);
            Assert.Equal("-1", none.fail.Result);
        }

        [Fact]
        public void GooglePlayGamesCallsReachThePluginAndQuestsComeBack()
        {
            GooglePlusActivity.deviceAccounts = new List<string> { "games@gmail.com" };
            UnityEngine.Object.Destroy(GameObject.Find("GooglePlusObj"));
            Outcome login = Outcome.Login();
            Client.instance.GooglePlusDirectLogin();
            login.Succeeds();

            Client.instance.UnlockAchievement("ach-first");
            Client.instance.IncrementAchievement("ach-steps", 3);
            // Increments add up per achievement: 3 + 2 = 5, checked below.
            Client.instance.IncrementAchievement("ach-steps", 2);
            Client.instance.SubmitScoreLeaderBoard("lb-main", 900);
            Client.instance.SubmitEvent("ev-kill", 4);
            // shown holds only the last view opened, so it is checked after each show call.
            Client.instance.ShowLeaderBoard("lb-main");
            Assert.Equal("leaderboard lb-main", GooglePlusActivity.shown);
            Client.instance.ShowAllLeaderBoards();
            Assert.Equal("leaderboards", GooglePlusActivity.shown);
            Client.instance.ShowAchievements();
            Assert.Equal("achievements", GooglePlusActivity.shown);
            Assert.Contains("ach-first", GooglePlusActivity.unlocked);
            Assert.Equal(5, GooglePlusActivity.increments["ach-steps"]);
            Assert.Equal(900, GooglePlusActivity.scores["lb-main"]);
            Assert.Equal(4, GooglePlusActivity.events["ev-kill"]);

            Outcome accepted = new Outcome();
            // The Ok callback is passed to ShowQuests, and AcceptQuest stands for the user
            // accepting one; the quest id comes back as ExtraValue.
            Client.instance.ShowQuests(accepted.Ok);
            Assert.Equal("quests", GooglePlusActivity.shown);
            GooglePlusActivity.AcceptQuest("quest-7");
            Assert.Equal("quest-7", accepted.Succeeds().ExtraValue);

            Outcome completed = new Outcome();
            // Completion arrives through this response property, so it is set before CompleteQuest
            // is raised.
            Client.instance.OnResponseQuestCompletedSuccess = completed.Ok;
            GooglePlusActivity.CompleteQuest("100 gems");
            Assert.Equal("100 gems", completed.Succeeds().ExtraValue);
        }
    }
}

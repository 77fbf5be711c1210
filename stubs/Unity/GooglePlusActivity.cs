/*
 * Stand-in for the Java Google+ / Google Play games plugin (not its code; no Google service is
 * reached), reached through AndroidJavaObject by its Java class name. The device's Google accounts
 * are the setting deviceAccounts; the first one is the account that signs in. What the game
 * unlocks, increments, scores and counts is kept so that a run can read it. Replies go by name to
 * the GameObject named at Init, on a later frame. Two user actions of its own: AcceptQuest and
 * CompleteQuest.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.jalritix.T3GooglePlus
{
    public class GooglePlusActivity
    {
        public static List<string> deviceAccounts = new List<string>();
        public static readonly HashSet<string> unlocked = new HashSet<string>();
        public static readonly Dictionary<string, int> increments = new Dictionary<string, int>();
        public static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
        public static readonly Dictionary<string, int> events = new Dictionary<string, int>();
        public static string shown;

        /// <summary>
        /// The account that signed in and has not signed out: the next Init signs it in silently.
        /// </summary>
        private static string signedIn;
        private static string objectName;
        private string account;
        private string token;

        public void Init(string objectName)
        {
            GooglePlusActivity.objectName = objectName;
            if (signedIn != null) Connect(signedIn);
            else Reply("onConnectionFailed", "");
        }

        public void Release()
        {
        }

        public bool IsConnected()
        {
            return account != null;
        }

        public string GetAccountName()
        {
            return account ?? "";
        }

        public string GetAccessToken()
        {
            return token ?? "";
        }

        public void SignIn()
        {
            if (deviceAccounts.Count > 0) Connect(deviceAccounts[0]);
            else Reply("onConnectionFailed", "");
        }

        public void SignOut()
        {
            account = token = signedIn = null;
            Reply("onDisconnected", "");
        }

        public void Disconnect()
        {
            SignOut();
        }

        public void ShowAchievements()
        {
            shown = "achievements";
        }

        public void UnlockAchievement(string achievementID)
        {
            unlocked.Add(achievementID);
        }

        public void IncrementAchievement(string achievementID, int numSteps)
        {
            int steps;
            increments.TryGetValue(achievementID, out steps);
            increments[achievementID] = steps + numSteps;
        }

        public void ShowLeaderBoard(string leaderboardID)
        {
            shown = "leaderboard " + leaderboardID;
        }

        public void ShowAllLeaderBoards()
        {
            shown = "leaderboards";
        }

        public void SubmitScoreLeaderBoard(string leaderboardID, long score)
        {
            scores[leaderboardID] = score;
        }

        public void ShowQuests()
        {
            shown = "quests";
        }

        public void SubmitEvent(string eventID, int incrementAmount)
        {
            int count;
            events.TryGetValue(eventID, out count);
            events[eventID] = count + incrementAmount;
        }

        public string GetDeviceGoogleAccounts()
        {
            return string.Join("|", deviceAccounts);
        }

        /// <summary>
        /// User action: the player accepts a quest in the quest screen.
        /// </summary>
        public static void AcceptQuest(string questId)
        {
            Reply("onQuestAccepted", questId);
        }

        /// <summary>
        /// User action: a quest is completed, with its reward.
        /// </summary>
        public static void CompleteQuest(string reward)
        {
            Reply("onQuestCompleted", reward);
        }

        private void Connect(string name)
        {
            account = signedIn = name;
            token = Guid.NewGuid().ToString("N");
            Reply("onConnected", name);
        }

        private static void Reply(string method, string message)
        {
            Player.UnitySendMessage(objectName, method, message);
        }
    }
}

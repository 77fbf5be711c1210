/*
 * Wraps a native Android plugin object so the game can sign players in and out, show and update
 * achievements, leaderboards and quests, and submit events, all through static methods. Init must
 * run first: it builds the persistent GameObject that carries this component, creates the plugin
 * and hands it that object's name. Until then every call does nothing, and getters return an empty
 * string or false. Results come back through the private lower-case handlers, which raise the
 * matching static events for any subscribers.
 */
using UnityEngine;
using System;
using GardeVio;

public class GooglePlus : MonoBehaviour {

    /// <summary>
    /// Component instance on the object created by Init; calling Init again creates another object
    /// and replaces this and the plugin.
    /// </summary>
    private static GooglePlus _this = null;
    /// <summary>
    /// Shared by every static method; each one checks it for null first.
    /// </summary>
    private static AndroidJavaObject _plugin = null;

    /// <summary>
    /// Forwards to the plugin's own Release when the carrying GameObject is destroyed.
    /// </summary>
    void OnDestroy() {
        Release();
    }
	
    /// <summary>
    /// The name given here is both the GameObject's name and the argument to the plugin's Init, so
    /// the plugin knows which object to report back to.
    /// </summary>
    public static void Init(string strObjectName) {
        GameObject obj = new GameObject();
        obj.name = strObjectName;
        _this = obj.AddComponent<GooglePlus>();
        		
        // Keeps the object, and the handlers on it, alive across scene loads.
        DontDestroyOnLoad(obj);
        _plugin = new AndroidJavaObject("com.jalritix.T3GooglePlus.GooglePlusActivity");
        if (_plugin == null) return;
        _plugin.Call("Init", strObjectName);
	    Debug.Log("###### GooglePlus Init");
    }

    public static void Release() {
        if (_plugin == null) return;
        _plugin.Call("Release");
    }

    public static bool IsConnected() {
        if(_plugin == null) return false;
        return _plugin.Call<bool>("IsConnected");
    }

    public static string GetAccountName() {
        if (_plugin == null) return "";
        return _plugin.Call<string>("GetAccountName");
    }

    public static string GetAccessToken() {
        if (_plugin == null) return "";
        return _plugin.Call<string>("GetAccessToken");
    }

    public static void SignIn() {
        if (_plugin == null) return;
        _plugin.Call("SignIn");
        Debug.Log("###### Google SignIn");
    }

    public static void SignOut() {
        if (_plugin == null) return;
        _plugin.Call("SignOut");
    }

    public static void Disconnect() {
        if (_plugin == null) return;
        _plugin.Call("Disconnect");
    }

    public static void ShowAchievements() {
        if (_plugin == null) return;
        _plugin.Call("ShowAchievements");
        Debug.Log("ShowAchievements");
    }

    public static void UnlockAchievement(string achievementID) {
        if (_plugin == null) return;
        Debug.Log("achievementID : " + achievementID);
        _plugin.Call("UnlockAchievement", achievementID);
    }

    public static void IncrementAchievement(string achievementID, int numSteps) {
        if (_plugin == null) return;
        Debug.Log("IncrementAchievement : " + achievementID + " " +  numSteps);
        _plugin.Call("IncrementAchievement", achievementID, numSteps);
    }

    public static void ShowLeaderBoard(string leaderboardID) {
        if (_plugin == null) return;
        _plugin.Call("ShowLeaderBoard", leaderboardID);
        Debug.Log("ShowLeaderBoard" + leaderboardID);
    }

    public static void ShowAllLeaderBoards() {
        if (_plugin == null) return;
        _plugin.Call("ShowAllLeaderBoards");
        Debug.Log("ShowAllLeaderBoards");
    }

    public static void SubmitScoreLeaderBoard(string leaderboardID, long score) {
        if (_plugin == null) return;
        _plugin.Call("SubmitScoreLeaderBoard", leaderboardID, score);
        Debug.Log("SubmitScoreLeaderBoard" + leaderboardID + " " + score);
    }

    public static string GetDeviceGoogleAccounts() {
        if (_plugin == null) return "";
        return _plugin.Call<string>("GetDeviceGoogleAccounts");
    }

    /// <summary>
    /// These events are static, so subscribers stay attached to the class itself and are not tied
    /// to any one component instance.
    /// </summary>
    public static event Action onAccessRevokedEvent;

    public static event Action onConnectionFailedEvent;

    public static event Action<string, string> onConnectedEvent;

    public static event Action onDisconnectedEvent;

    public static event Action<string> onDeviceGoogleAccountsEvent;

    public static event Action<string> onQuestAcceptedEvent;

    public static event Action<string> onQuestCompletedEvent;

    /// <summary>
    /// The handlers below have no C# caller here; they are found by their names on the object
    /// passed to the plugin, so renaming them breaks the callbacks.
    /// </summary>
    private void onDeviceGoogleAccounts(string strAccountName) {
        Debug.Log("###### onDeviceGoogleAccounts");
        
        if (onDeviceGoogleAccountsEvent != null) onDeviceGoogleAccountsEvent(strAccountName);
    }

    private void onAccessRevoked() {
        Debug.Log("###### onAccessRevoked");
        if(onAccessRevokedEvent != null) onAccessRevokedEvent();
    }

    private void onConnectionFailed() {
        Debug.Log("###### onConnectionFailed");
        if (onConnectionFailedEvent != null) onConnectionFailedEvent();
    }

    /// <summary>
    /// Fetches the access token from the plugin at this moment and passes it to subscribers along
    /// with the account name.
    /// </summary>
    private void onConnected(string strAccountName) {
        DebugLog.Log("###### onConnected : " + strAccountName);
        if (onConnectedEvent != null) {
            Debug.Log("###### onConnected : onConnectedEvent success");
            // GetAccessToken returns an empty string if the plugin is null.
            onConnectedEvent(strAccountName, GetAccessToken());
        } else {
            Debug.Log("###### onConnected : onConnectedEvent null");
        }
    }

    private void onDisconnected() {
        Debug.Log("###### onDisconnected");
        if (onDisconnectedEvent != null) {
            Debug.Log("###### onDisconnected : onDisconnected success");
            onDisconnectedEvent();
        } else {
            Debug.Log("###### onDisconnected : onDisconnected null");
        }
    }

    public static void ShowQuests() {
        if (_plugin == null) return;
        _plugin.Call("ShowQuests");
        Debug.Log("ShowQuests");
    }

    /// <summary>
    /// Adds incrementAmount to the named event's count; quest progress then comes back through
    /// onQuestAccepted and onQuestCompleted.
    /// </summary>
    public static void SubmitEvent(string eventID, int incrementAmount) {
        if (_plugin == null) return;
        Debug.Log("SubmitEvent : " + eventID + " " + incrementAmount);
        _plugin.Call("SubmitEvent", eventID, incrementAmount);
    }

    /// <summary>
    /// The string passed in is handed to subscribers unchanged.
    /// </summary>
    private void onQuestCompleted(string questReward) {
        DebugLog.Log("###### onQuestCompleted : " + questReward);
        if (onQuestCompletedEvent != null) {
            Debug.Log("###### onQuestCompleted : success");
            onQuestCompletedEvent(questReward);
        } else {
            Debug.Log("###### onQuestCompleted : null");
        }
    }

    private void onQuestAccepted(string questId) {
        DebugLog.Log("###### onQuestAccepted : " + questId);
        if (onQuestAcceptedEvent != null) {
            Debug.Log("###### onQuestAccepted : success");
            onQuestAcceptedEvent(questId);
        } else {
            Debug.Log("###### onQuestAccepted : null");
        }
    }



}

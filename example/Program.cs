/*
 * The game's part, and no more: a scene object, Client.Init for the test domains, a guest login,
 * then the guest's balance and the portal's UTC time, running the engine stand-in's frames until
 * each callback. The app id and secret are the portal stand-in's (stubs/Server/portal.json).
 */
using System;
using GardeVio;
using GardeVio.Common;
using UnityEngine;

public class Game : MonoBehaviour
{
    private static SPGResult result;

    private static void Done(SPGResult message)
    {
        result = message;
    }

    private static SPGResult Wait(string what)
    {
        if (!Player.RunUntil(() => result != null, 30)) throw new TimeoutException(what + ": no answer");
        Console.WriteLine(what + ": Result " + result.Result + ", ExtraValue " + result.ExtraValue);
        SPGResult answer = result;
        result = null;
        return answer;
    }

    public static void Main()
    {
        GameObject game = new GameObject("Game");
        game.AddComponent<Game>();

        Client.instance.Init(game, "1001", "0123456789abcdef0123456789abcdef", false, "en", 1, "US");
        Client.instance.OnResponseLoginSuccess = Done;
        Client.instance.OnResponseLoginFail = Done;
        Client.instance.GuestRegisterLogin();
        Wait("Guest login");
        Console.WriteLine("User id: " + Client.instance.GetLoginUserInfo().UserID);

        BillingClient.instance.init("1001", "store-public-key", false);
        GardeVio.Entity.Common user = new GardeVio.Entity.Common();
        user.UserID = Client.instance.GetLoginUserInfo().UserID;
        user.UserType = Client.instance.GetLoginUserInfo().UserType;
        BillingClient.instance.BillingBalance(user, Done, Done);
        Wait("Balance");

        Client.instance.CurrentUTCTime(Done, Done);
        Wait("UTC time");
    }
}

// Stand-ins for the services that cannot be had here: the store (billing), ads, sign-in and leaderboards,
// quests, analytics and the screen recorder. Each prints what it was asked and keeps only the state that its
// callers read.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Billing stand-in. The store is not reached here: never ready, "n/a" for every price a test has not put in,
/// and Buy and Restore answer unpaid. onPurchase, handed in by the game, is called only by a test's own call.
/// </summary>
public static class eIAP
{
	public static bool ready;
	public static Dictionary<string, string> prices = new Dictionary<string, string> ();
	public static Action<string> onPurchase;

	public static string GetPrice (string product)
	{
		return prices.TryGetValue (product, out string price) ? price : "n/a";
	}

	public static void Buy (string product, bool consumable) { Debug.Log ("eIAP.Buy " + product + ": unpaid"); }
	public static void Restore () { Debug.Log ("eIAP.Restore: nothing bought"); }
}

public static class eAds
{
	public static void VideoShow () { Debug.Log ("eAds.VideoShow"); }
	public static void BannerShow (bool show) { Debug.Log ("eAds.BannerShow " + show); }
}

public static class eSocial
{
	public static void ShowUI () { Debug.Log ("eSocial.ShowUI"); }
	public static void ShowAchievementsUI () { Debug.Log ("eSocial.ShowAchievementsUI"); }
}

public static class eQuests
{
	public static void ViewQuests () { Debug.Log ("eQuests.ViewQuests"); }
}

public static class eAnalytics
{
	public static void ScreenVisit (string screen) { Debug.Log ("eAnalytics.ScreenVisit " + screen); }
}

/// <summary>
/// Screen recorder stand-in: there is no recording device, only whether a recording is primed.
/// </summary>
public static class eReplay
{
	public static bool isPrimed;

	public static void Prime () { isPrimed = true; Debug.Log ("eReplay.Prime"); }
	public static void StartRecording () { Debug.Log ("eReplay.StartRecording"); }
	public static void StopRecording () { isPrimed = false; Debug.Log ("eReplay.StopRecording"); }
}

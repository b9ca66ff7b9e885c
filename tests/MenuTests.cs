/*
 * Exercises menu navigation, settings, store, reward, cheat and replay actions by sending them
 * through Play.Do. Each check matches the printed page list in brackets, the state and coin lines,
 * and the logged service calls. Some checks rebuild the scene with Host.Build to show that a
 * setting or a purchase survives relaunch. Others step single frames with Frames to pin down when
 * timed effects happen.
 */
using System;
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	[Fact]
	public void BackGoesThroughHistoryStaysOnMainAndQuitsFromTitleOrGameOver ()
	{
		Do ("Settings");
		Assert.Equal ("[Game, Settings]", Host.Pages ());
		// Back returns to the pages shown before Settings rather than opening Main.
		Do ("Back");
		Assert.Equal ("[Title, Game]", Host.Pages ());
		// Pressing return on Main and pressing pause during play both leave Main showing.
		Do ("Main", "key return");
		Assert.Equal ("[Game, Main]", Host.Pages ());
		Do ("Start", "HowToDone", "key pause");
		Assert.Equal ("[Game, Main]", Host.Pages ());
		// Escape on the game-over page quits. Restart goes to the title without quitting, and Back
		// from the title then quits.
		Assert.Contains ("Application.Quit", Do ("GameOver", "key escape"));
		Assert.DoesNotContain ("Application.Quit", Do ("Restart"));
		Assert.Contains ("Application.Quit", Do ("Back"));
	}

	[Fact]
	public void StartShowsInstructionsThenHowToDonePlays ()
	{
		Assert.EndsWith ("[Game, Instructs] state: game\n  Coins: 0\n", Do ("Start"));
		Assert.Contains ("[Game] state: game", Do ("HowToDone"));
	}

	[Fact]
	public void TutorialAnswers ()
	{
		Assert.Contains ("[Game, Tutorial] state: game", Do ("TutorialYes"));
		Do ("TutorialToggle");
		Assert.Contains ("[Game, Main]", Do ("TutorialDone"));
		Assert.Equal (0, PlayerPrefs.GetInt ("tutorial", 1));
	}

	[Theory]
	[InlineData ("Restart")]
	[InlineData ("NoSuchAction")]
	public void RestartFadesReloadsAndShowsTitle (string action)
	{
		Do ("Start");
		string said = Do (action);
		// An unknown action name takes the same path as Restart: the banner is hidden, the screen
		// fades out, and then the title is visited, in that order.
		Assert.Matches ("(?s)BannerShow False.*ScreenVisit FadeOut.*ScreenVisit Title", said);
		Assert.Contains ("[Title, Game] state: title", said);
	}

	[Fact]
	public void GameOverFeaturesOneOfferAndArmingReplaySwapsIt ()
	{
		Do ("GameOver");
		// Game over shows exactly one offer. Forcing Replay on and pressing it primes a replay and
		// replaces Replay with another offer.
		Assert.Single (Array.FindAll (Host.game.features, f => f.activeSelf));
		foreach (GameObject feature in Host.game.features) feature.SetActive (feature.name == "Replay");
		Assert.Contains ("eReplay.Prime", Do ("Feature"));
		GameObject shown = Assert.Single (Array.FindAll (Host.game.features, f => f.activeSelf));
		Assert.NotEqual ("Replay", shown.name);
	}

	[Fact]
	public void SettingsToggleShowTheirMarksAndAreKept ()
	{
		Do ("Settings");
		// Sound starts on, so the first toggle turns it off: its mark goes and no release sound
		// plays. Turning sound back on together with tutorial and battery shows all three marks,
		// and battery sets the frame rate to 30.
		string said = Do ("SoundToggle");
		Assert.DoesNotContain ("SoundMark", said);
		Assert.DoesNotContain ("sound: release", said);
		said = Do ("SoundToggle", "TutorialToggle", "BatteryToggle");
		Assert.Contains ("sound: release", said);
		Assert.EndsWith ("  SoundMark\n  TutorialMark\n  BatteryMark\n", said);
		Assert.Equal (30, Application.targetFrameRate);
		// After the scene is rebuilt, the Settings page still shows all three marks.
		Host.Build ();
		Engine.Frame ();
		Assert.EndsWith ("  SoundMark\n  TutorialMark\n  BatteryMark\n", Do ("Settings"));
	}

	[Fact]
	public void LanguageButtonChangesTranslation ()
	{
		Assert.Contains ("[Game, Settings]", Do ("Italian"));
		// Keys without a translation come back unchanged.
		Assert.Equal ("Trova", eTranslate.Translate ("find"));
		Assert.Equal ("no_such_key", eTranslate.Translate ("no_such_key"));
	}

	[Fact]
	public void ReleaseSoundWaitsForThePressSound ()
	{
		Do ("Settings");
		// Press and release happen in the same frame, yet the release sound is held back until
		// more than 15 and at most 20 frames later.
		Host.menu.PlayButtonPress ();
		Host.menu.PlayButtonRelease ();
		string said = Do ();
		Assert.Contains ("sound: press", said);
		Assert.DoesNotContain ("sound: release", said);
		Frames (15);
		Assert.DoesNotContain ("sound: release", Do ());
		Frames (5);
		Assert.Contains ("sound: release", Do ());
	}

	[Fact]
	public void StoreAnswersUnpaidAndRestoreOpensCheatWhenHeldOrFaceDown ()
	{
		// Unpaid answers change nothing: coinDoubler stays off and ads stay on. Restore opens the
		// cheat page instead when c is held or the device lies face down.
		Assert.Contains ("eIAP.Buy com.elvonia.Dive.CoinDoubler: unpaid", Do ("CoinDoubler"));
		Assert.Contains ("eIAP.Restore", Do ("Restore"));
		Assert.False (Host.game.coinDoubler);
		Assert.True (Host.game.adsOn);
		Assert.Contains ("[Game, Cheat]", Do ("hold c", "Restore"));
		Do ("Main");
		Assert.Contains ("[Game, Cheat]", Do ("facedown", "Restore"));
	}

	[Fact]
	public void PaidCoinDoublerDoublesCoinsAndEndsAds ()
	{
		// With the doubler already paid, its button sends nothing to the store and CheatCoins
		// gives 200 rather than 100. After a rebuild the doubler is still on and ads are off.
		eIAP.onPurchase ("com.elvonia.Dive.CoinDoubler");
		Assert.DoesNotContain ("eIAP.Buy", Do ("CoinDoubler"));
		Assert.Contains ("Coins: 200", Do ("CheatCoins"));
		Host.Build ();
		Assert.True (Host.game.coinDoubler);
		Assert.False (Host.game.adsOn);
	}

	[Fact]
	public void ServicesAreReachedAndFriendCoinsShowsTheRewardIcon ()
	{
		// The services are called in the order the buttons are pressed, ending with the more-games
		// page being opened.
		string said = Do ("Leaderboard", "Achievements", "Quests", "FreeCoins", "MoreGames");
		Assert.Matches ("(?s)eSocial.ShowUI.*ShowAchievementsUI.*ViewQuests.*VideoShow.*OpenURL https://example.com/more-games", said);
		// The friend page shows the reward icon while a theme is still locked. Once every theme is
		// unlocked, the page ends at the coin line without the icon.
		Assert.EndsWith ("CharacterRewardIcon\n", Do ("FriendInvite"));
		foreach (Theme theme in Host.game.themes) theme.status = "unlocked";
		Assert.EndsWith ("[Game, FriendCoins] state: title\n  Coins: 0\n", Do ("FriendCoins"));
	}

	[Fact]
	public void RewardOnlyWhenDue ()
	{
		// A due reward gives 50 coins and opens its page. A second press from Main is not due and
		// changes nothing until CheatReward makes it due again.
		Assert.Contains ("[Game, RewardCoins] state: title\n  Coins: 50", Do ("Reward"));
		Do ("Main");
		Assert.Contains ("[Game, Main] state: title\n  Coins: 50", Do ("Reward"));
		Assert.Contains ("[Game, RewardCoins] state: title\n  Coins: 100", Do ("CheatReward", "Reward"));
	}

	[Fact]
	public void CheatsAddCoinsCountsAndClearAll ()
	{
		// CheatCoins adds 100 and CheatFreebie leaves the diver counter at 2. CheatClear zeroes
		// the coins, turns cheats off and resets the counter to 0.
		Assert.Contains ("Coins: 100", Do ("CheatCoins", "CheatFreebie", "CheatToggle"));
		Assert.Equal (2, PlayerPrefs.GetInt ("theme_diver"));
		Assert.True (Host.game.cheatsOn);
		Assert.Contains ("Coins: 0", Do ("CheatClear"));
		Assert.False (Host.game.cheatsOn);
		Assert.Equal (0, PlayerPrefs.GetInt ("theme_diver"));
	}

	[Fact]
	public void ReplayRecordsFromTheNextPageAndItsMarkFollows ()
	{
		Do ("GameOver");
		// Arming Replay does not start recording. Its mark appears after more than 25 and at most
		// 35 frames, and recording starts when the next page opens. Pressing Replay again stops
		// recording and hides the mark.
		Host.menu.DoAction ("Replay");
		Assert.DoesNotContain ("StartRecording", Do ());
		Frames (25);
		Assert.False (Host.game.replayMark.activeSelf);
		Frames (10);
		Assert.True (Host.game.replayMark.activeSelf);
		Assert.Contains ("eReplay.StartRecording", Do ("Settings"));
		Assert.Contains ("eReplay.StopRecording", Do ("Replay"));
		Assert.False (Host.game.replayMark.activeSelf);
	}
}

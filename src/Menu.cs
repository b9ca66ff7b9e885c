/*
 * Keeps one named child panel visible at a time and turns button action strings into menu changes
 * or calls on GameControl and the ads, replay, social, quests and translation helpers. MenuShow
 * hides the current panel and shows the next, recording only Title and GameOver in the history
 * that MenuBack pops. Escape, Pause and Return act as a back button. Restarts and delayed UI
 * refreshes run as coroutines timed in real time.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Menu : MonoBehaviour
{

    public AudioClip soundPress;
    public AudioClip soundRelease;

    [HideInInspector]
    public List<Transform> menus;

    private GameControl gameControl;

    private float soundTimer;

    private bool replayWanted;

    private string currentMenu = string.Empty;
	private string returnMenu = string.Empty;

	private bool ready = true;

	private float hideTimer = 10f;

    private static Dictionary<string, int> nx;

    /// <summary>
    /// Holds only Title and GameOver entries, added in Awake and MenuShow and popped by MenuBack.
    /// </summary>
    private ArrayList history = new ArrayList();
	
    void Update() {

        if (Input.GetKeyDown("escape") || Input.GetKeyDown(KeyCode.Pause) || Input.GetKeyDown(KeyCode.Return)) {

			// Ignored on Main; with no menu open the key shows Main, otherwise it goes back.
			if (currentMenu != "Main")
			{
				if (currentMenu == string.Empty)
				{
					MenuShow("Main");
				}
				else
				{
					MenuBack();
				}
			}

        }

    }

	void Awake() {

		foreach (Transform child in transform) {

			menus.Add(child);

			// Title and Game start active, with Title current and first in history; every other
			// child starts hidden.
			if (child.name == "Title") {
				child.gameObject.SetActive (true);
				currentMenu = "Title";
				history.Add (currentMenu);
			} else if (child.name == "Game") {
				child.gameObject.SetActive (true);
			} else {
				child.gameObject.SetActive (false);
            }

		}

		gameControl = (GameControl)FindObjectOfType (typeof(GameControl));

	}

	public void PlayButtonPress () {

        gameControl.SoundPlay (soundPress);
		// The real time at which the press clip ends, used to hold back the release sound.
		soundTimer = Time.realtimeSinceStartup + soundPress.length;

    }

    public void PlayButtonRelease() {

        // Example: a 0.3 s press clip started at 10.0 ends at 10.3, so a release at 10.1 plays
        // after a 0.2 s Invoke, and a release at 10.5 plays at once.
        var delay = soundTimer - Time.realtimeSinceStartup;
        if (delay > 0f)
        {
            Invoke("PlayButtonReleaseNow", delay);
        }
        else
        {
            PlayButtonReleaseNow();
        }

    }

    void PlayButtonReleaseNow() {
        gameControl.SoundPlay(soundRelease);
    }

    public void DoAction(string action)
    {

        // Every action cancels a pending invoke of ShowMain.
        CancelInvoke("ShowMain");

        switch (action) {

            case "Replay":
                // If already primed, recording stops; otherwise the recorder is primed and
                // replayWanted makes the next MenuShow start recording. The UI refreshes half a
                // second later.
                if (eReplay.isPrimed) {
                    eReplay.StopRecording ();
                    replayWanted = false;
                } else {
                    replayWanted = true;
                    gameControl.FeatureVideoCheck ();
                    eReplay.Prime ();
                }
                StartCoroutine ("DelayedRefreshUICR");
                break;
            case "BatteryToggle":
                gameControl.BatteryToggle ();
                break;
            case "TutorialYes":
                MenuShow ("Tutorial");
                gameControl.GameStart ();
                break;
            case "TutorialNo":
            case "TutorialDone":
                MenuShow ("Main");
                gameControl.TutorialDone ();
                break;
            case "Share":
                break;
            case "Restore":	
                // Holding C, or having the device face down, opens the Cheat menu instead of
                // restoring purchases.
                if (Input.GetKey (KeyCode.C)) {
                    MenuShow ("Cheat");
                } else if (Input.deviceOrientation == DeviceOrientation.FaceDown) {
                    MenuShow ("Cheat");
                } else {
                    gameControl.StoreRestore ();
                }
                break;
            case "CoinDoubler":
                if (!gameControl.coinDoubler) {
                    gameControl.StoreBuy ("com.elvonia.Dive.CoinDoubler", false);
                }
                break;
            case "Feature":
                gameControl.FeatureShow ();
                break;
            case "Leaderboard":
                eSocial.ShowUI ();
                break;
            case "Achievements":
                eSocial.ShowAchievementsUI ();
                break;
            case "Quests":
                eQuests.ViewQuests ();
                break;
            case "Start":
                if (gameControl.state == "title" || gameControl.state == "demo") {
                    MenuShow ("Instructs");
                    gameControl.GameStart ();
                }

                break;
            case "HowToDone":
                gameControl.GameStart ();
                break;
            case "QuickStart":
            case "Restart":
                StartCoroutine ("RestartCR");
                break;
            case "Back":
                if (currentMenu == string.Empty) {
                    MenuShow ("Main");
                } else {
                    MenuBack ();
                }
                break;
            case "Reward":
                gameControl.Reward ();
                break;
            case "CheatReward":
                eBonusTimer.Ready ();
                break;
            case "CheatFreebie":
                gameControl.CheatFreebieIncr (1);
                break;
            case "CheatClear":
                gameControl.CheatClearAll ();
                break;
            case "CheatCoins":
                gameControl.AddCoin (100);
                break;
            case "CheatToggle":
                gameControl.CheatToggle ();
                break;
            case "SoundToggle":
                gameControl.SoundToggle ();
                break;
            case "TutorialToggle":
                gameControl.TutorialToggle ();
                break;
            case "Settings":
                MenuShow ("Settings");
                break;
            case "MoreGames":
                gameControl.MoreGames ();
                break;
            case "English":
            case "Italian":
            case "German":
            case "French":
            case "Spanish":
            case "Portuguese":
            case "Russian":
            case "Japanese":
            case "ChineseSimplified":
            case "ChineseTraditional":
            case "Korean":
                // The action itself is the language name; Settings is shown again afterwards.
                eTranslate.ChangeLanguage (action);
                MenuShow ("Settings");
                break;
            case "Language":
            case "TutorialQuestion":
            case "Tutorial":
            case "Main":
            case "Credits":
            case "UnlockCoins":
            case "RewardCoins":
            case "RewardTheme":
            case "Unlock":
            case "Crash":
            case "Inventory":
                MenuShow (action);
                break;
            case "GameOver":
                gameControl.FeatureChoose ();
                MenuShow (action);
                break;
            case "FriendInvite":
                gameControl.UpdateCharacterRewardIcon ();
                MenuShow ("FriendCoins");
                break;
            case "FriendCoins":
                gameControl.UpdateCharacterRewardIcon ();
                MenuShow (action);
                break;
            case "FreeCoins":
                eAds.VideoShow ();
                break;
            // Any unrecognised action restarts the game.
            default:
                StartCoroutine ("RestartCR");
                break;

        }

    }

    /// <summary>
    /// Polls realtimeSinceStartup rather than waiting in scaled time, so the delay also elapses
    /// while Time.timeScale is 0.
    /// </summary>
    private IEnumerator DelayedRefreshUICR() {
        float done = Time.realtimeSinceStartup + 0.5f;
        while (Time.realtimeSinceStartup < done) yield return null;
        gameControl.RefreshUI();
    }

    /// <summary>
    /// Hides the banner and fades out, reloads after 0.75 s, then shows Title 0.2 s later, which
    /// also pushes Title onto history.
    /// </summary>
    private IEnumerator RestartCR() {
        eAds.BannerShow(false);
        MenuShow("FadeOut");
        float done = Time.realtimeSinceStartup + 0.75f;
        while (Time.realtimeSinceStartup < done) yield return null;
        gameControl.GameReload();
        done = Time.realtimeSinceStartup + 0.2f;
        while (Time.realtimeSinceStartup < done) yield return null;
        MenuShow("Title");
    }

    /// <summary>
    /// Swaps panels directly rather than through MenuShow, so no analytics, replay start or history
    /// push happen; with an empty history it falls back to GameOver.
    /// </summary>
    void MenuBackORig()
    {

        MenuTransform(currentMenu).gameObject.SetActive(false);

        if (history.Count > 0)
        {
            currentMenu = string.Empty + history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
        }
        else
        {
            currentMenu = "GameOver";
        }

        MenuTransform(currentMenu).gameObject.SetActive(true);

    }

    /// <summary>
    /// Pops the last history entry, using GameOver when history is empty. From GameOver or Title it
    /// quits instead, after popping. Example: on Settings with history [Title], Title is popped and
    /// shown, and MenuShow pushes it back.
    /// </summary>
    void MenuBack()
    {

        string newMenu = "GameOver";

        if (history.Count > 0)
        {
            newMenu = string.Empty + history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
        }

        Debug.Log("currentMenu: " + currentMenu + ", newMenu: " + newMenu);

        if (currentMenu == "GameOver" || currentMenu == "Title") {
            gameControl.QuitGame();
            return;
        }
        else if (newMenu == "GameOver") {
            // Returning to GameOver runs FeatureChoose, as the GameOver action does.
            gameControl.FeatureChoose();
        }


        if (newMenu != currentMenu) {
            MenuShow(newMenu);
        }

    }

    /// <summary>
    /// Hides the current panel, leaves no menu current and empties history.
    /// </summary>
    void MenuHide()
    {

        if (currentMenu != string.Empty)
        {
            MenuTransform(currentMenu).gameObject.SetActive(false);
        }

        currentMenu = string.Empty;
		history.Clear ();

    }

    void MenuShow(string newMenu) {

        eAnalytics.ScreenVisit(newMenu);

        if (replayWanted) {
            eReplay.StartRecording();
            replayWanted = false;
        }

        // With no current menu, MenuTransform falls back to the Title panel, so Title is hidden
        // here.
        MenuTransform(currentMenu).gameObject.SetActive(false);

		currentMenu = newMenu;

		if (currentMenu == "Title" || currentMenu == "GameOver") {
			history.Add (currentMenu);
		}

        MenuTransform(currentMenu).gameObject.SetActive(true);
	}

    /// <summary>
    /// Searches menus by name. An unknown name logs a warning and returns the Title panel, or null
    /// if there is no Title panel.
    /// </summary>
    Transform MenuTransform(string thisMenu)
    {

        Transform tr = null;

        foreach (Transform child in menus)
        {
			if (child.name == thisMenu)
            {
                tr = child;
                break;
            }
        }

        if (tr == null)
        {
            Debug.LogWarning("No menu for: " + thisMenu);
            thisMenu = "Title";
            foreach (Transform child in menus)
            {
                if (child.name == thisMenu)
                {
                    tr = child;
                    break;
                }
            }
        }

        return tr;

    }

    /// <summary>
    /// Replaces history with a new empty list.
    /// </summary>
    void ClearMenuHistory () {
		history = new ArrayList ();
	}

}

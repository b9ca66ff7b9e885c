using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The game's state, settings, coins and characters, saved in PlayerPrefs. Menu sits on a child of this
/// object, so menus are shown by broadcasting its actions.
/// </summary>
public class GameControl : MonoBehaviour {

	public Theme[] themes;
	public int specialsRequired;
	public Color buttonForeground;
	public int rewardCoins;
	public Text coinText;

	// Shown while their setting is on.
	public GameObject soundMark;
	public GameObject tutorialMark;
	public GameObject batteryMark;
	public GameObject replayMark;
	public GameObject cheatMark;

	// The offers of the GameOver page, each named after the Menu action it performs.
	public GameObject[] features;
	public GameObject characterRewardIcon;
	public string moreGamesURL;

	[HideInInspector]
	public int themeID;
	[HideInInspector]
	public string rewardTheme = string.Empty;
	[HideInInspector]
	public string state = "title";
	[HideInInspector]
	public bool cheatsOn;
	[HideInInspector]
	public bool adsOn = true;
	[HideInInspector]
	public bool coinDoubler;

	private const string storePrefix = "com.elvonia.Dive.";

	private int coins;
	private bool soundOn;
	private bool tutorialOn;
	private bool batterySaver;

	void Awake () {
		Load ();
		eIAP.onPurchase = Purchased;
	}

	void Start () {
		RefreshUI ();
		if (tutorialOn) {
			ShowMenu ("TutorialQuestion");
		}
	}

	void Load () {
		coins = PlayerPrefs.GetInt ("coins", 0);
		themeID = PlayerPrefs.GetInt ("themeID", 0);
		soundOn = PlayerPrefs.GetInt ("sound", 1) == 1;
		tutorialOn = PlayerPrefs.GetInt ("tutorial", 1) == 1;
		batterySaver = PlayerPrefs.GetInt ("battery", 0) == 1;
		cheatsOn = PlayerPrefs.GetInt ("cheats", 0) == 1;
		adsOn = PlayerPrefs.GetInt ("adsOn", 1) == 1;
		coinDoubler = PlayerPrefs.GetInt ("coinDoubler", 0) == 1;
		// The first character is always free.
		for (int i = 0; i < themes.Length; i++) {
			themes[i].status = i == 0 ? "unlocked" : PlayerPrefs.GetString ("status_" + themes[i].id, "locked");
		}
	}

	void Save (string key, bool on) {
		PlayerPrefs.SetInt (key, on ? 1 : 0);
		RefreshUI ();
	}

	void ShowMenu (string action) {
		gameObject.BroadcastMessage ("DoAction", action, SendMessageOptions.DontRequireReceiver);
	}

	public void SoundPlay (AudioClip clip) {
		if (soundOn) {
			GetComponent<AudioSource> ().PlayOneShot (clip);
		}
	}

	public void SoundToggle () {
		soundOn = !soundOn;
		Save ("sound", soundOn);
	}

	public void TutorialToggle () {
		tutorialOn = !tutorialOn;
		Save ("tutorial", tutorialOn);
	}

	public void TutorialDone () {
		tutorialOn = false;
		Save ("tutorial", tutorialOn);
	}

	public void BatteryToggle () {
		batterySaver = !batterySaver;
		Save ("battery", batterySaver);
	}

	public void CheatToggle () {
		cheatsOn = !cheatsOn;
		Save ("cheats", cheatsOn);
	}

	public void RefreshUI () {
		coinText.text = string.Empty + coins;
		soundMark.SetActive (soundOn);
		tutorialMark.SetActive (tutorialOn);
		batteryMark.SetActive (batterySaver);
		Application.targetFrameRate = batterySaver ? 30 : 60;
		replayMark.SetActive (eReplay.isPrimed);
		cheatMark.SetActive (cheatsOn);
	}

	/// <summary>
	/// Starts a round. Called again while the round is on, once the instructions are read, it hides the
	/// menu so play goes on.
	/// </summary>
	public void GameStart () {
		if (state == "game") {
			gameObject.BroadcastMessage ("MenuHide");
		}
		state = "game";
	}

	public void GameReload () {
		state = "title";
		gameObject.BroadcastMessage ("ClearMenuHistory");
	}

	public void QuitGame () {
		Application.Quit ();
	}

	public void MoreGames () {
		Application.OpenURL (moreGamesURL);
	}

	public void AddCoin (int n) {
		coins = coins + (coinDoubler ? n * 2 : n);
		PlayerPrefs.SetInt ("coins", coins);
		RefreshUI ();
	}

	public void Reward () {
		if (eBonusTimer.IsReady ()) {
			AddCoin (rewardCoins);
			eBonusTimer.Restart ();
			ShowMenu ("RewardCoins");
		}
	}

	public string GetData (string key) {
		return string.Empty + PlayerPrefs.GetInt (key, 0);
	}

	public void ThemeSwitch (int i, bool restart) {
		themeID = i;
		PlayerPrefs.SetInt ("themeID", i);
		rewardTheme = string.Empty;
		CheatFreebieIncr (1);
		if (restart) {
			ShowMenu ("Restart");
		}
	}

	/// <summary>
	/// The current character's count, the one Inventory reads, goes up by n.
	/// </summary>
	public void CheatFreebieIncr (int n) {
		string key = "theme_" + themes[themeID].id;
		PlayerPrefs.SetInt (key, PlayerPrefs.GetInt (key, 1) + n);
	}

	bool Rewardable (Theme theme) {
		return theme.status == "locked" && !theme.hidden;
	}

	public void RewardCharacters () {
		List<int> choices = new List<int> ();
		for (int i = 0; i < themes.Length; i++) {
			if (Rewardable (themes[i])) {
				choices.Add (i);
			}
		}
		if (choices.Count > 0) {
			GiveTheme (choices[Random.Range (0, choices.Count)]);
		}
	}

	/// <summary>
	/// Unlocks theme i, makes it the current one and opens Inventory again, centred on it.
	/// </summary>
	void GiveTheme (int i) {
		themes[i].status = "unlocked";
		PlayerPrefs.SetString ("status_" + themes[i].id, "unlocked");
		rewardTheme = themes[i].id;
		themeID = i;
		PlayerPrefs.SetInt ("themeID", i);
		ShowMenu ("Inventory");
	}

	public void UpdateCharacterRewardIcon () {
		characterRewardIcon.SetActive (System.Array.Exists (themes, Rewardable));
	}

	public void ThemeBuy (int i) {
		StoreBuy (storePrefix + themes[i].storeKitID, false);
	}

	public void StoreBuy (string product, bool consumable) {
		eIAP.Buy (product, consumable);
	}

	public void StoreRestore () {
		eIAP.Restore ();
	}

	void Purchased (string product) {
		if (product == storePrefix + "CoinDoubler") {
			coinDoubler = true;
			PlayerPrefs.SetInt ("coinDoubler", 1);
		}
		for (int i = 0; i < themes.Length; i++) {
			if (product == storePrefix + themes[i].storeKitID) {
				GiveTheme (i);
			}
		}
		adsOn = false;
		Save ("adsOn", adsOn);
	}

	public void CheatClearAll () {
		PlayerPrefs.DeleteAll ();
		Load ();
		RefreshUI ();
	}

	public void FeatureChoose () {
		FeatureChoose (Random.Range (0, features.Length));
	}

	void FeatureChoose (int shown) {
		for (int i = 0; i < features.Length; i++) {
			features[i].SetActive (i == shown);
		}
	}

	public void FeatureShow () {
		GameObject shown = System.Array.Find (features, f => f.activeSelf);
		if (shown != null) {
			ShowMenu (shown.name);
		}
	}

	/// <summary>
	/// Replay is being armed now, so a featured Replay gives way to another offer.
	/// </summary>
	public void FeatureVideoCheck () {
		int shown = System.Array.FindIndex (features, f => f.activeSelf);
		if (shown >= 0 && features[shown].name == "Replay") {
			FeatureChoose ((shown + Random.Range (1, features.Length)) % features.Length);
		}
	}

}

// The host: plays the part that the Unity engine plays for the game's scripts. Build makes the scene as a saved
// scene holds it (blank placeholders stand for the art); Main reads one command a line, runs a second of
// frames after each and prints what the screen shows.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Static so that Main, Build and Do share one scene through the fields below. Build must run
/// before Do or Second, because both read those fields.
/// </summary>
public static class Host
{
	/// <summary>
	/// Set by Build. Do drives these objects, and Second and Show print from them.
	/// </summary>
	public static GameControl game;
	public static Menu menu;
	public static Inventory inventory;

	/// <summary>
	/// Each name becomes a child of Canvas in this order, and Pages lists the open ones in the same
	/// order.
	/// </summary>
	static readonly string[] pages = { "Title", "Game", "Main", "Instructs", "Tutorial", "TutorialQuestion", "Settings",
		"Language", "Credits", "Cheat", "FadeOut", "GameOver", "Crash", "UnlockCoins", "RewardCoins", "RewardTheme",
		"Unlock", "FriendCoins", "Inventory" };

	/// <summary>
	/// The loop ends when Application.Quit raises quitting or when input runs out, since ReadLine
	/// gives null at its end.
	/// </summary>
	static void Main ()
	{
		bool quit = false;
		Application.quitting += () => quit = true;
		Build ();
		// Start methods run only inside a frame. This first second lets them run, including
		// GameControl.Start, which may broadcast TutorialQuestion, and it prints the opening
		// screen before any command.
		Second ();
		string line;
		while (!quit && (line = Console.ReadLine ()) != null) Do (line);
	}

	public static void Build ()
	{
		// PlayerPrefs are not cleared here, so a second Build keeps the saved coins and unlocks.
		Engine.NewScene ();
		GameObject root = new GameObject ("GameControl");
		// The root stays inactive while it is filled, because AddComponent runs Awake at once on
		// an active object. GameControl.Awake loads the status of each theme, so it must wait for
		// themes. Everything parented under root stays inactive with it until root is switched on
		// at the end.
		root.SetActive (false);
		// GameControl.SoundPlay looks up this AudioSource on its own object.
		root.AddComponent<AudioSource> ();
		game = root.AddComponent<GameControl> ();

		GameObject icon = new GameObject ("IconPrefab");
		icon.AddComponent<Renderer> ().materials = new[] { new Material (), new Material () };
		GameObject themes = Make ("Themes", root.transform);
		// Load always unlocks index 0, diver. AddTheme marks mermaid (through collect) and ghost
		// (through hiddenMenu) as hidden, so RewardCharacters draws only from shark and whale
		// while they are locked.
		game.themes = new[] {
			AddTheme (themes, icon, "diver"),
			AddTheme (themes, icon, "shark", "Shark"),
			AddTheme (themes, icon, "whale", "Whale"),
			AddTheme (themes, icon, "mermaid", "", "pearls"),
			AddTheme (themes, icon, "ghost", "", "", "FriendInvite", "invite_a_friend")
		};
		game.specialsRequired = 10;
		// AddCoin doubles this once coinDoubler is set, so Reward then gives 100.
		game.rewardCoins = 50;
		game.buttonForeground = new Color (0.2f, 0.6f, 1f);
		game.moreGamesURL = "https://example.com/more-games";

		// Canvas sits under root because GameControl reaches Menu only by BroadcastMessage down
		// its own hierarchy.
		Transform canvas = Make ("Canvas", root.transform).transform;
		menu = canvas.gameObject.AddComponent<Menu> ();
		canvas.gameObject.AddComponent<MenuControl> ();
		menu.soundPress = new AudioClip { name = "press", length = 0.3f };
		menu.soundRelease = new AudioClip { name = "release", length = 0.2f };
		Dictionary<string, Transform> page = new Dictionary<string, Transform> ();
		foreach (string name in pages) page[name] = Make (name, canvas).transform;

		game.coinText = Make ("Coins", page["Game"]).AddComponent<Text> ();
		// The marks are Images so that Show prints them. RefreshUI switches each one on or off
		// from its setting.
		game.soundMark = Make ("SoundMark", page["Settings"], true);
		game.tutorialMark = Make ("TutorialMark", page["Settings"], true);
		game.batteryMark = Make ("BatteryMark", page["Settings"], true);
		game.replayMark = Make ("ReplayMark", page["GameOver"], true);
		game.cheatMark = Make ("CheatMark", page["Cheat"], true);
		// Each name must be a Menu action, since FeatureShow broadcasts the name of the shown one
		// and FeatureVideoCheck looks for Replay by name.
		game.features = new[] { Make ("Replay", page["GameOver"], true), Make ("FreeCoins", page["GameOver"], true), Make ("Leaderboard", page["GameOver"], true) };
		game.characterRewardIcon = Make ("CharacterRewardIcon", page["FriendCoins"], true);

		Transform inv = page["Inventory"];
		inventory = inv.gameObject.AddComponent<Inventory> ();
		inventory.iconCamera = Make ("IconCamera", inv).AddComponent<Camera> ();
		inventory.iconParent = Make ("Icons", inv).transform;
		inventory.iconOffset = 2f;
		inventory.iconZoom = true;
		inventory.itemName = Make ("ItemName", inv).AddComponent<Text> ();
		inventory.buyButtonText = Make ("BuyText", inv).AddComponent<Text> ();
		inventory.buyButtonImage = Make ("BuyImage", inv).AddComponent<Image> ();
		inventory.adMessage = Make ("AdMessage", inv).AddComponent<Text> ();
		inventory.playSprite = new Sprite { name = "play" };
		inventory.buySprite = new Sprite { name = "buy" };
		inventory.chestSprite = new Sprite { name = "chest" };
		// Built apart from Make because the RectTransform takes the place of the Transform, and
		// the new one has no parent. It must therefore be added before the counter is parented
		// under Inventory.
		GameObject counter = new GameObject ("CharacterCounter");
		counter.AddComponent<RectTransform> ();
		counter.transform.parent = inv;
		inventory.characterCounter = counter.AddComponent<Text> ();
		counter.AddComponent<Jiggle> ();
		inventory.starBurst = Make ("StarBurst", inv, true);
		inventory.flash = Make ("Flash", inv, true);
		inventory.selectSound = new AudioClip { name = "select", length = 0.2f };
		// There are two textures in each array, one for each material slot of IconPrefab; Icon
		// fills slots up to the shorter of the two arrays.
		inventory.unlockedTextures = new[] { new Texture2D { name = "unlocked" }, new Texture2D { name = "unlocked_trim" } };
		inventory.lockedTextures = new[] { new Texture2D { name = "locked" }, new Texture2D { name = "locked_trim" } };

		// Activation walks down the tree: each MonoBehaviour gets Awake and then OnEnable, parents
		// before children. Start waits for the first frame.
		root.SetActive (true);
	}

	/// <summary>
	/// An Image is added only where Show should list the object. An object with neither Text nor
	/// Image prints nothing, but its visible children still print.
	/// </summary>
	static GameObject Make (string name, Transform parent, bool image = false)
	{
		GameObject go = new GameObject (name);
		go.transform.parent = parent;
		if (image) go.AddComponent<Image> ();
		return go;
	}

	static Theme AddTheme (GameObject holder, GameObject icon, string id, string storeKitID = "", string collect = "", string hiddenMenu = "", string hiddenMessage = "")
	{
		Theme theme = holder.AddComponent<Theme> ();
		theme.id = theme.title = id;
		theme.icon = icon.transform;
		theme.storeKitID = storeKitID;
		theme.collect = collect;
		theme.hiddenMenu = hiddenMenu;
		theme.hiddenMessage = hiddenMessage;
		// For example, shark has both fields empty and is not hidden, while mermaid has collect
		// set to pearls and is hidden.
		theme.hidden = collect != string.Empty || hiddenMenu != string.Empty;
		return theme;
	}

	/// <summary>
	/// One command: a Menu action pressed as its button would be, "key NAME" (pressed for a frame), "hold NAME"
	/// or "facedown" (through the next line), "drag PIXELS" on the carousel, or "buy" (its buy button).
	/// </summary>
	public static void Do (string line)
	{
		// Splits on single spaces. Words after those a command reads are ignored.
		string[] words = line.Trim ().Split (' ');
		// A blank or all-space line gives one empty word and is skipped with no echo and no
		// frames.
		if (words[0] == string.Empty) return;
		Console.WriteLine ("> " + line);
		switch (words[0]) {
		// Input.down is cleared at the end of every frame, so the key is down only in the first of
		// the next 60. An unknown name gives KeyCode.None.
		case "key": Input.down.Add (Key (words[1])); break;
		case "hold": Input.held.Add (Key (words[1])); break;
		case "facedown": Input.deviceOrientation = DeviceOrientation.FaceDown; break;
		// Drag and buy act only while Inventory is on screen. Otherwise the line is still echoed
		// and a second still runs.
		case "drag": if (inventory.gameObject.activeInHierarchy) Drag (float.Parse (words[1])); break;
		case "buy": if (inventory.gameObject.activeInHierarchy) inventory.Buy (); break;
		// Any other first word is taken as a Menu action name and is wrapped in the press and
		// release sounds a button would play.
		default:
			menu.PlayButtonPress ();
			menu.DoAction (words[0]);
			menu.PlayButtonRelease ();
			break;
		}
		Second ();
		// After hold or facedown nothing is cleared, so the held keys and the face-down
		// orientation last through the next command's second and are cleared after it.
		if (words[0] != "hold" && words[0] != "facedown") {
			Input.held.Clear ();
			Input.deviceOrientation = DeviceOrientation.Unknown;
		}
	}

	/// <summary>
	/// The match ignores case. On failure TryParse leaves the default of the enum, None.
	/// </summary>
	static KeyCode Key (string name)
	{
		Enum.TryParse (name, true, out KeyCode key);
		return key;
	}

	/// <summary>
	/// Starts at screen point (400, 300) and moves in five equal steps with a frame after each. For
	/// example, drag -200 gives x values of 360, 320, 280, 240 and 200.
	/// </summary>
	static void Drag (float pixels)
	{
		PointerEventData data = new PointerEventData { position = new Vector2 (400f, 300f) };
		inventory.OnBeginDrag (data);
		for (int i = 1; i <= 5; i++) {
			data.position = new Vector2 (400f + pixels * i / 5f, 300f);
			inventory.OnDrag (data);
			Engine.Frame ();
		}
		inventory.OnEndDrag (data);
	}

	// Runs a second of frames, then prints the open pages, the state and what is visible on them.
	public static void Second ()
	{
		// Time.deltaTime is 1/60, so 60 frames move the clock by one second and fire the Invokes
		// due within it.
		for (int i = 0; i < 60; i++) Engine.Frame ();
		Console.WriteLine (Pages () + " state: " + game.state);
		Show (menu.transform);
	}

	public static string Pages ()
	{
		List<string> open = new List<string> ();
		// Only the direct children of Canvas, the pages, are checked, each by its own flag.
		foreach (Transform child in menu.transform) if (child.gameObject.activeSelf) open.Add (child.name);
		return "[" + string.Join (", ", open) + "]";
	}

	/// <summary>
	/// Walks depth first, and an inactive object hides its whole subtree. Text prints its string,
	/// marked faded below full alpha; Image prints its sprite name; a Renderer prints the texture
	/// of its first material, marked selected when scaled above 1, as Icon.Select's factor of 1.5
	/// does.
	/// </summary>
	static void Show (Transform parent)
	{
		foreach (Transform child in parent) {
			if (!child.gameObject.activeSelf) continue;
			Text text = child.GetComponent<Text> ();
			Image image = child.GetComponent<Image> ();
			Renderer icon = child.GetComponent<Renderer> ();
			if (text != null) Console.WriteLine ("  " + child.name + ": " + text.text + (text.color.a < 1f ? " (faded)" : ""));
			if (image != null) Console.WriteLine ("  " + child.name + (image.sprite == null ? string.Empty : ": " + image.sprite.name));
			if (icon != null) Console.WriteLine ("  icon " + child.name + ": " + icon.materials[0].mainTexture.name + (child.localScale.x > 1f ? " (selected)" : ""));
			Show (child);
		}
	}
}

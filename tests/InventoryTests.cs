/*
 * Checks the inventory carousel and buy panel by sending actions through Play.Do and matching the
 * printed page dumps. It also reads the icon row's position and the PlayerPrefs counters directly.
 * The printed icon order and the themeID values place diver at 0, shark at 1, whale at 2, mermaid
 * at 3 and ghost at 4. Play rebuilds the scene and clears PlayerPrefs and store state for each
 * test, so values set here last only for that test.
 */
using UnityEngine;
using Xunit;

public class InventoryTests : Play
{
	[Fact]
	public void CarouselCentresTheCurrentOneGlidesSnapsAndPullsBack ()
	{
		Host.game.themeID = 2;
		Host.inventory.iconBasePosition = new Vector3 (1f, 0f, 0f);
		string said = Do ("Inventory");
		// With whale (index 2) current, opening the inventory marks whale as selected and diver as
		// unlocked.
		Assert.Contains ("icon diver: unlocked\n  icon shark: locked\n  icon whale: locked (selected)", said);
		Assert.Contains ("sound: select", said);
		Assert.Contains ("icon whale: locked\n  icon mermaid: locked (selected)", Do ("drag -100"));
		// The expected offsets put selected icon i near -2·i: mermaid at 3 gives about -6, ghost
		// at 4 about -8, and diver at 0 about 0.
		Assert.InRange (Host.inventory.iconParent.localPosition.x, -6.1f, -5.9f);
		// A drag far past the end stops on the last icon, ghost, and the reverse drag below stops
		// on diver.
		Assert.Contains ("icon ghost: locked (selected)", Do ("drag -3000"));
		Assert.InRange (Host.inventory.iconParent.localPosition.x, -8.1f, -7.9f);
		Assert.Contains ("icon diver: unlocked (selected)", Do ("drag 3000"));
		Assert.InRange (Host.inventory.iconParent.localPosition.x, -0.1f, 0.1f);
		// After the row is placed beyond the first icon by hand and one frame runs, no icon is
		// marked selected.
		Host.inventory.iconParent.localPosition = new Vector3 (3f, 0f, 0f);
		Frames (1);
		Assert.DoesNotContain ("(selected)", Do ());
	}

	[Fact]
	public void BuyPanelOfUnlockedShowsPlayChestAndCounter ()
	{
		Assert.Contains ("ItemName: Diver\n  BuyImage: play\n  AdMessage: \n", Do ("Inventory"));
		// The counter shows the distance to five, so 3 gives "2 more". At 5 the play image becomes
		// a chest offering a free character.
		PlayerPrefs.SetInt ("theme_diver", 3);
		Assert.Contains ("CharacterCounter: 2 more", Do ("Inventory"));
		PlayerPrefs.SetInt ("theme_diver", 5);
		Assert.Contains ("BuyImage: chest\n  AdMessage: \n  CharacterCounter: Get your free character!", Do ("Inventory"));
	}

	[Fact]
	public void BuyPanelOfLockedShowsPriceOrBuyAndItsMessage ()
	{
		Host.game.themeID = 1;
		// Locked themes show faded names. A price replaces the buy image once the store is ready
		// and knows the price.
		Assert.Contains ("ItemName: Shark (faded)\n  BuyImage: buy\n  AdMessage: \n", Do ("Inventory"));
		eIAP.ready = true;
		eIAP.prices["com.elvonia.Dive.Shark"] = "$0.99";
		Assert.Contains ("ItemName: Shark (faded)\n  BuyText: $0.99\n  AdMessage: Any purchase removes the ads", Do ("Inventory"));
		Host.game.themeID = 3;
		// Mermaid is earned with pearls rather than bought, and its message counts the pearls
		// found out of 10.
		Assert.Contains ("AdMessage: Find 10 pearls", Do ("Inventory"));
		PlayerPrefs.SetInt ("pearls", 4);
		Assert.Contains ("AdMessage: Found 4/10 pearls", Do ("Inventory"));
		Host.game.themeID = 4;
		// Ghost is unlocked by inviting a friend and shows the play image even though it is
		// locked.
		Assert.Contains ("ItemName: Ghost (faded)\n  BuyImage: play\n  AdMessage: Invite a friend to unlock", Do ("Inventory"));
	}

	[Fact]
	public void BuyPlaysButEveryFifthCountGivesAFreeCharacter ()
	{
		// Buying an unlocked theme starts play instead of a purchase, and afterwards the diver
		// counter reads 2.
		Assert.Contains ("[Title, Game] state: title", Do ("Inventory", "buy"));
		Assert.Equal (2, PlayerPrefs.GetInt ("theme_diver"));
		PlayerPrefs.SetInt ("theme_diver", 5);
		// At a count of 5, buy unlocks and selects either shark or whale, plays the star burst and
		// flash, and raises the counter to 6.
		string said = Do ("Inventory", "buy");
		Theme given = Host.game.themes[Host.game.themeID];
		Assert.True (given.id == "shark" || given.id == "whale");
		Assert.Equal ("unlocked", PlayerPrefs.GetString ("status_" + given.id));
		Assert.Contains ("icon " + given.id + ": unlocked (selected)", said);
		Assert.Contains ("StarBurst\n  Flash", said);
		// The granted icon, whose angle is held in turbo, must have turned more than 100 degrees
		// further about y than diver's icon.
		float diver = 0f, turbo = 0f;
		foreach (Transform icon in Host.inventory.iconParent) {
			if (icon.name == "diver") diver = icon.eulerAngles.y;
			if (icon.name == given.id) turbo = icon.eulerAngles.y;
		}
		Assert.True (turbo > diver + 100f);
		Assert.Equal (6, PlayerPrefs.GetInt ("theme_diver"));
	}

	[Fact]
	public void BuyLockedAsksTheStoreAndHiddenOnesSendTheirAction ()
	{
		Host.game.themeID = 1;
		// An unpaid store answer leaves shark locked. The onPurchase callback followed by
		// Host.Second then unlocks and selects it.
		Assert.Contains ("eIAP.Buy com.elvonia.Dive.Shark: unpaid", Do ("Inventory", "buy"));
		Assert.Equal ("locked", Host.game.themes[1].status);
		eIAP.onPurchase ("com.elvonia.Dive.Shark");
		Host.Second ();
		Assert.Contains ("icon shark: unlocked (selected)", Do ());
		Host.game.themeID = 3;
		// Mermaid never reaches the store and ghost opens the friend page. With cheats on, ghost
		// goes to the store with a product id that ends at the dot.
		Assert.DoesNotContain ("eIAP.Buy", Do ("Inventory", "buy"));
		Host.game.themeID = 4;
		Assert.Contains ("[Game, FriendCoins]", Do ("Inventory", "buy"));
		Host.game.cheatsOn = true;
		Assert.Contains ("eIAP.Buy com.elvonia.Dive.: unpaid", Do ("Inventory", "buy"));
		// At -20 the row lies past the last icon, so nothing is selected and buy sends nothing to
		// the store.
		Host.inventory.iconParent.localPosition = new Vector3 (-20f, 0f, 0f);
		Frames (1);
		Assert.DoesNotContain ("eIAP.Buy", Do ("buy"));
	}

	[Fact]
	public void CounterShakesWhenShownAndSettles ()
	{
		PlayerPrefs.SetInt ("theme_diver", 3);
		Do ("Inventory");
		// The counter is fetched once and reused. Reopening the inventory through the menu starts
		// its shake: after 2 frames it is off centre, and after 300 it has settled within 0.01.
		RectTransform counter = Host.inventory.characterCounter.GetComponent<RectTransform> ();
		Do ("Main");
		Host.menu.DoAction ("Inventory");
		Frames (2);
		Assert.NotEqual (0f, counter.anchoredPosition.x);
		Frames (300);
		Assert.InRange (counter.anchoredPosition.x, -0.01f, 0.01f);
	}
}

/*
 * Runs a horizontally scrolling theme picker. It spawns one icon per GameControl theme under a
 * shared parent and lets the player drag that parent. In Update the parent coasts, springs back
 * from the ends and snaps to the nearest icon. Whichever icon the parent's offset lands on becomes
 * the selection, which drives the highlight, the select sound and the labels built in
 * UpdateBuyButton, and Buy acts on it. Icons are driven only through SendMessage, and icons[i]
 * always matches gameControl.themes[i].
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Inventory : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {

	public InventoryItem[] startItems;
	public InventoryItem[] endItems;

	public AudioClip selectSound;

	public Camera iconCamera;
	public Transform iconParent;
	public Vector3 iconBasePosition;
	public float iconOffset;
	public bool iconZoom;

	public Text itemName;
	public Text buyButtonText;
	public Image buyButtonImage;

	public Sprite playSprite;
	public Sprite buySprite;
	public Sprite chestSprite;

	public Text characterCounter;

	public GameObject starBurst;
	public GameObject flash;

	public Text adMessage;

	public Texture2D[] unlockedTextures;
	public Texture2D[] lockedTextures;
	public Texture2D[] hiddenTextures;

	private float maxX;
	private Vector3 dragOffset;
	private float lastDelta;
	private bool dragging;
	private float dragMultiplier = 0.004f;

	/// <summary>
	/// Index into both themes and icons; -1 means nothing is selected, and Buy and UpdateBuyButton
	/// then do nothing.
	/// </summary>
	private int selectedID = -1;

	private Vector3 screenPoint;
	private Vector3 offset;

	private GameControl gameControl;

	private Transform[] icons;

	void Awake () {

		gameControl = (GameControl)FindObjectOfType (typeof(GameControl));

		icons = new Transform[gameControl.themes.Length];

		int i = 0;

		foreach (Theme theme in gameControl.themes) {
			Transform ic = Instantiate (theme.icon, Vector3.zero, Quaternion.identity) as Transform;

            // Added before the messages below are sent; DontRequireReceiver means a message that
            // nothing handles raises no error.
            ic.gameObject.AddComponent<Icon>();

			ic.name = theme.id;
			ic.parent = iconParent;

			// Icon i gets base x plus i * iconOffset, e.g. 0, 2, 4 with an offset of 2, handed to
			// SetPosition rather than assigned.
			Vector3 pos = iconBasePosition + new Vector3 (i * iconOffset, 0f, 0f);
            ic.gameObject.SendMessage("SetPosition", pos, SendMessageOptions.DontRequireReceiver);

			if (theme.status == "locked") {
				ic.gameObject.SendMessage ("Lock", lockedTextures, SendMessageOptions.DontRequireReceiver);
			} else {
				ic.gameObject.SendMessage ("Unlock", unlockedTextures, SendMessageOptions.DontRequireReceiver);
			}

			icons[i] = ic;

			// Ends as the last icon's offset and is the right-hand limit for the elastic pull in
			// Update; it stays zero when there are no themes.
			maxX = i * iconOffset;

			i++;
		}

	}

    /// <summary>
    /// Reapplies locked or unlocked textures from the current theme statuses, then sends Select
    /// again to the selected icon; icons is null until Awake has run.
    /// </summary>
    private void UpdateTextures () {

        if (icons == null) return;

        for (int i = 0; i < icons.Length; i++) {
            if (gameControl.themes[i].status == "locked") {
                icons[i].gameObject.SendMessage("Lock", lockedTextures, SendMessageOptions.DontRequireReceiver);
            } else {
                icons[i].gameObject.SendMessage("Unlock", unlockedTextures, SendMessageOptions.DontRequireReceiver);
            }
        }
        if (selectedID != -1) {
            icons[selectedID].gameObject.SendMessage("Select", true, SendMessageOptions.DontRequireReceiver);
        }

    }

	/// <summary>
	/// Jumps the strip so that index i sits at the selection point, and the next Update selects it.
	/// The flash shows only while rewardTheme is non-empty.
	/// </summary>
	void ForceSelect (int i) {

		iconParent.localPosition = new Vector3 (-i * iconOffset, 0f, 0f);

		if (gameControl.rewardTheme != string.Empty) {
			flash.SetActive(true);
		} else {
			flash.SetActive(false);
		}

	}

	/// <summary>
	/// If no id matches, i ends equal to the theme count, past the last icon, so Update clears the
	/// selection.
	/// </summary>
	void ForceSelectByName (string themeName) {

		int i = 0;

		foreach (Theme theme in gameControl.themes) {
			if (theme.id == themeName) {
				break;
			}
			i++;
		}

		Debug.Log ("Force: " + i);

		iconParent.localPosition = new Vector3 (-i * iconOffset, 0f, 0f);

	}

	/// <summary>
	/// Keeps the gap between the pointer and the strip, so the grabbed spot stays under the pointer
	/// instead of the strip's origin jumping to it.
	/// </summary>
	public void OnBeginDrag(PointerEventData data)
	{

		dragging = true;

		screenPoint = iconCamera.WorldToScreenPoint(iconParent.position);

		offset = iconParent.position - iconCamera.ScreenToWorldPoint(new Vector3(data.position.x, data.position.y, screenPoint.z));

	}

	public void OnDrag(PointerEventData data)
	{

		Vector3 point = iconCamera.ScreenToWorldPoint(new Vector3(data.position.x, data.position.y, screenPoint.z));

		// This frame's movement, which Update keeps applying as momentum after release.
		lastDelta = point.x + offset.x - iconParent.position.x;

		iconParent.position = new Vector3(point.x + offset.x, iconParent.position.y, iconParent.position.z);	

	}

	public void OnEndDrag(PointerEventData data)
	{

		dragging = false;

	}

	public void Buy () {

		if (selectedID == -1) return;

		Theme theme = gameControl.themes [selectedID];

		// With cheats on, any locked theme is bought at once, hidden or not; without them, a
		// hidden theme only broadcasts its hiddenMenu action to the GameControl object and its
		// children.
		if (gameControl.cheatsOn && theme.status == "locked") {
			gameControl.ThemeBuy (selectedID);
			return;
		}

		if (theme.status == "locked") {

			if (theme.hidden && theme.hiddenMenu != string.Empty) {
				gameControl.gameObject.BroadcastMessage ("DoAction", theme.hiddenMenu, SendMessageOptions.DontRequireReceiver);
			}

			if (theme.hidden) {
				return;
			}

			gameControl.ThemeBuy (selectedID);

		} else {

			// The per-theme count is shared with UpdateBuyButton and is 1 when absent. At a
			// multiple of 5 the press rewards characters instead of switching: at 5 it stores 6,
			// and the next press switches the theme.
			int count = PlayerPrefs.GetInt ("theme_" + theme.id, 1);
			if (count % 5 == 0) {
				PlayerPrefs.SetInt ("theme_" + theme.id, count + 1);
				gameControl.RewardCharacters ();
			} else {
				gameControl.ThemeSwitch (selectedID, true);
			}
		}

	}

	void Update () {

		if (!dragging) {

			if (iconZoom) {
				// Momentum loses a fixed share each frame, 15% with iconZoom and 9% without, e.g.
				// 1.0 becomes 0.85, then about 0.72.
				lastDelta = lastDelta + (0f - lastDelta) * 0.03f * 5f;
			} else {
				lastDelta = lastDelta + (0f - lastDelta) * 0.03f * 3f;
			}

			iconParent.position = iconParent.position + new Vector3 (lastDelta, 0f, 0f);

			// Past either end the strip is pulled 30% of the way back per frame, to 0 or to -maxX.
			if (iconParent.position.x > 0f) {
				iconParent.localPosition = iconParent.localPosition + (Vector3.zero - iconParent.localPosition) * 0.03f * 10f;
			}

			if (iconParent.position.x < -maxX) {
				iconParent.localPosition = iconParent.localPosition + (new Vector3 (-maxX, iconParent.localPosition.y, iconParent.localPosition.z) - iconParent.localPosition) * 0.03f * 10f;
			}

			if (Mathf.Abs (lastDelta) < 0.01f) {

				// Rounds to the nearest index. With iconOffset 2 and local x -2.7, -(-2.7 - 1) / 2
				// = 1.85 floors to 1, so newX is -2; x -3.1 gives 2.05, index 2.
				int i = Mathf.FloorToInt (-(iconParent.localPosition.x - iconOffset * 0.5f) / iconOffset);
				float newX = -i * iconOffset;

				iconParent.localPosition = iconParent.localPosition + (new Vector3 (newX, iconParent.localPosition.y, iconParent.localPosition.z) - iconParent.localPosition) * 0.03f * 2f;

			}

		}

		int check = Mathf.FloorToInt (-(iconParent.localPosition.x - iconOffset * 0.5f) / iconOffset);

		// The selection, the sound and the button refresh happen only when the index changes.
		if (selectedID != check) {

			// Out of range means the strip is beyond either end or there are no icons.
			if (check < 0 || check >= icons.Length) {
				if (selectedID != -1) {
					icons [selectedID].SendMessage ("Select", false, SendMessageOptions.DontRequireReceiver);
					selectedID = -1;
				}
			} else {
				if (selectedID != -1)
					icons [selectedID].SendMessage ("Select", false, SendMessageOptions.DontRequireReceiver);

				selectedID = check;

				icons [selectedID].SendMessage ("Select", true, SendMessageOptions.DontRequireReceiver);

				gameControl.SoundPlay (selectSound);

			}

			if (selectedID != -1) {
				UpdateBuyButton ();
			} else {
				starBurst.SetActive (false);
			}

		}

	}

	void OnEnable () {

        UpdateTextures ();
		// UpdateBuyButton below uses the selection from before this jump; if the jump lands
		// elsewhere, Update reselects and refreshes on the next frame.
		ForceSelect (gameControl.themeID);
		UpdateBuyButton ();

	}

	private void UpdateBuyButton () {

		if (selectedID == -1) return;

        Theme theme = gameControl.themes[selectedID];

		itemName.text = eTranslate.Translate(theme.title);

        int count = PlayerPrefs.GetInt("theme_" + theme.id, 1);

		Color fade = itemName.color;

        string price = eIAP.GetPrice("com.elvonia.Dive." + gameControl.themes[selectedID].storeKitID);

        if (theme.hidden) {

            // Shows progress, e.g. found 3/10, or the find prompt while the collected data is "0".
            if (theme.collect != string.Empty) {
                string data = gameControl.GetData(theme.collect);
                if (data == "0") {
                    adMessage.text = eTranslate.Translate("find") + " " + gameControl.specialsRequired + " " + eTranslate.Translate(theme.collect);
                } else {
                    adMessage.text = eTranslate.Translate("found") + " " + data + "/" + gameControl.specialsRequired + " " + eTranslate.Translate(theme.collect);
                }
            }
            else {
                adMessage.text = eTranslate.Translate(theme.hiddenMessage);
            }

		} else if (theme.status == "locked" && eIAP.ready && gameControl.adsOn) {
			adMessage.text = eTranslate.Translate("remove_ads");
		}
		else {
			adMessage.text = string.Empty;
		}

        // Locked themes get a half-transparent name. A hidden theme, or one whose price is "n/a",
        // gets an image button: the play sprite if it has a hiddenMenu, otherwise the buy sprite.
        // Any other locked theme shows its price.
        if (theme.status == "locked") {

			if (theme.hidden || price == "n/a") {

                if (theme.hiddenMenu != string.Empty) {
                    buyButtonImage.gameObject.SetActive(true);
                    buyButtonText.gameObject.SetActive(false);
                    buyButtonImage.sprite = playSprite;
                    buyButtonImage.color = gameControl.buttonForeground;
                    itemName.color = new Color(fade.r, fade.g, fade.b, 0.5f);
                }
				else {
                    buyButtonImage.gameObject.SetActive(true);
                    buyButtonText.gameObject.SetActive(false);
                    buyButtonImage.sprite = buySprite;
                    buyButtonImage.color = gameControl.buttonForeground;
                }

                itemName.color = new Color(fade.r, fade.g, fade.b, 0.5f);

            } else {

				buyButtonImage.gameObject.SetActive (false);
				buyButtonText.gameObject.SetActive (true);

                buyButtonText.text = price;
                itemName.color = new Color(fade.r, fade.g, fade.b, 0.5f);

            }

        } else {

			buyButtonText.gameObject.SetActive (false);
			buyButtonImage.gameObject.SetActive (true);

			itemName.color = new Color (fade.r, fade.g, fade.b, 1f);

			// The chest marks an unlocked theme whose count is a multiple of 5 above 1, the same
			// case Buy turns into a reward.
			if (count > 1 && count % 5 == 0) {
				buyButtonImage.sprite = chestSprite;
				buyButtonImage.color = Color.white;
			} else {
				buyButtonImage.sprite = playSprite;
				buyButtonImage.color = gameControl.buttonForeground;
			}

        }

        // Remainder 0 shows the free label and remainder 1 hides the counter; otherwise it shows
        // the presses left, e.g. count 7 gives 5 - 2 = 3.
        if (count % 5 == 0) {
            characterCounter.gameObject.SetActive(true);
			characterCounter.text = eTranslate.Translate("get_your_free");
        }
        else if (count % 5 <= 1) {
            characterCounter.gameObject.SetActive(false);
        } else {
			characterCounter.gameObject.SetActive(true);
			characterCounter.text = string.Empty + (5 - (count % 5)) + " " + eTranslate.Translate("more_unlocks");
		}

        // For the reward theme the icon is unlocked and sent Turbo.
        if (theme.id == gameControl.rewardTheme) {
            starBurst.SetActive(true);
            icons[selectedID].gameObject.SendMessage("Unlock", unlockedTextures, SendMessageOptions.DontRequireReceiver);
            icons[selectedID].gameObject.SendMessage("Turbo", SendMessageOptions.DontRequireReceiver);
        }
        else {
            starBurst.SetActive(false);
        }

    }

}

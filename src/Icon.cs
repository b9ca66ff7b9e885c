using UnityEngine;

/// <summary>
/// One character icon of the carousel, driven by Inventory through SendMessage. Icons turn slowly; Turbo
/// spins one fast for a moment, and the speed eases back.
/// </summary>
public class Icon : MonoBehaviour {

	private Vector3 baseScale;
	private float turbo;

	void Awake () {
		baseScale = transform.localScale;
	}

	void Update () {
		turbo = turbo + (0f - turbo) * Time.deltaTime * 2f;
		transform.Rotate (0f, (30f + turbo) * Time.deltaTime, 0f);
	}

	void SetPosition (Vector3 pos) {
		transform.localPosition = pos;
	}

	void Lock (Texture2D[] textures) {
		Unlock (textures);
	}

	/// <summary>
	/// Locked and unlocked icons differ only by the textures Inventory hands in, one a material slot.
	/// </summary>
	void Unlock (Texture2D[] textures) {
		Material[] materials = GetComponent<Renderer> ().materials;
		for (int i = 0; i < materials.Length && i < textures.Length; i++) {
			materials[i].mainTexture = textures[i];
		}
	}

	void Select (bool selected) {
		transform.localScale = selected ? baseScale * 1.5f : baseScale;
	}

	void Turbo () {
		turbo = 720f;
	}

}

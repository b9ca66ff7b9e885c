/*
 * Shakes a UI element randomly around its starting anchored position, with a shake that fades
 * after each enable.
 */
using UnityEngine;

public class Jiggle : MonoBehaviour {

	public float amplitude = 5f;
	public float duration = 2f;

	private Vector3 startPos;
	private float delta;

	private RectTransform rectT;

	void Awake () {
		rectT = gameObject.GetComponent<RectTransform> ();
		startPos = rectT.anchoredPosition;
	}

	void Update () {

		// Larger duration fades the shake faster.
		delta = delta + (0f - delta) * Time.deltaTime * duration;

		rectT.anchoredPosition = startPos + new Vector3 (Random.Range (-delta, delta), Random.Range (-delta, delta), 0f);

	}

	void OnEnable () {
		delta = amplitude;
	}
}

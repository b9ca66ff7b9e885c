using System;
using UnityEngine;

/// <summary>
/// The timed bonus: due once its wait is over. The due time is saved, so the wait goes on between sessions;
/// with none saved, the bonus is due.
/// </summary>
public static class eBonusTimer {

	private const long wait = 4 * 60 * 60;

	public static void Ready () {
		Due (Now ());
	}

	public static bool IsReady () {
		return Now () >= long.Parse (PlayerPrefs.GetString ("bonusDue", "0"));
	}

	public static void Restart () {
		Due (Now () + wait);
	}

	static void Due (long time) {
		PlayerPrefs.SetString ("bonusDue", string.Empty + time);
	}

	static long Now () {
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds ();
	}

}

using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Each test launches the example's scene afresh, with the tutorial setting off, and reads what it printed.
/// </summary>
public abstract class Play
{
	readonly StringWriter output = new StringWriter ();

	protected Play ()
	{
		PlayerPrefs.DeleteAll ();
		PlayerPrefs.SetInt ("tutorial", 0);
		eReplay.isPrimed = false;
		eIAP.ready = false;
		eIAP.prices.Clear ();
		Console.SetOut (output);
		Host.Build ();
		Engine.Frame ();
		Do ();
	}

	// Runs the lines as if typed at the start; returns what was printed since the last call.
	protected string Do (params string[] lines)
	{
		foreach (string line in lines) Host.Do (line);
		string said = output.ToString ();
		output.GetStringBuilder ().Clear ();
		return said;
	}

	protected static void Frames (int n)
	{
		for (int i = 0; i < n; i++) Engine.Frame ();
	}
}

public class LaunchTests : Play
{
	[Fact]
	public void LaunchShowsTitleOrTheTutorialQuestion ()
	{
		Assert.Equal ("[Title, Game]", Host.Pages ());
		PlayerPrefs.DeleteAll ();
		Host.Build ();
		Engine.Frame ();
		Assert.Equal ("[Game, TutorialQuestion]", Host.Pages ());
	}
}

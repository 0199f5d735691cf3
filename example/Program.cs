// The start: a console program that does the host's part for the game's scripts. It registers scene 0 (menu) and
// scene 1 (game), opens the scene given on the command line (default 1), runs the frame loop for the given seconds
// with a fixed step, and prints the log and, at the end, the UI texts on screen and the ships alive per faction.
// Usage: Example [seconds=60] [scene=1]
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		float seconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 60f;
		int scene = args.Length > 1 ? int.Parse(args[1]) : 1;
		GameScene.Start(scene);
		// The player's mouse rests mid-screen (at a corner the camera would scroll).
		Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
		Engine.Run(seconds);
		Console.WriteLine("== After " + seconds + " s (frame " + Time.frameCount + ") ==");
		Console.WriteLine("UI texts on screen:");
		foreach (string t in GameScene.TextsOnScreen()) Console.WriteLine("  " + t.Replace("\r", "").Replace("\n", " | "));
		Console.WriteLine("Ships alive per faction:");
		foreach (var f in GameScene.ShipsAlive()) Console.WriteLine("  " + f.Key + ": " + f.Value);
		return 0;
	}
}

/*
 * Drives the game from the console. Main reads the options, Start resets the engine and loads a
 * scene, and then each input line becomes a command that sets touches or keys and steps frames.
 * Touch commands share the static finger fields: release and tap reuse the last point of finger 0,
 * and touch2 uses second to know whether finger 1 is already down.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. Registers the scene and prefab builders, loads the first
/// scene (or the one named), then reads commands, one a line, and runs frames.
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string scene = Scenes.First, save = "save";
		int seed = 1;
		// --save and --seed take the next word when there is one. Any other word, including a
		// trailing --save or --seed, becomes the scene, so the last such word wins. For example,
		// "--seed 7 MainMenu" loads MainMenu with seed 7 and the save folder ./save, made
		// absolute.
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--save" && i + 1 < args.Length)
				save = args[++i];
			else if (args[i] == "--seed" && i + 1 < args.Length)
				seed = int.Parse(args[++i], CultureInfo.InvariantCulture);
			else
				scene = args[i];
		}
		Start(scene, Path.GetFullPath(save), seed);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
			Command(line);
		return 0;
	}

	/// <summary>Sets up the engine and loads a scene; the tests start here too.</summary>
	public static void Start(string scene, string saveFolder, int seed)
	{
		// Reset runs before Register, so the tables are cleared and filled again on each Start.
		// One frame runs right after loading, before the first command is read.
		Engine.Reset();
		Application.persistentDataPath = saveFolder;
		UnityEngine.Random.seed = seed;
		Scenes.Register();
		Engine.LoadScene(scene);
		Engine.Frame();
	}

	static Vector2 finger, finger2;
	static bool second;

	/// <summary>Runs one typed command.</summary>
	public static void Command(string line)
	{
		// Splitting on null separators splits on whitespace and drops empty entries, so extra
		// spaces are ignored and a blank line does nothing.
		string[] w = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		switch (w[0])
		{
			case "frames":
				Frames(w.Length > 1 ? int.Parse(w[1]) : 1);
				break;
			case "touch":
				Touch(TouchPhase.Began, P(w, 1));
				break;
			case "move":
				Touch(TouchPhase.Moved, P(w, 1));
				break;
			case "release":
				// Release ends the touch at the last point touch, move or tap gave, not at a new
				// one.
				Touch(TouchPhase.Ended, finger);
				break;
			case "touch2":
				finger2 = P(w, 1);
				// Finger 1 sends Began on the first touch2 and Moved on later ones until release2
				// clears second.
				Input.SetTouch(1, finger2, second ? TouchPhase.Moved : TouchPhase.Began);
				second = true;
				Frames(1);
				break;
			case "release2":
				Input.SetTouch(1, finger2, TouchPhase.Ended);
				second = false;
				Frames(1);
				break;
			case "tap":
				Touch(TouchPhase.Began, P(w, 1));
				Touch(TouchPhase.Ended, finger);
				break;
			case "swipe":
				Vector2 a = P(w, 1), b = P(w, 3);
				// A swipe is Began at a, then n Moved steps whose last one lands exactly on b (i =
				// n gives Lerp 1), then Ended, one frame each. With the default 5 that is 7
				// frames.
				int n = w.Length > 5 ? int.Parse(w[5]) : 5;
				Touch(TouchPhase.Began, a);
				for (int i = 1; i <= n; i++)
					Touch(TouchPhase.Moved, Vector2.Lerp(a, b, (float)i / n));
				Touch(TouchPhase.Ended, b);
				break;
			case "key":
				Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true));
				Frames(1);
				break;
			case "show":
				Show.Print();
				break;
			case "quit":
				Engine.QuitRequested = true;
				break;
			default:
				Console.WriteLine("? frames N | touch X Y | move X Y | release | touch2 X Y | release2 | tap X Y | swipe X1 Y1 X2 Y2 [N] | key NAME | show | quit");
				break;
		}
	}

	static Vector2 P(string[] w, int i)
	{
		return new Vector2(float.Parse(w[i], CultureInfo.InvariantCulture), float.Parse(w[i + 1], CultureInfo.InvariantCulture));
	}

	static void Touch(TouchPhase phase, Vector2 p)
	{
		finger = p;
		Input.SetTouch(0, p, phase);
		Frames(1);
	}

	public static void Frames(int n)
	{
		// The loop stops early once quit is requested. "[quit]" prints whenever the flag is set
		// after the loop, even if it was set before this call.
		for (int i = 0; i < n && !Engine.QuitRequested; i++)
			Engine.Frame();
		if (Engine.QuitRequested)
			Console.WriteLine("[quit]");
	}
}

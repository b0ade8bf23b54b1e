/*
 * Runs the game from the console. The arguments set the screen size, the prefs file, the random
 * seed and the first scene, and Start resets World and loads that scene. Each later input line
 * goes to Command, which picks an action by its first word: load a scene, advance time, press and
 * release the pointer through Tap or Drag, call a button handler through Click, print labels
 * through Show, or list the prefs. An error in a command is printed after "?" and the loop goes on
 * until input ends or a "quit" line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Starts the game: loads a scene, then takes commands from standard input, one a line
/// (scene, wait, tap, drag, click, show, prefs, quit).
/// </summary>
public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "Menu";
		string prefs = "playerprefs.txt";
		// Runs differ unless --seed is given, since the default seed comes from the tick count.
		int seed = Environment.TickCount;
		for(int i = 0; i < args.Length; i++)
		{
			if(args[i] == "--screen")
			{
				// "--screen 640x960" sets width 640 and height 960; a bad value throws here,
				// outside the loop that catches command errors.
				string[] wh = args[++i].Split('x');
				Screen.width = int.Parse(wh[0]);
				Screen.height = int.Parse(wh[1]);
			}
			else if(args[i] == "--prefs")
			{
				prefs = args[++i];
			}
			else if(args[i] == "--seed")
			{
				seed = int.Parse(args[++i]);
			}
			else
			{
				// Any other argument is the scene name; if there are several, the last one wins.
				scene = args[i];
			}
		}
		PlayerPrefs.path = prefs;
		Start(scene, seed);

		string line;
		// Trim lets " quit " end the loop too, and end of input (null) also ends it.
		while((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			try
			{
				Command(line);
			}
			catch(Exception e)
			{
				// The inner exception is printed first because Click runs handlers through
				// reflection, which wraps their exceptions in a TargetInvocationException.
				Console.WriteLine("? " + (e.InnerException ?? e).Message);
			}
		}
		return 0;
	}

	// an empty world with the scene loader, then the first scene
	public static void Start(string scene, int seed)
	{
		World.Reset(seed);
		// The loader is set before LoadScene, so the first scene is also built by Scenes.Build and
		// announced.
		World.SceneLoader = name => { Scenes.Build(name); Console.WriteLine("scene " + name + " loaded"); };
		World.LoadScene(scene);
		World.Frame();
	}

	static float F(string s)
	{
		// The invariant culture makes "0.5" parse the same on any locale.
		return float.Parse(s, CultureInfo.InvariantCulture);
	}

	public static void Command(string line)
	{
		// Blank lines and lines starting with # are ignored; a command missing arguments throws
		// IndexOutOfRangeException, which Main prints.
		string[] w = line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if(w.Length == 0 || w[0].StartsWith("#"))
		{
			return;
		}
		switch(w[0])
		{
			case "scene":
				Application.LoadLevel(w[1]);
				World.Frame();
				World.Frame();
				break;
			case "wait":
				World.Run(F(w[1]));
				break;
			case "tap":
				Tap(F(w[1]), F(w[2]));
				break;
			case "drag":
				Drag(F(w[1]), F(w[2]), F(w[3]), F(w[4]), F(w[5]));
				break;
			case "click":
				Click(w[1]);
				break;
			case "show":
				Show();
				break;
			case "prefs":
				foreach(var pair in PlayerPrefs.All)
				{
					Console.WriteLine(pair.Key + "=" + pair.Value);
				}
				break;
			default:
				Console.WriteLine("? unknown command " + w[0]);
				break;
		}
	}

	public static void Tap(float x, float y)
	{
		World.Press(x, y);
		World.Frame();
		World.Release();
	}

	public static void Drag(float x1, float y1, float x2, float y2, float seconds)
	{
		World.Press(x1, y1);
		World.Frame();
		// Frame count is seconds over FrameTime, rounded, at least 1: with a FrameTime of 0.02,
		// 0.5 s gives 25 frames, and 0 s gives 1 frame that jumps straight to the end.
		int frames = Math.Max(1, (int)Math.Round(seconds / World.FrameTime));
		for(int i = 1; i <= frames; i++)
		{
			// With i running up to frames, the last move lands exactly on (x2, y2); the start
			// point is held only during the press frame.
			World.Move(x1 + (x2 - x1) * i / frames, y1 + (y2 - y1) * i / frames);
			World.Frame();
		}
		World.Release();
	}

	// a UI button: calls the public method on each script of the scene that has it; where a button
	// object sends it, only while one is shown and enabled
	public static void Click(string method)
	{
		List<UIButtonMessage> senders = new List<UIButtonMessage>();
		foreach(GameObject go in World.Objects)
		{
			UIButtonMessage sender = go.GetComponent<UIButtonMessage>();
			if(sender != null && sender.functionName == method)
			{
				senders.Add(sender);
			}
		}
		// If a button sends this method but none is active in the hierarchy and enabled, the call
		// is refused; a method that no button sends is still called.
		if(senders.Count > 0 && !senders.Exists(s => s.gameObject.activeInHierarchy && (s.GetComponent<UIButton>() == null || s.GetComponent<UIButton>().isEnabled)))
		{
			Console.WriteLine("? the button for " + method + " is hidden or disabled");
			return;
		}
		bool found = false;
		// A copy is walked so that handlers adding or removing objects don't disturb the loop.
		foreach(GameObject go in new List<GameObject>(World.Objects))
		{
			foreach(MonoBehaviour script in go.GetComponents<MonoBehaviour>())
			{
				// Every script with a public, parameterless method of that name is called, not
				// just the first one found.
				var m = script.GetType().GetMethod(method);
				if(m != null && m.GetParameters().Length == 0)
				{
					m.Invoke(script, null);
					found = true;
				}
			}
		}
		if(!found)
		{
			Console.WriteLine("? no button " + method);
		}
	}

	public static void Show()
	{
		Console.WriteLine("scene " + Application.loadedLevelName + ", camera y " + Camera.main.transform.position.y.ToString("F2", CultureInfo.InvariantCulture));
		foreach(GameObject go in World.Objects)
		{
			UILabel label = go.GetComponent<UILabel>();
			// Only active labels with non-empty text are printed.
			if(label != null && go.activeInHierarchy && label.text != "")
			{
				Console.WriteLine(go.name + ": " + label.text);
			}
		}
	}
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Plays the engine's part: sets the screen and the saved-progress file, starts the game manager
/// on a new GameObject, then runs frames while reading commands from standard input:
/// tap X Y, drag X1 Y1 X2 Y2, key NAME, wait SECONDS, screen, quit.
/// </summary>
public static class Program
{
	private static int logPrinted = 0;
	
	public static int Main(string[] args)
	{
		Host.SetScreen(960, 640);
		Host.PrefsPath = args.Length > 0 ? args[0] : "prefs.txt";
		Host.SceneBuilder = BuildScene;
		new GameObject("Game").AddComponent<CritterEscape>();
		Host.Run(0.5f);
		Console.WriteLine("Started. Commands: tap X Y | drag X1 Y1 X2 Y2 | key NAME | wait SECONDS | screen | quit");
		string line;
		while(!Host.QuitRequested && (line = Console.ReadLine()) != null)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			float[] n = w.Skip(1).Select(s => float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float v) ? v : 0).ToArray();
			switch(w.Length == 0 ? "" : w[0])
			{
			case "tap": Host.Tap(n[0], n[1]); break;
			case "drag": Host.Drag(n[0], n[1], n[2], n[3]); break;
			case "key": Host.PressKey(Enum.Parse<KeyCode>(w[1])); Host.Step(); break;
			case "wait": Host.Run(n[0]); break;
			case "screen": PrintScreen(); break;
			case "quit": Application.Quit(); break;
			case "": break;
			default: Console.WriteLine("unknown command: " + w[0]); break;
			}
		}
		PrintLog();
		return 0;
	}
	
	/// <summary>
	/// A level scene holds the level script of its name (when the build has one) and the player.
	/// </summary>
	private static void BuildScene(string name)
	{
		Type script = typeof(CritterEscape).Assembly.GetType(name);
		if(script != null)
		{
			new GameObject(name).AddComponent(script);
		}
		if(name.StartsWith("Level"))
		{
			GameObject player = new GameObject("Player");
			player.AddComponent<Animation>();
			player.AddComponent<BoxCollider>();
			player.AddComponent<CEPlayer>();
		}
	}
	
	private static void PrintScreen()
	{
		Console.WriteLine("--- screen " + Screen.width + "x" + Screen.height + " ---");
		foreach(List<Sprite> layer in SpriteCollection.Layers)
		{
			foreach(Sprite sprite in layer)
			{
				string name = AtlasName(sprite);
				Rect r = sprite.DrawnPosition;
				if(sprite.Alpha > 0 && r.width > 0 && r.x < Screen.width && r.xMax > 0 && r.y < Screen.height && r.yMax > 0 && name != null)
				{
					Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} at ({1:0},{2:0}) {3:0}x{4:0} alpha {5:0.##}", name, r.x, r.y, r.width, r.height, sprite.Alpha));
				}
			}
		}
		foreach(TextLabel label in SpriteCollection.Labels)
		{
			Console.WriteLine("label \"" + label.Text + "\"");
		}
		foreach(string gui in Host.GuiLines)
		{
			Console.WriteLine("gui " + gui);
		}
		PrintLog();
	}
	
	private static void PrintLog()
	{
		for(; logPrinted < Host.Log.Count; logPrinted++)
		{
			Console.WriteLine("log: " + Host.Log[logPrinted]);
		}
	}
	
	/// <summary>
	/// The GUIAtlas name of the sprite's texture rect, preferring names of its material's atlas;
	/// null for glyphs of text labels and for empty rects.
	/// </summary>
	private static string AtlasName(Sprite sprite)
	{
		string atlas = sprite.Material == null ? "" : sprite.Material.name.TrimStart('m').Split('_')[0] + "_";
		string found = null;
		foreach(FieldInfo field in typeof(GUIAtlas).GetFields(BindingFlags.Public | BindingFlags.Static))
		{
			object value = field.GetValue(null);
			if(value is Rect rect && rect == sprite.TexturePosition && (found == null || field.Name.StartsWith(atlas)))
			{
				found = field.Name;
			}
			else if(value is Dictionary<string, Rect> slices)
			{
				foreach(KeyValuePair<string, Rect> slice in slices.Where(s => s.Value == sprite.TexturePosition && found == null))
				{
					found = field.Name + "[" + slice.Key + "]";
				}
			}
		}
		return sprite.TexturePosition.width > 0 ? found : null;
	}
}

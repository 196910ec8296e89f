using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: the engine stand-in and the game's statics start afresh, with saved
/// progress in a file of the test's own.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string PrefsFile = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid() + ".txt");
	
	protected GameTest()
	{
		Host.PrefsPath = PrefsFile;
		Host.Reset();
		CritterEscape.CurrentMenu = null;
		CritterEscape.Player = null;
		CritterEscape.ProductionAPI = CritterEscape.ProductionAPIs.NONE;
		AchievementsManager.AchievmentUpdateList.Clear();
		SpriteCollection.RemoveLayers();
	}
	
	/// <summary>
	/// Starts the game as the host does: a new GameObject with the game manager.
	/// </summary>
	protected CritterEscape StartGame()
	{
		CritterEscape game = new GameObject("Game").AddComponent<CritterEscape>();
		Host.Run(0.5f);
		return game;
	}
	
	protected static bool Logged(string line)
	{
		return Host.Log.Contains(line);
	}
	
	/// <summary>
	/// Taps the centre of a sprite.
	/// </summary>
	protected static void Tap(Sprite sprite)
	{
		Host.Tap(sprite.ScreenPosition.x + sprite.ScreenPosition.width / 2, sprite.ScreenPosition.y + sprite.ScreenPosition.height / 2);
	}
	
	public void Dispose()
	{
		Assert.Empty(Host.Errors);
		Host.Reset();
		File.Delete(PrefsFile);
	}
}

/*
 * Checks CritterEscape's level flow, achievement posting and saved progress. The constructor's
 * SceneBuilder gives every loaded scene a player and a trigger finish 10 units along x, plus a
 * GameObject carrying the level script whenever the game's assembly has a type named after the
 * scene. Tests call StartGame and Load, advance Host, and compare log lines, the current menu
 * type, static counters and PlayerPrefs. Calling Host.Reset, clearing CurrentMenu and calling
 * StartGame again serves as a later session over the same saved prefs.
 */
using UnityEngine;
using Xunit;

public class GameManagerTests : GameTest
{
	public GameManagerTests()
	{
		Host.SceneBuilder = name =>
		{
			// The scene name is looked up as a type name, so a scene whose name matches no type
			// gets only the player and finish.
			System.Type script = typeof(CritterEscape).Assembly.GetType(name);
			if(script != null)
			{
				new GameObject(name).AddComponent(script);
			}
			// AddComponent returns the collider, hence .gameObject to put CEPlayer on the same
			// object.
			new GameObject("Player").AddComponent<BoxCollider>().gameObject.AddComponent<CEPlayer>();
			GameObject finish = new GameObject("Finish");
			finish.tag = "FinishPoint";
			finish.transform.position = new Vector3(10, 0, 0);
			finish.AddComponent<BoxCollider>().isTrigger = true;
		};
	}
	
	private static void Load(int level)
	{
		CritterEscape.LoadLevel(level);
		Host.Step();
	}
	
	[Fact]
	public void LevelScriptsHearLoadStartFailAndComplete()
	{
		StartGame();
		Load(80);
		// Loading raises Loaded and then Started, in that order.
		Assert.Equal(new[] { "Level80 Loaded", "Level80 Started" }, Host.Log.FindAll(l => l.StartsWith("Level80 ")));
		Assert.IsType<HUD>(CritterEscape.CurrentMenu);
		Assert.True(CritterEscape.GameplayActive);
		
		// Being caught and then splattered still fails the level only once.
		CritterEscape.Player.SetCaught(null);
		CritterEscape.Player.SetSplattered();
		Assert.Single(Host.Log.FindAll(l => l == "Level80 Failed"));
		// The reload after the failure starts level 80 a second time.
		Host.Run(2.5f);
		Assert.Equal(2, Host.Log.FindAll(l => l == "Level80 Started").Count);
		
		// Restarting from the pause menu before the reload drops that reload.
		CritterEscape.Player.SetCaught(null);
		Host.PressKey(KeyCode.Escape);
		Host.Run(0.5f);
		Host.Tap(80, 100);
		Host.Run(0.5f);
		Assert.Equal(3, Host.Log.FindAll(l => l == "Level80 Started").Count);
		// The earlier pending reload does not add a fourth start.
		Host.Run(2.5f);
		Assert.Equal(3, Host.Log.FindAll(l => l == "Level80 Started").Count);
		
		// Two steps on the finish trigger complete level 80, start level 81 and unlock one
		// achievement.
		CritterEscape.Player.transform.position = new Vector3(10, 0, 0);
		Host.Step();
		Host.Step();
		Assert.True(Logged("Level80 Completed"));
		Assert.True(Logged("Level81 Started"));
		Assert.Equal(1, CritterEscape.GetAchievementCount());
		
		// A caught player cannot finish, and leaving its level for the menus drops the reload.
		CritterEscape.Player.SetCaught(null);
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		// The caught state survives the pause and unpause, so standing on the finish does not
		// complete level 81.
		CritterEscape.Player.transform.position = new Vector3(10, 0, 0);
		Host.Step();
		Host.Step();
		Assert.False(Logged("Level81 Completed"));
		CritterEscape.ReturnToLevelSelect();
		// After leaving for level select the pending reload never fires, leaving a single start of
		// level 81.
		Host.Run(2.5f);
		Assert.IsType<LevelSelect>(CritterEscape.CurrentMenu);
		Assert.Single(Host.Log.FindAll(l => l == "Level81 Started"));
		
		// Level 8 starts under the prologue HUD without a Loaded line, level 86 logs nothing at
		// all, and level 99 logs Loaded.
		Load(8);
		Assert.False(Logged("Level8 Loaded"));
		Assert.True(Logged("Level8 Started"));
		Assert.IsType<PrologueHUD>(CritterEscape.CurrentMenu);
		Load(86);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("Level86"));
		Load(99);
		Assert.True(Logged("Level99 Loaded"));
		
		// After the zone's last level the game goes back to the chapter select.
		Load(216);
		CritterEscape.CompleteLevel();
		Host.Step();
		Assert.IsType<ChapterSelect>(CritterEscape.CurrentMenu);
	}
	
	[Fact]
	public void AchievementsUnlockOnceAcrossSessionsAndPostProgress()
	{
		StartGame();
		Load(80);
		// Set to 49 and pre-incremented, the counter is 50 when it is checked.
		CritterEscape.WelkGuardsKOd = 49;
		AchievementsManager.CheckForAchievement("WelkGuardsKOd", ++CritterEscape.WelkGuardsKOd);
		AchievementsManager.CheckForAchievement("KOdByTCB", 100);
		// An unknown counter name only produces a log line.
		AchievementsManager.CheckForAchievement("NoSuchCounter", 1);
		CritterEscape.FailLevel();
		// The unlock and the full progress bar.
		Assert.Equal(2, Host.Log.FindAll(l => l == "ReportProgress 2836138755 100").Count);
		Assert.True(Logged("Logging Unknown Achievement: NoSuchCounter"));
		Assert.Equal(1, PlayerPrefs.GetInt("AC6"));
		
		// Later level ends post only what changed: here, a finished level replayed.
		Load(80);
		CritterEscape.CompleteLevel();
		Load(80);
		CritterEscape.CompleteLevel();
		Assert.Equal(2, Host.Log.FindAll(l => l == "ReportProgress 2836138755 100").Count);
		// The replay posts progress for a different achievement once, while the full bar of the
		// unlocked one is not posted again.
		Assert.Single(Host.Log.FindAll(l => l.StartsWith("ReportProgress 2839944102 ")));
		Assert.Equal(1, CritterEscape.LevelsReplayed);
		
		// A later session: the saved flag keeps the unlock from posting again.
		Host.Reset();
		CritterEscape.CurrentMenu = null;
		StartGame();
		// The counter's 50 is restored from saved data, and checking it again posts nothing new.
		Assert.Equal(50, CritterEscape.WelkGuardsKOd);
		AchievementsManager.CheckForAchievement("WelkGuardsKOd", 50);
		AchievementsManager.BatchUpdateAchievements();
		Assert.Single(Host.Log.FindAll(l => l == "ReportProgress 2836138755 100"));
	}
	
	[Fact]
	public void ACounterThatSkipsItsTargetUnlocksOnce()
	{
		StartGame();
		AchievementsManager.CheckForAchievement("WelkGuardsKOd", 49);
		AchievementsManager.BatchUpdateAchievements();
		// Jumping from 49 straight to 51 still unlocks, and 52 afterwards posts nothing more; at
		// 49 the posted progress is 98, that is 49 of a target of 50.
		AchievementsManager.CheckForAchievement("WelkGuardsKOd", 51);
		AchievementsManager.BatchUpdateAchievements();
		AchievementsManager.CheckForAchievement("WelkGuardsKOd", 52);
		AchievementsManager.BatchUpdateAchievements();
		Assert.True(Logged("ReportProgress 2836138755 98"));
		Assert.Equal(1, PlayerPrefs.GetInt("AC6"));
		Assert.Single(Host.Log.FindAll(l => l == "ReportProgress 2836138755 100"));
	}
	
	[Fact]
	public void TheFinalAchievementNeedsEveryTotal()
	{
		StartGame();
		// Every public int field of CritterEscape is saved, set to 1500 and put back in the
		// finally block so later tests see their old values.
		System.Reflection.FieldInfo[] counters = System.Array.FindAll(typeof(CritterEscape).GetFields(), f => f.FieldType == typeof(int));
		object[] kept = System.Array.ConvertAll(counters, f => f.GetValue(null));
		try
		{
			foreach(System.Reflection.FieldInfo field in counters)
			{
				field.SetValue(null, 1500);
			}
			AchievementsManager.CheckForFinalAchievement();
			Assert.Equal(0, PlayerPrefs.GetInt("AC36"));
			// With every counter at 1500, setting LevelsCompleted to 324 is what turns the check
			// from locked to unlocked.
			PlayerPrefs.SetInt("LevelsCompleted", 324);
			AchievementsManager.CheckForFinalAchievement();
			Assert.Equal(1, PlayerPrefs.GetInt("AC36"));
		}
		finally
		{
			for(int i = 0; i < counters.Length; i++)
			{
				counters[i].SetValue(null, kept[i]);
			}
		}
	}
	
	[Fact]
	public void SavedProgressSurvivesARestart()
	{
		StartGame();
		CritterEscape.PlayerCrystalsPurchased = 30;
		CritterEscape.PlayerCrystalsSpent = 12;
		// A purchase or spend is kept even when the game is never quit.
		Host.Reset();
		Assert.Equal(12, PlayerPrefs.GetInt("PlayerCrystalsSpent"));
		CritterEscape.CurrentMenu = null;
		StartGame();
		CritterEscape.ActiveHat = "Ninja";
		CritterEscape.IsMuted = true;
		CritterEscape.KOdByTraps = 7;
		Application.Quit();
		
		Host.Reset();
		CritterEscape.CurrentMenu = null;
		// Zeroing KOdByTraps before the restart shows that the 7 comes back from saved data.
		CritterEscape.KOdByTraps = 0;
		StartGame();
		// Crystals are purchased minus spent: 30 - 12 = 18.
		Assert.Equal(18, CritterEscape.PlayerCrystals);
		Assert.Equal("Ninja", CritterEscape.ActiveHat);
		Assert.True(CritterEscape.IsMuted);
		// Mute is applied as a listener volume of 0.
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(7, CritterEscape.KOdByTraps);
	}
	
	[Fact]
	public void ACompletedBonusLevelShowsTheTallyAndMenusLeaveTheLevel()
	{
		StartGame();
		Load(150);
		// Completing bonus level 150 shows the tally instead of loading level 151.
		CritterEscape.CompleteLevel();
		Host.Step();
		Assert.IsType<PostBonusMenu>(CritterEscape.CurrentMenu);
		Assert.False(Logged("LoadLevel Level151"));
		
		CritterEscape.ReturnToLevelSelect();
		Host.Step();
		Assert.IsType<LevelSelect>(CritterEscape.CurrentMenu);
		// Returning to level select also loads the menu scene and ends gameplay.
		Assert.Equal(CritterEscape.MenuScene, Application.loadedLevelName);
		Assert.False(CritterEscape.GameplayActive);
	}
}

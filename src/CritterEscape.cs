using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game manager. The host starts the game by adding this component to a new GameObject: it
/// survives every level load, keeps the saved progress, shows one screen at a time (a component
/// on the manager's GameObject) and runs the level flow. Everything the other scripts use is static.
/// </summary>
public class CritterEscape : MonoBehaviour
{
	public enum ProductionAPIs { NONE, CRYSTAL, MOBAGE }
	public enum SupportedLanguages { ENGLISH, KOREAN }
	
	/// <summary>
	/// Clips of the screens shown between levels.
	/// </summary>
	public class InterLevelClips
	{
		public AudioClip sRetry;
		public AudioClip sNext;
		public AudioClip sMain;
	}
	
	//---------------------------------------------------------------------------
	// Settings
	//---------------------------------------------------------------------------
	
	public static ProductionAPIs ProductionAPI = ProductionAPIs.NONE;
	public static SupportedLanguages CurrentLanguage = SupportedLanguages.ENGLISH;
	public static Vector2 BaseResolution = new Vector2(960, 640);
	public static float GameTimeScale = 1;
	public static Rect ChallengeStarTexture = GUIAtlas.HUDAtlas_GRAPHIC_ChallengeStar;
	
	public static int LightningPurchaseCost = 5;
	public static int GhostPurchaseCost = 5;
	public static int BeakerPurchaseCost = 10;
	public static int WelkHatPurchaseCost = 15;
	public static int MightyMuckPurchaseCost = 25;
	
	/// <summary>
	/// Screens this build holds, by the name DisplayMenu is asked for.
	/// </summary>
	private static readonly Type[] Menus = { typeof(StartMenu), typeof(AboutPage), typeof(StoreMenu), typeof(PauseMenu), typeof(PostBonusMenu), typeof(HUD),
		typeof(PrologueHUD), typeof(HelpScreen), typeof(ChapterSelect), typeof(LevelSelect), typeof(CustomizationMenu) };
	
	/// <summary>
	/// The scene loaded when a level is left for the menus.
	/// </summary>
	public const string MenuScene = "Menus";
	
	/// <summary>
	/// Saved under their own names: the achievement counters and the prologue level reached.
	/// </summary>
	private static readonly string[] SavedCounters = { "GuardamatonsKOd", "WelkGuardsKOd", "KOdByWelkGuard", "KOdByGuardamaton", "KOdByTCB", "CrittersSacrificed",
		"EscapeAlertedGuardByPickup", "TotalButterfliesCollected", "TotalPickupsCollected", "RampagePickupsCollected", "GhostPickupsCollected",
		"WelkHatPickupsCollected", "FlashPickupsCollected", "GaseousPickupsCollected", "ScientistsAlerted", "ScientistsKOd", "CagesOpened", "CrittersRescued",
		"KOdByOozePit", "KOdByFirePit", "KOdByLaserGrid", "AlarmsCanceledByPickups", "SwitchesHit", "KOdEnemiesWithTraps", "KOdByTraps", "LevelsReplayed",
		"CurrentPrologueLevel" };
	
	//---------------------------------------------------------------------------
	// State
	//---------------------------------------------------------------------------
	
	public static CritterEscape Instance = null;
	public static MonoBehaviour CurrentMenu = null;
	public static MonoBehaviour LevelScript = null;
	public static bool ModalScreenIsActive = false;
	public static bool GameplayActive = false;
	
	public static ZoneData[] Zones;
	public static int CurrentZone = 0;
	public static int CurrentChapter = 0;
	public static int CurrentLevel = 1;
	public static int CurrentPrologueLevel = 1;
	
	public static AudioClip sClick;
	public static AudioClip sPurchase;
	public static InterLevelClips InterLevelControl = new InterLevelClips();
	public static bool IsMuted = false;
	public static string ActiveHat = "";
	
	public static float TimePauseStarted = 0;
	public static float TimeLevelPaused = 0;
	
	public static CEPlayer Player = null;
	public static bool Alarmed = false;
	public static float EnemyViewMod = 1;
	public static int TotalEnemies, EnemiesDefeated, TimesSeenByEnemies, RescuedCritters, LostCritters, InAppPurchasesThisSession, BonusTacosCollected, BonusTacosTotal;
	
	private static int crystalsPurchased, crystalsSpent;
	
	/// <summary>
	/// Saved as soon as it changes, so no purchase or spend is lost.
	/// </summary>
	public static int PlayerCrystalsPurchased
	{
		get { return crystalsPurchased; }
		set { crystalsPurchased = value; PlayerPrefs.SetInt("PlayerCrystalsPurchased", value); PlayerPrefs.Save(); }
	}
	
	public static int PlayerCrystalsSpent
	{
		get { return crystalsSpent; }
		set { crystalsSpent = value; PlayerPrefs.SetInt("PlayerCrystalsSpent", value); PlayerPrefs.Save(); }
	}
	
	public static int PlayerCrystals
	{
		get { return PlayerCrystalsPurchased - PlayerCrystalsSpent; }
	}
	
	public static int GuardamatonsKOd, WelkGuardsKOd, KOdByWelkGuard, KOdByGuardamaton, KOdByTCB, CrittersSacrificed, EscapeAlertedGuardByPickup;
	public static int TotalButterfliesCollected, TotalPickupsCollected, RampagePickupsCollected, GhostPickupsCollected, WelkHatPickupsCollected,
		FlashPickupsCollected, GaseousPickupsCollected, ScientistsAlerted, ScientistsKOd, CagesOpened, CrittersRescued, KOdByOozePit, KOdByFirePit,
		KOdByLaserGrid, AlarmsCanceledByPickups, SwitchesHit, KOdEnemiesWithTraps, KOdByTraps, LevelsReplayed;
	
	//---------------------------------------------------------------------------
	// Start
	//---------------------------------------------------------------------------
	
	private void Awake()
	{
		Instance = this;
		DontDestroyOnLoad(gameObject);
		LoadProgress();
		LoadZones();
		
		sClick = Resources.Load("Game Sounds/button_click") as AudioClip;
		sPurchase = Resources.Load("Game Sounds/purchase") as AudioClip;
		InterLevelControl.sRetry = Resources.Load("Game Sounds/interlevel_retry") as AudioClip;
		InterLevelControl.sNext = Resources.Load("Game Sounds/interlevel_next") as AudioClip;
		InterLevelControl.sMain = Resources.Load("Game Sounds/interlevel_main") as AudioClip;
		
		// Every screen lays itself out for the base resolution scaled to the real screen.
		GUIAtlas.AspectMod = new Vector2(Screen.width / BaseResolution.x, Screen.height / BaseResolution.y);
		GUIAtlas.AspectY = GUIAtlas.AspectMod.y;
		
		StartMenu.UseIntroBG = true;
		DisplayMenu("StartMenu");
	}
	
	private void OnApplicationQuit()
	{
		SaveProgress();
	}
	
	/// <summary>
	/// Closes the current screen and opens the named one on the manager's GameObject. A name this
	/// build has no screen for is logged and the current screen stays.
	/// </summary>
	public static void DisplayMenu(string menu)
	{
		Type type = Array.Find(Menus, t => t.Name == menu);
		if(type == null)
		{
			Debug.Log(menu + " is not part of this build");
			return;
		}
		if(CurrentMenu != null)
		{
			CurrentMenu.GetType().GetMethod("Close").Invoke(null, null);
			// A closed screen reads no more input, even in the frame it is removed.
			CurrentMenu.StopAllCoroutines();
			Destroy(CurrentMenu);
		}
		SpriteCollection.RemoveLayers();
		CurrentMenu = (MonoBehaviour)Instance.gameObject.AddComponent(type);
		type.GetMethod("Setup").Invoke(null, null);
	}
	
	public static void PlaySound(AudioClip clip, Vector3 position)
	{
		PlaySound(clip, position, 1);
	}
	
	public static void PlaySound(AudioClip clip, Vector3 position, float volume)
	{
		if(clip != null)
		{
			AudioSource.PlayClipAtPoint(clip, position, volume);
		}
	}
	
	/// <summary>
	/// Stand-in for the analytics service: the event and its value go to the log.
	/// </summary>
	public static void TrackEvent(string name, bool immediate)
	{
		Debug.Log("TrackEvent " + name);
	}
	
	public static void TrackEvent(string name, float value, bool immediate)
	{
		Debug.Log("TrackEvent " + name + " " + value);
	}
	
	public static void LoadCutScene(string movie)
	{
		Handheld.PlayFullScreenMovie(movie);
		HelpScreen.IsFirstPlay = false;
		SaveProgress();
		DisplayMenu("ChapterSelect");
	}
	
	//---------------------------------------------------------------------------
	// Saved progress
	//---------------------------------------------------------------------------
	
	public static void LoadProgress()
	{
		foreach(string key in SavedCounters)
		{
			typeof(CritterEscape).GetField(key).SetValue(null, PlayerPrefs.GetInt(key, key == "CurrentPrologueLevel" ? 1 : 0));
		}
		crystalsPurchased = PlayerPrefs.GetInt("PlayerCrystalsPurchased");
		crystalsSpent = PlayerPrefs.GetInt("PlayerCrystalsSpent");
		IsMuted = PlayerPrefs.GetInt("IsMuted") == 1;
		AudioListener.volume = IsMuted ? 0 : 1;
		ActiveHat = PlayerPrefs.GetString("ActiveHat", "");
		HelpScreen.IsFirstPlay = PlayerPrefs.GetInt("IsFirstPlay", 1) == 1;
	}
	
	public static void SaveProgress()
	{
		foreach(string key in SavedCounters)
		{
			PlayerPrefs.SetInt(key, (int)typeof(CritterEscape).GetField(key).GetValue(null));
		}
		PlayerPrefs.SetInt("IsMuted", IsMuted ? 1 : 0);
		PlayerPrefs.SetString("ActiveHat", ActiveHat);
		PlayerPrefs.SetInt("IsFirstPlay", HelpScreen.IsFirstPlay ? 1 : 0);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// The number of levels completed at least once.
	/// </summary>
	public static int GetAchievementCount()
	{
		return PlayerPrefs.GetInt("LevelsCompleted");
	}
	
	/// <summary>
	/// Reads the zones from Resources/Levels: a line per chapter with its index and the challenge
	/// of each level.
	/// </summary>
	private static void LoadZones()
	{
		List<ChapterData> chapters = new List<ChapterData>();
		foreach(string line in ((TextAsset)Resources.Load("Levels")).text.Split('\n'))
		{
			string[] words = line.Trim().Split(' ');
			if(words[0] == "" || words[0].StartsWith("#"))
			{
				continue;
			}
			ChapterData chapter = new ChapterData { Index = int.Parse(words[0]), Levels = new LevelData[words.Length - 1] };
			for(int i = 1; i < words.Length; i++)
			{
				chapter.Levels[i - 1] = new LevelData { Challenge = (LevelData.Challenges)Enum.Parse(typeof(LevelData.Challenges), words[i]) };
			}
			chapters.Add(chapter);
		}
		Zones = new ZoneData[] { new ZoneData { Chapters = chapters.ToArray() } };
	}
	
	//---------------------------------------------------------------------------
	// Level flow
	//---------------------------------------------------------------------------
	
	/// <summary>
	/// Loads level n (scene "Level" + n). Chapter k holds levels 36k+1 to 36k+36.
	/// </summary>
	public static void LoadLevel(int level)
	{
		// A failed level's pending reload is dropped when a level loads.
		Instance.StopAllCoroutines();
		GameplayActive = false;
		Time.timeScale = 1;
		CurrentLevel = level;
		CurrentChapter = (level - 1) / 36;
		if(CurrentChapter == 0)
		{
			CurrentPrologueLevel = level;
		}
		Alarmed = false;
		EnemyViewMod = 1;
		TotalEnemies = EnemiesDefeated = TimesSeenByEnemies = RescuedCritters = LostCritters = BonusTacosCollected = BonusTacosTotal = 0;
		TimeLevelPaused = 0;
		PauseMenu.ResetPurchases();
		Application.LoadLevel("Level" + level);
	}
	
	private void OnLevelWasLoaded(int index)
	{
		if(!Application.loadedLevelName.StartsWith("Level"))
		{
			return;
		}
		Player = FindObjectOfType<CEPlayer>();
		Type type = Type.GetType(Application.loadedLevelName);
		LevelScript = type == null ? null : FindObjectOfType(type) as MonoBehaviour;
		SendToLevelScript("OnLevelLoad");
		GameplayActive = true;
		Time.timeScale = GameTimeScale;
		DisplayMenu(Zones[CurrentZone].Chapters[CurrentChapter].Index == 0 ? "PrologueHUD" : "HUD");
		SendToLevelScript("OnLevelStart");
	}
	
	private static void SendToLevelScript(string hook)
	{
		if(LevelScript != null)
		{
			LevelScript.GetType().GetMethod(hook).Invoke(LevelScript, null);
		}
	}
	
	/// <summary>
	/// The player was caught: the level ends once, and reloads after a short pause.
	/// </summary>
	public static void FailLevel()
	{
		if(!GameplayActive)
		{
			return;
		}
		GameplayActive = false;
		SendToLevelScript("OnLevelFailed");
		AchievementsManager.BatchUpdateAchievements();
		SaveProgress();
		Instance.StartCoroutine(Instance.ReloadAfterFailure());
	}
	
	private IEnumerator ReloadAfterFailure()
	{
		yield return new WaitForSeconds(2);
		ReloadLevel();
	}
	
	/// <summary>
	/// The player reached the FinishPoint: the level is recorded completed, then the bonus chapter
	/// shows its tally and the others go on to the next level.
	/// </summary>
	public static void CompleteLevel()
	{
		if(!GameplayActive)
		{
			return;
		}
		GameplayActive = false;
		SendToLevelScript("OnLevelComplete");
		if(PlayerPrefs.GetInt("Level" + CurrentLevel + "Completed") == 0)
		{
			PlayerPrefs.SetInt("Level" + CurrentLevel + "Completed", 1);
			PlayerPrefs.SetInt("LevelsCompleted", GetAchievementCount() + 1);
		}
		else
		{
			AchievementsManager.CheckForAchievement("LevelsReplayed", LevelsReplayed += 1);
		}
		AchievementsManager.BatchUpdateAchievements();
		SaveProgress();
		if(Zones[CurrentZone].Chapters[CurrentChapter].Index == 4)
		{
			DisplayMenu("PostBonusMenu");
		}
		else
		{
			NextLevel();
		}
	}
	
	/// <summary>
	/// Stops the level and opens the pause menu (the HUD's pause button and Escape).
	/// </summary>
	public static void PauseGame()
	{
		GameplayActive = false;
		Time.timeScale = 0;
		ModalScreenIsActive = true;
		DisplayMenu("PauseMenu");
	}
	
	/// <summary>
	/// Loads the next level; after the zone's last level the game goes back to the chapter select.
	/// </summary>
	public static void NextLevel()
	{
		if(CurrentLevel / 36 >= Zones[CurrentZone].Chapters.Length)
		{
			ReturnToChapterSelect();
			return;
		}
		LoadLevel(CurrentLevel + 1);
	}
	
	public static void ReloadLevel()
	{
		LoadLevel(CurrentLevel);
	}
	
	public static void ReloadPrologueLevel()
	{
		LoadLevel(CurrentPrologueLevel);
	}
	
	public static void ReturnToChapterSelect()
	{
		LeaveLevel();
		DisplayMenu("ChapterSelect");
	}
	
	public static void ReturnToLevelSelect()
	{
		LeaveLevel();
		DisplayMenu("LevelSelect");
	}
	
	private static void LeaveLevel()
	{
		// A failed level's pending reload is dropped with it.
		Instance.StopAllCoroutines();
		GameplayActive = false;
		Time.timeScale = 1;
		Player = null;
		LevelScript = null;
		Application.LoadLevel(MenuScene);
	}
}

/*
 * Drives the in-level screens and the chapter and level select through taps, key presses and timed
 * runs of the test host, and checks menus, time scale, saved settings and log lines. Every level
 * load builds its scene through BuildScene, which the constructor hands to the host. BuildScene
 * reads tooltipIds, so a test that wants prologue tooltip triggers must set that field before it
 * starts a level. StartLevel and Pause wrap the usual opening steps, and AssertDialogue waits for
 * the purchase dialogue before checking it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The in-level screens (HUD, prologue tooltips, pause menu, help, customization) and the chapter
/// and level select, each run from the game manager's start.
/// </summary>
public class ScreenTests : GameTest
{
	/// <summary>
	/// Empty by default, so BuildScene places no tooltip triggers unless a test assigns ids before
	/// it starts a level.
	/// </summary>
	private int[] tooltipIds = new int[0];
	
	public ScreenTests()
	{
		Host.SceneBuilder = BuildScene;
	}
	
	/// <summary>
	/// As the example host builds a level: its script, a player with a collider, plus a tooltip
	/// trigger every 10 units along x for each id in tooltipIds.
	/// </summary>
	private void BuildScene(string name)
	{
		// Looks the scene name up as a type in the game's assembly; when no type has that name,
		// the level gets no script object but still gets the player and triggers.
		Type script = typeof(CritterEscape).Assembly.GetType(name);
		if(script != null)
		{
			new GameObject(name).AddComponent(script);
		}
		GameObject player = new GameObject("Player");
		player.AddComponent<Animation>();
		player.AddComponent<BoxCollider>();
		player.AddComponent<CEPlayer>();
		for(int i = 0; i < tooltipIds.Length; i++)
		{
			GameObject trigger = new GameObject("Tooltip" + tooltipIds[i]);
			// Trigger i sits at x = 10 * (i + 1): with ids { 2, 0, 3 }, Tooltip2 is at 10,
			// Tooltip0 at 20 and Tooltip3 at 30.
			trigger.transform.position = new Vector3(10 * (i + 1), 0, 0);
			// Marked as a trigger, so the player's collider enters it instead of being blocked.
			trigger.AddComponent<BoxCollider>().isTrigger = true;
			trigger.AddComponent<PrologueTooltipTriggerScript>().TooltipId = tooltipIds[i];
		}
	}
	
	/// <summary>
	/// Starts the game, loads the level by number and then lets 0.2 seconds pass before the test
	/// acts.
	/// </summary>
	private void StartLevel(int level)
	{
		StartGame();
		CritterEscape.LoadLevel(level);
		Host.Run(0.2f);
	}
	
	/// <summary>
	/// Taps the HUD's pause button and lets the pause menu's intro play out.
	/// </summary>
	private static void Pause()
	{
		Tap(HUD.PauseButton);
		Host.Run(1.5f);
	}
	
	/// <summary>
	/// Waits half a second for the dialogue to fade in, then checks which atlas text it shows and
	/// that its alpha has reached 1 to two decimal places.
	/// </summary>
	private static void AssertDialogue(Rect text)
	{
		Host.Run(0.5f);
		Assert.Equal(text, PauseMenu.PurchaseDialogue.TexturePosition);
		Assert.Equal(1f, PauseMenu.PurchaseDialogue.Alpha, 2);
	}
	
	[Fact]
	public void PauseMenuPausesMutesBuysAndResumes()
	{
		// Level 80 is level 8 of chapter 2 (2 * 36 + 8), which the pause menu labels "2 - 8".
		StartLevel(80);
		Assert.IsType<HUD>(CritterEscape.CurrentMenu);
		Tap(HUD.PauseButton);
		Assert.IsType<PauseMenu>(CritterEscape.CurrentMenu);
		// The tap pauses at once: gameplay stops and the time scale is 0 before any time passes.
		Assert.False(CritterEscape.GameplayActive);
		Assert.Equal(0f, Time.timeScale);
		Host.Run(1.5f);
		Assert.Equal(96f, PauseMenu.BGTop.ScreenPosition.y, 1);
		Assert.Equal("2 - 8", PauseMenu.LevelText.Text);
		Assert.Equal(1f, PauseMenu.ReloadLevel.Scale, 2);
		Assert.Equal(1f, PauseMenu.Info.Scale, 2);
		Assert.Equal("p0", PauseMenu.CurrencyCounter.Text);
		
		// Mute, unmute, and a tap on nothing resumes the HUD.
		Tap(PauseMenu.Mute);
		Assert.True(CritterEscape.IsMuted);
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal(1f, PauseMenu.Unmute.Alpha);
		Tap(PauseMenu.Mute);
		Assert.False(CritterEscape.IsMuted);
		Assert.Equal(1f, AudioListener.volume);
		Assert.Equal(0f, PauseMenu.Unmute.Alpha);
		// A tap at the centre of the 960 by 640 screen hits no button and closes the pause menu.
		Host.Tap(480, 320);
		Assert.IsType<HUD>(CritterEscape.CurrentMenu);
		Assert.True(CritterEscape.GameplayActive);
		// Resuming restores the game's own time scale, not 1.
		Assert.Equal(CritterEscape.GameTimeScale, Time.timeScale);
		Assert.False(CritterEscape.ModalScreenIsActive);
		
		// Escape pauses too. Out of crystals: the store prompt, the store, and back.
		Host.PressKey(KeyCode.Escape);
		Host.Run(1.5f);
		Assert.IsType<PauseMenu>(CritterEscape.CurrentMenu);
		Tap(PauseMenu.Lightning_Button);
		AssertDialogue(GUIAtlas.HUDAtlas_TEXT_YouAreOutOfCrystals);
		Tap(PauseMenu.PP_BuyButton);
		Assert.IsType<StoreMenu>(CritterEscape.CurrentMenu);
		Host.Run(1);
		Tap(StoreMenu.ButtonBack);
		Host.Run(1.5f);
		Assert.IsType<PauseMenu>(CritterEscape.CurrentMenu);
		
		// Affordable: confirm spends and turns the mode on; cancel closes; the crystal panel.
		CritterEscape.PlayerCrystalsPurchased = 20;
		// Setting the balance directly does not refresh the buttons, so they are updated by hand.
		PauseMenu.UpdatePurchaseButtons();
		Tap(PauseMenu.Ghost_Button);
		AssertDialogue(GUIAtlas.HUDAtlas_TEXT_UseThisCrystal);
		Tap(PauseMenu.PP_BuyButton);
		Host.Run(1);
		// The amount spent equals exactly one Ghost price, counted from zero.
		Assert.Equal(CritterEscape.GhostPurchaseCost, CritterEscape.PlayerCrystalsSpent);
		Assert.True(CritterEscape.Player.StealthMode);
		Assert.Equal(GUIAtlas.HUDAtlas_GRAPHIC_SelectedPowerupBG, PauseMenu.Ghost_Button.TexturePosition);
		Assert.Equal(0f, PauseMenu.PurchaseDialogue.Alpha);
		Tap(PauseMenu.Beaker_Button);
		AssertDialogue(GUIAtlas.HUDAtlas_TEXT_UseThisCrystal);
		Tap(PauseMenu.PP_CancelButton);
		Assert.Equal(0f, PauseMenu.PurchaseDialogue.Alpha);
		// Cancelling the Beaker confirmation buys nothing.
		Assert.False(PauseMenu.DidPurchaseRampage);
		// The crystal panel shows its need-more-crystals text even with 20 crystals bought.
		Tap(PauseMenu.LuminContainer);
		AssertDialogue(GUIAtlas.HUDAtlas_TEXT_NeedMoreCrystals);
		Host.Tap(480, 320);
		Assert.Equal(0f, PauseMenu.PurchaseDialogue.Alpha);
		
		// Start over reloads once; menu goes to the level select; mute is saved on quit.
		Tap(PauseMenu.Mute);
		Tap(PauseMenu.ReloadLevel);
		Host.Run(0.2f);
		// Start over loads the level a second time, so the start line appears twice in the log.
		Assert.Equal(2, Host.Log.Count(l => l == "Level80 Started"));
		Pause();
		Tap(PauseMenu.MainMenu);
		Host.Run(0.2f);
		Assert.IsType<LevelSelect>(CritterEscape.CurrentMenu);
		// Leaving for the level select sets the time scale back to 1 even though the game was
		// paused.
		Assert.Equal(1f, Time.timeScale);
		Application.Quit();
		Assert.Equal(1, PlayerPrefs.GetInt("IsMuted"));
	}
	
	[Fact]
	public void PurchaseRules()
	{
		// Level 147 is level 3 of chapter 4 (4 * 36 + 3), and the pause menu labels it "B - 3".
		StartLevel(36 * 4 + 3);
		CritterEscape.PlayerCrystalsPurchased = 30;
		Pause();
		Assert.Equal("B - 3", PauseMenu.LevelText.Text);
		
		// Confirmed twice, spent once; Mighty Muck marks all four bought.
		Tap(PauseMenu.WelkHat_Button);
		AssertDialogue(GUIAtlas.HUDAtlas_TEXT_UseThisCrystal);
		Tap(PauseMenu.PP_BuyButton);
		// A second confirm right after the first must not charge again.
		Tap(PauseMenu.PP_BuyButton);
		Host.Run(1);
		Assert.Equal(CritterEscape.MightyMuckPurchaseCost, CritterEscape.PlayerCrystalsSpent);
		Assert.True(CritterEscape.Player.MightyMuckActive);
		Assert.True(PauseMenu.DidPurchaseFlash && PauseMenu.DidPurchaseGhost && PauseMenu.DidPurchaseRampage && PauseMenu.DidPurchaseWelkHat);
		foreach(Sprite button in new[] { PauseMenu.Lightning_Button, PauseMenu.Ghost_Button, PauseMenu.Beaker_Button, PauseMenu.WelkHat_Button })
		{
			Assert.Equal(GUIAtlas.HUDAtlas_GRAPHIC_SelectedPowerupBG, button.TexturePosition);
		}
		
		// A balance that falls while the confirmation is open gives the store prompt.
		PauseMenu.ResetPurchases();
		PauseMenu.UpdatePurchaseButtons();
		Tap(PauseMenu.Lightning_Button);
		AssertDialogue(GUIAtlas.HUDAtlas_TEXT_UseThisCrystal);
		// Brings the balance to zero while the confirmation is still open, so the buy tap finds
		// the crystals gone.
		CritterEscape.PlayerCrystalsSpent = CritterEscape.PlayerCrystalsPurchased;
		Tap(PauseMenu.PP_BuyButton);
		AssertDialogue(GUIAtlas.HUDAtlas_TEXT_YouAreOutOfCrystals);
		Assert.False(PauseMenu.DidPurchaseFlash);
		Host.Tap(480, 320);
		Assert.Equal(0f, PauseMenu.PurchaseDialogue.Alpha);
		
		// The error panel: an unskippable one stays up, a skippable one goes at a tap.
		PauseMenu.ShowPurchaseDialogue("Processing", "", true);
		Host.Tap(480, 320);
		Assert.True(PauseMenu.ShowingErrorPanel);
		Assert.Equal(0.85f, PauseMenu.LoadingBG.Alpha);
		Assert.Equal(GUIAtlas.HUDAtlas_GRAPHIC_Fader, PauseMenu.LoadingBG.TexturePosition);
		// Without the third argument the panel can be closed, and one tap hides it and clears the
		// background.
		PauseMenu.ShowPurchaseDialogue("Sorry...", "Purchase failed");
		Host.Tap(480, 320);
		Assert.False(PauseMenu.ShowingErrorPanel);
		Assert.Equal(0f, PauseMenu.LoadingBG.Alpha);
		Assert.IsType<PauseMenu>(CritterEscape.CurrentMenu);
	}
	
	[Fact]
	public void PrologueTooltipShowsOnceASecondAfterEntering()
	{
		// Triggers for tooltips 2, 0 and 3 are placed at x = 10, 20 and 30.
		tooltipIds = new[] { 2, 0, 3 };
		StartLevel(8);
		Assert.IsType<PrologueHUD>(CritterEscape.CurrentMenu);
		Transform player = CritterEscape.Player.transform;
		
		player.position = new Vector3(10, 0, 0);
		// After 0.9 seconds inside the first trigger, nothing is shown; by 1.4 seconds the sneak
		// tooltip is fully visible.
		Host.Run(0.9f);
		Assert.Equal(0f, PrologueHUD.Tooltip.Alpha);
		Host.Run(0.5f);
		Assert.Equal(GUIAtlas.HUDAtlas_GRAPHIC_TooltipSneak, PrologueHUD.Tooltip.TexturePosition);
		Assert.Equal(1f, PrologueHUD.Tooltip.Alpha, 2);
		
		// Entering the trigger for tooltip 0 leaves the current tooltip on screen.
		player.position = new Vector3(20, 0, 0);
		Host.Run(1.5f);
		Assert.Equal(1f, PrologueHUD.Tooltip.Alpha, 2);
		
		player.position = new Vector3(30, 0, 0);
		// Entering the third trigger fades the old tooltip out within half a second, and the
		// pickup tooltip appears about a second after entering.
		Host.Run(0.5f);
		Assert.Equal(0f, PrologueHUD.Tooltip.Alpha, 2);
		Host.Run(1);
		Assert.Equal(GUIAtlas.HUDAtlas_GRAPHIC_TooltipPickup, PrologueHUD.Tooltip.TexturePosition);
		Assert.Equal(1f, PrologueHUD.Tooltip.Alpha, 2);
		
		// Going back into the first trigger does not show its tooltip again.
		player.position = new Vector3(10, 0, 0);
		Host.Run(1.5f);
		Assert.Equal(GUIAtlas.HUDAtlas_GRAPHIC_TooltipPickup, PrologueHUD.Tooltip.TexturePosition);
		Assert.Equal(1f, PrologueHUD.Tooltip.Alpha, 2);
		
		// The prologue HUD pauses like the HUD.
		Pause();
		Assert.IsType<PauseMenu>(CritterEscape.CurrentMenu);
		Assert.Equal("T - 8", PauseMenu.LevelText.Text);
	}
	
	[Fact]
	public void HelpAndCustomizationOpenFromThePauseMenuAndReturn()
	{
		StartLevel(80);
		Pause();
		Tap(PauseMenu.CustomizationButton);
		Assert.IsType<CustomizationMenu>(CritterEscape.CurrentMenu);
		Assert.Equal(13, CustomizationMenu.HatButtons.Count);
		// Hat button 9 is the Ninja hat, which is applied, saved to player prefs and marked by the
		// selection background.
		Tap(CustomizationMenu.HatButtons[9]);
		Assert.Equal("Ninja", CritterEscape.ActiveHat);
		Assert.Equal("Ninja", PlayerPrefs.GetString("ActiveHat"));
		Assert.Equal(CustomizationMenu.HatButtons[9].ScreenPosition.center, CustomizationMenu.ActiveHatBG.ScreenPosition.center);
		// Hat button 0 sets the active hat to an empty string.
		Tap(CustomizationMenu.HatButtons[0]);
		Assert.Equal("", CritterEscape.ActiveHat);
		Tap(CustomizationMenu.HatButtons[4]);
		Tap(CustomizationMenu.ButtonBack);
		Assert.IsType<PauseMenu>(CritterEscape.CurrentMenu);
		// Picking hat button 4 before going back changes the pause menu's customization icon.
		Assert.Equal(GUIAtlas.CustomizationAtlas_GRAPHIC_FruitBasketIllus, PauseMenu.CustomizationIcon.TexturePosition);
		
		// Returning replays the pause menu's intro, so the test waits before tapping Info.
		Host.Run(1.5f);
		Tap(PauseMenu.Info);
		Assert.IsType<HelpScreen>(CritterEscape.CurrentMenu);
		Assert.Equal(GUIAtlas.HelpAtlas_GRAPHIC_HelpPage, HelpScreen.HelpPage.TexturePosition);
		Tap(HelpScreen.ButtonBack);
		Assert.IsType<PauseMenu>(CritterEscape.CurrentMenu);
		// Coming back from help leaves the game paused.
		Assert.Equal(0f, Time.timeScale);
		
		// Escape leaves either screen for the pause menu as well.
		Host.Run(1.5f);
		Tap(PauseMenu.Info);
		Host.PressKey(KeyCode.Escape);
		// One frame is stepped so that the Escape press is handled.
		Host.Step();
		Assert.IsType<PauseMenu>(CritterEscape.CurrentMenu);
		Host.Run(1.5f);
		Tap(PauseMenu.CustomizationButton);
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.IsType<PauseMenu>(CritterEscape.CurrentMenu);
	}
	
	[Fact]
	public void PlayAChapterAndALevelThenWalkBackToTheTitle()
	{
		StartGame();
		Tap(StartMenu.ButtonPlay);
		Host.Run(0.5f);
		Assert.IsType<ChapterSelect>(CritterEscape.CurrentMenu);
		// The chapter select shows six chapters, labelled 0 to 5.
		Assert.Equal(new[] { "0", "1", "2", "3", "4", "5" }, ChapterSelect.ChapterLabels.Select(l => l.Text));
		Tap(ChapterSelect.ChapterButtons[2]);
		Assert.IsType<LevelSelect>(CritterEscape.CurrentMenu);
		Assert.Equal(36, LevelSelect.LevelButtons.Count);
		Assert.Equal("36", LevelSelect.LevelLabels[35].Text);
		// Every one of the 36 level buttons must lie inside the 960 by 640 screen.
		Assert.All(LevelSelect.LevelButtons, b => Assert.True(b.ScreenPosition.xMin >= 0 && b.ScreenPosition.xMax <= 960 && b.ScreenPosition.yMax <= 640));
		Tap(LevelSelect.ButtonBack);
		Assert.IsType<ChapterSelect>(CritterEscape.CurrentMenu);
		Tap(ChapterSelect.ChapterButtons[2]);
		// Level button 7 in chapter 2 is level 8, which loads Level80.
		Tap(LevelSelect.LevelButtons[7]);
		Host.Run(0.2f);
		Assert.True(Logged("Level80 Loaded") && Logged("Level80 Started"));
		Assert.IsType<HUD>(CritterEscape.CurrentMenu);
		Assert.True(CritterEscape.GameplayActive);
		
		Pause();
		Tap(PauseMenu.MainMenu);
		Host.Run(0.2f);
		Assert.IsType<LevelSelect>(CritterEscape.CurrentMenu);
		Tap(LevelSelect.ButtonBack);
		Tap(ChapterSelect.ButtonBack);
		Assert.IsType<StartMenu>(CritterEscape.CurrentMenu);
	}
	
	[Fact]
	public void PrologueAndChapterFiveSkipTheLevelSelect()
	{
		// With first play already done the intro movie is skipped, and the saved prologue level
		// decides which level chapter 0 starts.
		PlayerPrefs.SetInt("IsFirstPlay", 0);
		PlayerPrefs.SetInt("CurrentPrologueLevel", 9);
		StartGame();
		Tap(StartMenu.ButtonPlay);
		Host.Run(0.5f);
		Assert.False(Logged("PlayFullScreenMovie CritterEscape_Intro.mp4"));
		Tap(ChapterSelect.ChapterButtons[1]);
		Assert.IsType<LevelSelect>(CritterEscape.CurrentMenu);
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.IsType<ChapterSelect>(CritterEscape.CurrentMenu);
		
		// The prologue chapter goes straight to the saved level 9 without a level select.
		Tap(ChapterSelect.ChapterButtons[0]);
		Host.Run(0.2f);
		Assert.True(Logged("Level9 Started"));
		Assert.IsType<PrologueHUD>(CritterEscape.CurrentMenu);
		Pause();
		Tap(PauseMenu.MainMenu);
		Host.Run(0.2f);
		Assert.IsType<ChapterSelect>(CritterEscape.CurrentMenu);
		
		// Chapter 5 also skips the level select and loads Level181, that is 5 * 36 + 1.
		Tap(ChapterSelect.ChapterButtons[5]);
		Host.Run(0.2f);
		Assert.True(Logged("LoadLevel Level181"));
		Assert.IsType<HUD>(CritterEscape.CurrentMenu);
		Pause();
		Tap(PauseMenu.MainMenu);
		Host.Run(0.2f);
		Assert.IsType<ChapterSelect>(CritterEscape.CurrentMenu);
		// Escape on the chapter select goes back to the title screen.
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.IsType<StartMenu>(CritterEscape.CurrentMenu);
	}
}

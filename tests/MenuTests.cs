/*
 * Drives the menus through simulated taps, drags, key presses and mouse state on Host, then checks
 * the current menu, sprite positions and scales, text, log lines and dialogue lines in
 * Host.GuiLines. The constructor gives level scenes a player and puts two menu statics back to
 * fixed values. Helpers open the about page from the start menu, drag its pages and finish a level
 * with set bonus counts so the tally opens.
 */
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	public MenuTests()
	{
		// A level scene as the example host builds it: the player on an animated, boxed object.
		Host.SceneBuilder = name =>
		{
			if(name.StartsWith("Level"))
			{
				GameObject player = new GameObject("Player");
				player.AddComponent<Animation>();
				player.AddComponent<BoxCollider>();
				player.AddComponent<CEPlayer>();
			}
		};
		// xUnit builds a new instance for each test, so these resets run before every test; the
		// legal-page test raises TotalPages to 5.
		AboutPage.TotalPages = 4;
		StoreMenu.LastHoldTime = 0;
	}
	
	private static void OpenAboutPage()
	{
		// Gear first, then info, each followed by a wait long enough for the next menu to appear.
		Tap(StartMenu.ButtonGear);
		Host.Run(0.7f);
		Tap(StartMenu.ButtonInfo);
		Host.Run(0.5f);
	}
	
	private static void DragPages(float dx)
	{
		// A horizontal drag at y 300; the 2.5 second run lets the page strip settle.
		Host.Drag(600, 300, 600 + dx, 300);
		Host.Run(2.5f);
	}
	
	/// <summary>
	/// The Okay button of the store's dialogue on the 960 x 640 screen.
	/// </summary>
	private static void TapOkay()
	{
		Host.Tap(480, 410);
		Host.Step();
	}
	
	private static void OpenTally(int level, int collected, int total)
	{
		CritterEscape.LoadLevel(level);
		Host.Step();
		CritterEscape.BonusTacosTotal = total;
		// The tally shows collected over total, as in the later "30/30" check.
		CritterEscape.BonusTacosCollected = collected;
		CritterEscape.CompleteLevel();
		Host.Step();
	}
	
	[Fact]
	public void AboutPagePagesOpensLinksAndReturns()
	{
		StartGame();
		OpenAboutPage();
		Assert.IsType<AboutPage>(CritterEscape.CurrentMenu);
		float dot = AboutPage.ImgActivePage.ScreenPosition.x;
		
		DragPages(-600);
		Assert.Equal(1f, AboutPage.activePage);
		// Each page moves the active-page dot 40 pixels right.
		Assert.Equal(dot + 40, AboutPage.ImgActivePage.ScreenPosition.x, 1);
		Tap(AboutPage.Social_Facebook);
		Tap(AboutPage.Social_Twitter);
		Tap(AboutPage.Social_Youtube);
		DragPages(-600);
		Tap(AboutPage.EvroTro_Logo);
		DragPages(-600);
		Tap(AboutPage.Selrolin_Logo);
		Tap(AboutPage.Selrolin_PrivacyPolicy);
		// Six links are opened across the pages.
		Assert.Equal(6, Host.Log.FindAll(l => l.StartsWith("OpenURL http")).Count);
		Assert.True(Logged("OpenURL http://www.studio.example/"));
		
		// Past the last page the strip springs back to it.
		DragPages(-600);
		Assert.Equal(3f, AboutPage.activePage);
		// TouchX rests at -3 × Screen.width × dMod, the offset of the last page.
		Assert.Equal(-3 * Screen.width * AboutPage.dMod, AboutPage.TouchX, 1);
		
		Tap(AboutPage.ButtonBack);
		Host.Run(0.5f);
		Assert.IsType<StartMenu>(CritterEscape.CurrentMenu);
		Assert.Contains(Host.Log, l => l.StartsWith("TrackEvent Time Logged In Media Menu "));
		
		// Opened again, it starts on the first page with the first dot lit.
		OpenAboutPage();
		Assert.Equal(0f, AboutPage.activePage);
		// The dot is back at its first-page position.
		Assert.Equal(dot, AboutPage.ImgActivePage.ScreenPosition.x, 1);
	}
	
	[Fact]
	public void AboutPageLegalPageOnlyUnderAnApiAndDragsAreNotTaps()
	{
		// The first API value adds the legal page, making five, but its link opens nothing; with
		// the second value the link opens.
		CritterEscape.ProductionAPI = CritterEscape.ProductionAPIs.MOBAGE;
		StartGame();
		OpenAboutPage();
		Assert.Equal(5, AboutPage.TotalPages);
		Tap(AboutPage.EA_EULA);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("OpenURL"));
		
		CritterEscape.ProductionAPI = CritterEscape.ProductionAPIs.CRYSTAL;
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		Assert.IsType<StartMenu>(CritterEscape.CurrentMenu);
		OpenAboutPage();
		Tap(AboutPage.EA_EULA);
		Assert.True(Logged("OpenURL http://tos.publisher.example/legalapp/mobileeula/US/en/OTHER/"));
		
		// A press that leaves the item, or one held a second, opens nothing.
		Host.Log.Clear();
		DragPages(-600);
		Rect facebook = AboutPage.Social_Facebook.ScreenPosition;
		// A press held 1.1 seconds on the item and then released opens nothing, and neither does a
		// drag starting on it and moving 300 pixels right.
		Host.SetMouse(facebook.center.x, facebook.center.y);
		Host.SetMouseButton(true);
		Host.Run(1.1f);
		Host.SetMouseButton(false);
		Host.Step();
		Host.Drag(facebook.center.x, facebook.center.y, facebook.center.x + 300, facebook.center.y);
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("OpenURL"));
		// TotalPages is put back to 4.
		AboutPage.TotalPages = 4;
	}
	
	[Fact]
	public void StoreListsPacksAndAnswersUnpaid()
	{
		StartGame();
		Tap(StartMenu.ButtonStore);
		Host.Run(0.5f);
		Assert.IsType<StoreMenu>(CritterEscape.CurrentMenu);
		// Four packs with fixed price labels, and the counter shows P followed by the crystal
		// count.
		Assert.Equal(new[] { "$0.99", "$1.99", "$4.99", "$9.99" }, new[] { StoreMenu.Prices[0].Text, StoreMenu.Prices[1].Text, StoreMenu.Prices[2].Text, StoreMenu.Prices[3].Text });
		Assert.Equal("P0", StoreMenu.CurrencyCounter.Text);
		
		Host.Drag(700, 330, 300, 330);
		Host.Run(2);
		Assert.Equal(2f, StoreMenu.activePage);
		// After the drag page 2 is active and its container is centred on the screen.
		Assert.Equal(Screen.width * 0.5f, StoreMenu.Containers[2].ScreenPosition.center.x, 0);
		Tap(StoreMenu.Containers[2]);
		Host.Step();
		// With no purchase approved the request fails, the dialogue reads Sorry and the loading
		// backdrop shows at 0.85 alpha.
		Assert.True(Logged("RequestPurchase 2000crystals"));
		Assert.Equal(new[] { "Window Sorry...", "Label Purchase failed", "Button Okay" }, Host.GuiLines);
		Assert.Equal(0.85f, StoreMenu.LoadingBG.Alpha);
		
		TapOkay();
		Assert.Empty(Host.GuiLines);
		// Okay clears the dialogue and the backdrop, and no crystals are added.
		Assert.Equal(0f, StoreMenu.LoadingBG.Alpha);
		Assert.Equal(0, CritterEscape.PlayerCrystals);
		
		Host.PressKey(KeyCode.Escape);
		Host.Run(0.5f);
		Assert.IsType<StartMenu>(CritterEscape.CurrentMenu);
		Assert.True(Logged("StoreMenu was closed"));
	}
	
	[Fact]
	public void PaidPurchasesAddCrystalsAndSideTapsBuyNothing()
	{
		StartGame();
		Tap(StartMenu.ButtonStore);
		Host.Run(0.5f);
		
		// Only the centred pack sells; a drag across it is no tap.
		InAppPurchaseManager.ApproveNextPurchase();
		Tap(StoreMenu.Containers[2]);
		Host.Drag(480, 330, 480, 600);
		Host.Step();
		Assert.DoesNotContain(Host.Log, l => l.StartsWith("RequestPurchase"));
		
		// The centred pack sells under the approval, adding 500 crystals and a congratulations
		// dialogue.
		Tap(StoreMenu.Containers[1]);
		Host.Step();
		Assert.Equal(500, CritterEscape.PlayerCrystals);
		Assert.Equal("P500", StoreMenu.CurrencyCounter.Text);
		Assert.Equal("Window Congratulations!", Host.GuiLines[0]);
		TapOkay();
		
		InAppPurchaseManager.ApproveNextPurchase();
		Tap(StoreMenu.Containers[1]);
		// A second purchase brings the counter to P1000; the P sprite on the loading layer swells
		// past scale 1 and settles back to 1 within half a second.
		Host.Run(0.25f);
		Assert.Equal("P1000", StoreMenu.CurrencyCounter.Text);
		Sprite p = SpriteCollection.Layers[StoreMenu.mLoadingLayer].Find(s => s.TexturePosition == GUIAtlas.TitleAtlas_NUMBERS_Teal['P']);
		Assert.True(p.Scale > 1);
		Host.Run(0.5f);
		Assert.Equal(1f, p.Scale);
		TapOkay();
	}
	
	[Fact]
	public void DialogueThatCannotBeSkippedStays()
	{
		StartGame();
		Tap(StartMenu.ButtonStore);
		Host.Run(0.5f);
		// With the third argument true, the dialogue stays up through the Okay tap.
		StoreMenu.ShowPurchaseDialogue("Please wait", "Contacting the store", true);
		Host.Step();
		TapOkay();
		Assert.Equal("Window Please wait", Host.GuiLines[0]);
		Assert.Equal(0.85f, StoreMenu.LoadingBG.Alpha);
		
		// The billing answer makes it skippable.
		Host.Tap(100, 100);
		StoreMenu.StoreMenuInstance.OnPurchaseFailed("declined");
		Host.Step();
		Assert.Equal("Window Sorry...", Host.GuiLines[0]);
		TapOkay();
		Assert.Empty(Host.GuiLines);
	}
	
	[Fact]
	public void StoreOpenedFromPauseMenuReturnsThere()
	{
		StartGame();
		CritterEscape.LoadLevel(80);
		Host.Step();
		Host.PressKey(KeyCode.Escape);
		Host.Run(1);
		Assert.IsType<PauseMenu>(CritterEscape.CurrentMenu);
		Tap(PauseMenu.Lightning_Button);
		Tap(PauseMenu.PP_BuyButton);
		Host.Step();
		Assert.IsType<StoreMenu>(CritterEscape.CurrentMenu);
		
		Host.PressKey(KeyCode.Escape);
		Host.Run(0.5f);
		Assert.IsType<PauseMenu>(CritterEscape.CurrentMenu);
		// Escape from a store opened in the pause menu returns to that menu and clears
		// ReturnToPauseMenu.
		Assert.False(StoreMenu.ReturnToPauseMenu);
	}
	
	[Fact]
	public void BonusTallyCountsUpAndContinues()
	{
		StartGame();
		OpenTally(145, 30, 30);
		Assert.IsType<PostBonusMenu>(CritterEscape.CurrentMenu);
		// 30 of 30 rates Excellent, and level 145 is labelled "B - 1".
		Assert.Equal(GUIAtlas.LoadingTextAtlas_TEXT_OrangeHeadingExcellent, PostBonusMenu.Phrase.TexturePosition);
		Assert.True(PostBonusMenu.Intro.animation.IsPlaying("intro"));
		Assert.Equal("B - 1", PostBonusMenu.LevelText.Text);
		
		Host.Run(2);
		Assert.Equal("30/30", PostBonusMenu.CrystalText.Text);
		Assert.Equal(1f, PostBonusMenu.Continue.Scale, 2);
		Tap(PostBonusMenu.Continue);
		// Tapping Continue at 2 seconds does nothing; at 3 seconds it plays the next animation and
		// moves on to level 146.
		Assert.False(PostBonusMenu.Intro.animation.IsPlaying("next"));
		
		Host.Run(1);
		Tap(PostBonusMenu.Continue);
		Assert.True(PostBonusMenu.Intro.animation.IsPlaying("next"));
		Assert.True(Logged("PlayClipAtPoint interlevel_next"));
		Host.Run(2.5f);
		Assert.Equal(146, CritterEscape.CurrentLevel);
		Assert.IsType<HUD>(CritterEscape.CurrentMenu);
		Assert.Contains(Host.Log, l => l.StartsWith("TrackEvent Time Logged In Tally Screen "));
	}
	
	[Fact]
	public void TallyRatingFollowsTheCrystalsCollected()
	{
		StartGame();
		// 41 of 50 rates Great and 40 of 50 Good, while 0 of 5 rates Great.
		OpenTally(150, 41, 50);
		Assert.Equal(GUIAtlas.LoadingTextAtlas_TEXT_OrangeHeadingGreat, PostBonusMenu.Phrase.TexturePosition);
		OpenTally(150, 40, 50);
		Assert.Equal(GUIAtlas.LoadingTextAtlas_TEXT_OrangeHeadingGood, PostBonusMenu.Phrase.TexturePosition);
		OpenTally(150, 0, 5);
		Assert.Equal(GUIAtlas.LoadingTextAtlas_TEXT_OrangeHeadingGreat, PostBonusMenu.Phrase.TexturePosition);
	}
	
	[Fact]
	public void TallySwipesTurnTheModelAndButtonsReplayOrLeave()
	{
		StartGame();
		OpenTally(145, 3, 30);
		Host.Run(3.2f);
		Transform model = PostBonusMenu.Intro.transform;
		// A 100 pixel drag leaves the model's forward x at 0, a 120 pixel drag turns it to +x, and
		// two 120 pixel drags back turn it to -x.
		Host.Drag(300, 100, 400, 100);
		Assert.Equal(0f, model.forward.x, 3);
		Host.Drag(300, 100, 420, 100);
		Assert.Equal(1f, model.forward.x, 3);
		Host.Drag(420, 100, 300, 100);
		Host.Drag(420, 100, 300, 100);
		Assert.Equal(-1f, model.forward.x, 3);
		
		// Reload plays its animation and restarts level 145, logging one replay.
		Tap(PostBonusMenu.ReloadLevel);
		Assert.True(PostBonusMenu.Intro.animation.IsPlaying("reload"));
		Host.Run(2.5f);
		Assert.Single(Host.Log.FindAll(l => l == "TrackEvent Levels Replayed"));
		Assert.Equal(145, CritterEscape.CurrentLevel);
		
		OpenTally(145, 3, 30);
		Host.Run(3.2f);
		// Main menu plays its animation and ends on level select.
		Tap(PostBonusMenu.MainMenu);
		Assert.True(PostBonusMenu.Intro.animation.IsPlaying("main"));
		Host.Run(2.5f);
		Assert.IsType<LevelSelect>(CritterEscape.CurrentMenu);
	}
	
	[Fact]
	public void AdExclamationShowsBesideTheStoreAndPulses()
	{
		StartGame();
		// The exclamation starts at scale 0 and within 1.5 seconds sits over the store button.
		StartMenu.ShowAdExclamation();
		Assert.Equal(0f, StartMenu.AdExclamation.Scale);
		Host.Run(1.5f);
		Assert.True(StartMenu.ButtonStore.ScreenPosition.Contains(StartMenu.AdExclamation.ScreenPosition.center));
		// Long after the first thump, the pulse of each second swells it again.
		float highest = 0;
		// Thirty steps sample the scale, and the peak must go above 1.2.
		for(int frame = 0; frame < 30; frame++)
		{
			Host.Step();
			highest = Mathf.Max(highest, StartMenu.AdExclamation.Scale);
		}
		Assert.True(highest > 1.2f);
	}
}

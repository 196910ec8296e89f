/*
 * Checks the title screen by driving the test host: the gear button fanning the other buttons out
 * and back, where each title button leads, the rule that a tap must begin and end on one button,
 * and the end values of every GUI interpolation type.
 */
using UnityEngine;
using Xunit;

public class TitleScreenTests : GameTest
{
	[Fact]
	public void TitleFadesInAndTheGearFansTheButtonsOutAndBack()
	{
		StartGame();
		Assert.IsType<StartMenu>(CritterEscape.CurrentMenu);
		Assert.Equal(0f, StartMenu.IntroBG.Alpha);
		Rect info = StartMenu.ButtonInfo.ScreenPosition;
		
		// After two quick gear taps the buttons end fanned out, with Info 120 units left of where
		// it started, at full scale.
		Tap(StartMenu.ButtonGear);
		Tap(StartMenu.ButtonGear);
		Host.Run(0.6f);
		Assert.Equal(info.x - 120, StartMenu.ButtonInfo.ScreenPosition.x, 2);
		Assert.Equal(1f, StartMenu.ButtonInfo.Scale, 3);
		
		// One more tap brings Info back to its starting x at scale 0.3.
		Tap(StartMenu.ButtonGear);
		Host.Run(0.6f);
		Assert.Equal(info.x, StartMenu.ButtonInfo.ScreenPosition.x, 2);
		Assert.Equal(0.3f, StartMenu.ButtonInfo.Scale, 3);
	}
	
	[Fact]
	public void TitleButtonsOpenTheirScreens()
	{
		StartGame();
		Tap(StartMenu.ButtonGear);
		Host.Run(0.6f);
		// Options and Media only log that their menus are not in this build, and the title screen
		// stays open.
		Tap(StartMenu.ButtonOptions);
		Tap(StartMenu.ButtonMedia);
		Assert.True(Logged("SettingsMenu is not part of this build"));
		Assert.True(Logged("MediaMenu is not part of this build"));
		Assert.IsType<StartMenu>(CritterEscape.CurrentMenu);
		
		Tap(StartMenu.ButtonInfo);
		Assert.IsType<AboutPage>(CritterEscape.CurrentMenu);
		CritterEscape.DisplayMenu("StartMenu");
		Tap(StartMenu.ButtonStore);
		// The store opens only after another frame.
		Host.Step();
		Assert.IsType<StoreMenu>(CritterEscape.CurrentMenu);
		CritterEscape.DisplayMenu("StartMenu");
		
		Tap(StartMenu.ButtonPlay);
		Host.Run(0.5f);
		// On a first play the Play button shows the intro movie and clears the help screen's
		// first-play flag.
		Assert.True(Logged("PlayFullScreenMovie CritterEscape_Intro.mp4"));
		Assert.IsType<ChapterSelect>(CritterEscape.CurrentMenu);
		Assert.False(HelpScreen.IsFirstPlay);
		
		CritterEscape.DisplayMenu("StartMenu");
		Host.PressKey(KeyCode.Escape);
		Host.Step();
		// Escape on the title screen asks the host to quit.
		Assert.True(Host.QuitRequested);
	}
	
	[Fact]
	public void ATapNeedsPressAndReleaseOnTheSameButton()
	{
		StartGame();
		Rect play = StartMenu.ButtonPlay.ScreenPosition;
		// Dragging off the Play button, or onto it from elsewhere, opens nothing.
		Host.Drag(play.x + 10, play.y + 10, 10, 10);
		Host.Run(0.5f);
		Assert.IsType<StartMenu>(CritterEscape.CurrentMenu);
		Host.Drag(10, 10, play.x + 10, play.y + 10);
		Host.Run(0.5f);
		Assert.IsType<StartMenu>(CritterEscape.CurrentMenu);
	}
	
	[Fact]
	public void EveryTweenEndsOnItsTarget()
	{
		StartGame();
		foreach(SelrolinGUIInterpolation.InterpolationTypes type in System.Enum.GetValues(typeof(SelrolinGUIInterpolation.InterpolationTypes)))
		{
			Sprite sprite = new Sprite(null);
			SelrolinGUIInterpolation.InterpolateGUI(sprite, SelrolinGUIInterpolation.ModTypes.SCALE, type, new Vector3(0, 0, 0), new Vector3(2, 0, 0), 0.5f);
			SelrolinGUIInterpolation.InterpolateGUI(sprite, SelrolinGUIInterpolation.ModTypes.POSITION, type, new Vector3(0, 0, 0), new Vector3(30, -40, 0), 0.5f);
			// The alpha tween runs with no sprite, and it must not stop the others from finishing.
			SelrolinGUIInterpolation.InterpolateGUI(null, SelrolinGUIInterpolation.ModTypes.ALPHA, type, new Vector3(0, 0, 0), new Vector3(1, 0, 0), 0.5f);
			// Unscaled time: a paused game still animates its menus.
			Time.timeScale = 0;
			// The tweens run on unscaled time: with the time scale at 0 they still finish in 0.6
			// seconds, past their 0.5 second length.
			Host.Run(0.6f);
			Assert.Equal(2f, sprite.Scale, 4);
			Assert.Equal(30f, sprite.ScreenPosition.x, 3);
			Assert.Equal(-40f, sprite.ScreenPosition.y, 3);
		}
		Sprite thumped = new Sprite(null);
		// A thump from scale 1 to 1 still grows the sprite past 1.2 halfway through.
		SelrolinGUIInterpolation.InterpolateGUI(thumped, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.THUMP, new Vector3(1, 0, 0), new Vector3(1, 0, 0), 1);
		Host.Run(0.5f);
		Assert.True(thumped.Scale > 1.2f);
	}
}

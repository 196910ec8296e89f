/*
 * Builds and runs the pause control of a level overlay. Setup loads the HUD atlas for the current
 * language, puts one button sprite on a new sprite layer, places it and returns that layer. Redraw
 * recomputes the button's place, and Close drops the shared static sprite. Each component polls
 * input at the end of every frame and, on a released tap over the button or on Escape, plays the
 * click and pauses the game.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// In-level overlay: a pause button in the top-right corner. A tap on it, or Escape, pauses the
/// game and opens the pause menu.
/// </summary>
public class HUD : MonoBehaviour
{
	public static Sprite PauseButton;
	
	private TapReader taps = new TapReader();
	
	public static int Setup()
	{
		Material hudAtlas = Resources.Load("GUI/Materials/" + CritterEscape.CurrentLanguage + "/mHUDAtlas_" + CritterEscape.CurrentLanguage) as Material;
		int layer = SpriteCollection.AddLayer();
		PauseButton = new Sprite(hudAtlas);
		PauseButton.TexturePosition = GUIAtlas.HUDAtlas_GRAPHIC_PauseButton;
		SpriteCollection.PushBack(layer, PauseButton);
		Redraw(Screen.width, Screen.height);
		return layer;
	}
	
	public static void Redraw(int screenWidth, int screenHeight)
	{
		float x = GUIAtlas.AspectMod.x;
		float y = GUIAtlas.AspectMod.y;
		// The button's right edge sits 10 base units in from the screen width: x = width -
		// (buttonWidth + 10) * AspectMod.x.
		PauseButton.ScreenPosition = new Rect(screenWidth - (PauseButton.TexturePosition.width + 10) * x, 10 * y, PauseButton.TexturePosition.width * x, PauseButton.TexturePosition.height * y);
	}
	
	public static void Close()
	{
		PauseButton = null;
	}
	
	private void Awake()
	{
		StartCoroutine(CoroutineUpdate());
	}
	
	private IEnumerator CoroutineUpdate()
	{
		while(true)
		{
			yield return new WaitForEndOfFrame();
			if((taps.Released() && taps.Tapped(PauseButton)) || Input.GetKeyDown(KeyCode.Escape))
			{
				CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
				CritterEscape.PauseGame();
				// Ending the loop means one pause per component, and later taps are no longer
				// read.
				yield break;
			}
		}
	}
}

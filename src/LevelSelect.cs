/*
 * Shows the levels of the current chapter as a grid of numbered buttons, plus a back button. Setup
 * clears the shared static lists, fills them on a new sprite layer from the chapter's level count,
 * and lays them out through Redraw. Redraw must therefore run after Setup has filled the lists,
 * and Close empties them again. Each component polls taps at the end of every frame. Back or
 * Escape opens the chapter select, and a tapped level button loads that level; either one ends the
 * polling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One numbered button per level of the current chapter; a tap loads that level through the
/// game manager. Back, or Escape, returns to the chapter select.
/// </summary>
public class LevelSelect : MonoBehaviour
{
	public static List<Sprite> LevelButtons = new List<Sprite>();
	public static List<TextLabel> LevelLabels = new List<TextLabel>();
	public static Sprite ButtonBack;
	
	private TapReader taps = new TapReader();
	
	public static int Setup()
	{
		Material titleAtlas = Resources.Load("GUI/Materials/" + CritterEscape.CurrentLanguage + "/mTitleAtlas_" + CritterEscape.CurrentLanguage) as Material;
		int layer = SpriteCollection.AddLayer();
		
		LevelButtons.Clear();
		LevelLabels.Clear();
		ChapterData chapter = CritterEscape.Zones[CritterEscape.CurrentZone].Chapters[CritterEscape.CurrentChapter];
		for(int i = 0; i < chapter.Levels.Length; i++)
		{
			Sprite button = new Sprite(titleAtlas);
			SpriteCollection.PushBack(layer, button);
			button.TexturePosition = GUIAtlas.TitleAtlas_GRAPHIC_LevelButton;
			LevelButtons.Add(button);
			
			TextLabel label = new TextLabel(layer, titleAtlas, GUIAtlas.TitleAtlas_NUMBERS_Teal);
			label.SetText((i + 1).ToString());
			LevelLabels.Add(label);
		}
		
		ButtonBack = new Sprite(titleAtlas);
		SpriteCollection.PushBack(layer, ButtonBack);
		ButtonBack.TexturePosition = GUIAtlas.TitleAtlas_GRAPHIC_BackButton;
		
		Redraw(Screen.width, Screen.height);
		return layer;
	}
	
	/// <summary>
	/// Nine levels to a row, 96 base units apart, the grid centred below the back button. Each
	/// label is centred on its button.
	/// </summary>
	public static void Redraw(int screenWidth, int screenHeight)
	{
		float x = GUIAtlas.AspectMod.x;
		float y = GUIAtlas.AspectMod.y;
		// This rounds up: 10 levels give (10 + 8) / 9 = 2 rows, and 9 levels give 1 row.
		int rows = (LevelButtons.Count + 8) / 9;
		
		for(int i = 0; i < LevelButtons.Count; i++)
		{
			Sprite button = LevelButtons[i];
			// Column i % 9 gives offsets from -4 to 4, so the fifth button of each row sits on the
			// horizontal centre.
			float centreX = screenWidth * 0.5f + (i % 9 - 4) * 96 * x;
			// With one row, the offset is 0.5 * 96 units; with two rows, the rows sit 0 and 96
			// units from the screen middle.
			float centreY = screenHeight * 0.5f + (i / 9 - (rows - 1) * 0.5f + 0.5f) * 96 * y;
			button.ScreenPosition = new Rect(centreX - button.TexturePosition.width * 0.5f * x, centreY - button.TexturePosition.height * 0.5f * y,
				button.TexturePosition.width * x, button.TexturePosition.height * y);
			TextLabel label = LevelLabels[i];
			label.SetPosition(new Rect(centreX - label.TotalWidth * 0.5f * x, centreY - label.TotalHeight * 0.5f * y, 0, 0));
		}
		ButtonBack.ScreenPosition = new Rect(10 * x, 10 * y, ButtonBack.TexturePosition.width * x, ButtonBack.TexturePosition.height * y);
	}
	
	public static void Close()
	{
		LevelButtons.Clear();
		LevelLabels.Clear();
		ButtonBack = null;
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
			
			bool released = taps.Released();
			if((released && taps.Tapped(ButtonBack)) || Input.GetKeyDown(KeyCode.Escape))
			{
				CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
				CritterEscape.DisplayMenu("ChapterSelect");
				yield break;
			}
			// Level buttons are tested only on a release. FindIndex gives the first button the tap
			// hits, or -1 when it hits none.
			int tapped = released ? LevelButtons.FindIndex(taps.Tapped) : -1;
			if(tapped >= 0)
			{
				CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
				// Levels are numbered 36 per chapter and start at 1. For example, in chapter 1 the
				// third button (index 2) loads 36 + 2 + 1 = 39.
				CritterEscape.LoadLevel(36 * CritterEscape.CurrentChapter + tapped + 1);
				yield break;
			}
		}
	}
}

/*
 * Builds one button and number label per chapter of the current zone on a fresh sprite layer, lays
 * them out, then polls input once per frame until a choice leads elsewhere. Setup fills the static
 * lists and ButtonBack before Redraw places them, and Close empties them again;
 * CritterEscape.DisplayMenu calls Close and Setup by reflection. The coroutine started in Awake
 * checks Back and Escape before the chapter buttons and stops after either opens another screen or
 * level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One button per chapter of the current zone, labelled with the chapter's index. The prologue
/// (index 0) starts the prologue level reached so far and chapter 5 starts its level; any other
/// chapter opens the level select. Back, or Escape, returns to the title.
/// </summary>
public class ChapterSelect : MonoBehaviour
{
	public static List<Sprite> ChapterButtons = new List<Sprite>();
	public static List<TextLabel> ChapterLabels = new List<TextLabel>();
	public static Sprite ButtonBack;
	
	private TapReader taps = new TapReader();
	
	public static int Setup()
	{
		Material titleAtlas = Resources.Load("GUI/Materials/" + CritterEscape.CurrentLanguage + "/mTitleAtlas_" + CritterEscape.CurrentLanguage) as Material;
		int layer = SpriteCollection.AddLayer();
		
		ChapterButtons.Clear();
		ChapterLabels.Clear();
		foreach(ChapterData chapter in CritterEscape.Zones[CritterEscape.CurrentZone].Chapters)
		{
			Sprite button = new Sprite(titleAtlas);
			SpriteCollection.PushBack(layer, button);
			button.TexturePosition = GUIAtlas.TitleAtlas_GRAPHIC_ChapterButton;
			ChapterButtons.Add(button);
			
			// Label i is added alongside button i, so Redraw can pair them by index.
			TextLabel label = new TextLabel(layer, titleAtlas, GUIAtlas.TitleAtlas_NUMBERS_Teal);
			label.SetText(chapter.Index.ToString());
			ChapterLabels.Add(label);
		}
		
		ButtonBack = new Sprite(titleAtlas);
		SpriteCollection.PushBack(layer, ButtonBack);
		ButtonBack.TexturePosition = GUIAtlas.TitleAtlas_GRAPHIC_BackButton;
		
		Redraw(Screen.width, Screen.height);
		return layer;
	}
	
	/// <summary>
	/// The chapters in one row across the middle of the screen, 150 base units apart, each label
	/// centred on its button.
	/// </summary>
	public static void Redraw(int screenWidth, int screenHeight)
	{
		float x = GUIAtlas.AspectMod.x;
		float y = GUIAtlas.AspectMod.y;
		
		for(int i = 0; i < ChapterButtons.Count; i++)
		{
			Sprite button = ChapterButtons[i];
			// Offsets are symmetric about the screen centre: with three chapters, i = 0, 1, 2
			// gives (-1, 0, 1) × 150 × AspectMod.x.
			float centreX = screenWidth * 0.5f + (i - (ChapterButtons.Count - 1) * 0.5f) * 150 * x;
			button.ScreenPosition = new Rect(centreX - button.TexturePosition.width * 0.5f * x, (screenHeight - button.TexturePosition.height * y) * 0.5f,
				button.TexturePosition.width * x, button.TexturePosition.height * y);
			TextLabel label = ChapterLabels[i];
			label.SetPosition(new Rect(centreX - label.TotalWidth * 0.5f * x, (screenHeight - label.TotalHeight * y) * 0.5f, 0, 0));
		}
		ButtonBack.ScreenPosition = new Rect(10 * x, 10 * y, ButtonBack.TexturePosition.width * x, ButtonBack.TexturePosition.height * y);
	}
	
	public static void Close()
	{
		ChapterButtons.Clear();
		ChapterLabels.Clear();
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
			// Escape counts without a tap release; Back is tested first, so it wins over any
			// chapter button.
			if((released && taps.Tapped(ButtonBack)) || Input.GetKeyDown(KeyCode.Escape))
			{
				CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
				CritterEscape.DisplayMenu("StartMenu");
				yield break;
			}
			// Buttons are tested only on a release frame; FindIndex returns the first button hit,
			// or -1.
			int tapped = released ? ChapterButtons.FindIndex(taps.Tapped) : -1;
			if(tapped >= 0)
			{
				CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
				OpenChapter(tapped);
				yield break;
			}
		}
	}
	
	private static void OpenChapter(int chapter)
	{
		// chapter is the button's list position, while index is the number read from the level
		// data.
		int index = CritterEscape.Zones[CritterEscape.CurrentZone].Chapters[chapter].Index;
		if(index == 0)
		{
			CritterEscape.LoadLevel(CritterEscape.CurrentPrologueLevel);
		}
		else if(index == 5)
		{
			// The level comes from the list position: position 5 gives 36 × 5 + 1 = 181, the first
			// level of that chapter's block.
			CritterEscape.LoadLevel(36 * chapter + 1);
		}
		else
		{
			CritterEscape.CurrentChapter = chapter;
			CritterEscape.DisplayMenu("LevelSelect");
		}
	}
}

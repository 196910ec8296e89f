using System.Collections;
using UnityEngine;

/// <summary>
/// The help page, opened from the pause menu: the help frame with a back button. Back, or
/// Escape, returns to the pause menu. IsFirstPlay (saved by the game manager) is true until the
/// intro movie has played once.
/// </summary>
public class HelpScreen : MonoBehaviour
{
	public static bool IsFirstPlay = true;
	
	public static Sprite FrameTop;
	public static Sprite FrameBottom;
	public static Sprite HelpPage;
	public static Sprite ButtonBack;
	
	private TapReader taps = new TapReader();
	
	public static int Setup()
	{
		Material helpAtlas = Resources.Load("GUI/Materials/" + CritterEscape.CurrentLanguage + "/mHelpAtlas_" + CritterEscape.CurrentLanguage) as Material;
		int layer = SpriteCollection.AddLayer();
		
		HelpPage = new Sprite(helpAtlas);
		SpriteCollection.PushBack(layer, HelpPage);
		HelpPage.TexturePosition = GUIAtlas.HelpAtlas_GRAPHIC_HelpPage;
		
		FrameTop = new Sprite(helpAtlas);
		SpriteCollection.PushBack(layer, FrameTop);
		FrameTop.TexturePosition = GUIAtlas.HelpAtlas_GRAPHIC_FrameTop;
		
		FrameBottom = new Sprite(helpAtlas);
		SpriteCollection.PushBack(layer, FrameBottom);
		FrameBottom.TexturePosition = GUIAtlas.HelpAtlas_GRAPHIC_FrameBottom;
		
		ButtonBack = new Sprite(helpAtlas);
		SpriteCollection.PushBack(layer, ButtonBack);
		ButtonBack.TexturePosition = GUIAtlas.HelpAtlas_GRAPHIC_BackButton;
		
		Redraw(Screen.width, Screen.height);
		return layer;
	}
	
	public static void Redraw(int screenWidth, int screenHeight)
	{
		float x = GUIAtlas.AspectMod.x;
		float y = GUIAtlas.AspectMod.y;
		
		FrameTop.ScreenPosition = new Rect(0, 0, screenWidth, FrameTop.TexturePosition.height * y);
		FrameBottom.ScreenPosition = new Rect(0, screenHeight - FrameBottom.TexturePosition.height * y, screenWidth, FrameBottom.TexturePosition.height * y);
		// The page is centred; the back button sits in the top-left corner under the frame.
		HelpPage.ScreenPosition = new Rect((screenWidth - HelpPage.TexturePosition.width * x) * 0.5f, (screenHeight - HelpPage.TexturePosition.height * y) * 0.5f,
			HelpPage.TexturePosition.width * x, HelpPage.TexturePosition.height * y);
		ButtonBack.ScreenPosition = new Rect(10 * x, (FrameTop.TexturePosition.height + 10) * y, ButtonBack.TexturePosition.width * x, ButtonBack.TexturePosition.height * y);
	}
	
	public static void Close()
	{
		FrameTop = FrameBottom = HelpPage = ButtonBack = null;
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
			
			
			if((taps.Released() && taps.Tapped(ButtonBack)) || Input.GetKeyDown(KeyCode.Escape))
			{
				CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
				CritterEscape.DisplayMenu("PauseMenu");
				yield break;
			}
		}
	}
}

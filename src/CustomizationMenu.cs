using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The hat picker, opened from the pause menu: one button per hat the pause menu's customize
/// icon knows, plus the default helmet (ActiveHat ""). A tap wears that hat and saves it; the
/// worn one sits on the customize backdrop. Back, or Escape, returns to the pause menu.
/// </summary>
public class CustomizationMenu : MonoBehaviour
{
	public static readonly string[] Hats = { "", "Clown", "Cowboy", "Fire", "Fruit", "Hazmat", "Headphones", "Kilowatt", "Nerd", "Ninja", "Tophat", "Viking", "Winged" };
	public static readonly Rect[] HatIllustrations = { GUIAtlas.CustomizationAtlas_GRAPHIC_HelmetIllus, GUIAtlas.CustomizationAtlas_GRAPHIC_JesterIllus,
		GUIAtlas.CustomizationAtlas_GRAPHIC_CowboyIllus, GUIAtlas.CustomizationAtlas_GRAPHIC_FiremanIllus, GUIAtlas.CustomizationAtlas_GRAPHIC_FruitBasketIllus,
		GUIAtlas.CustomizationAtlas_GRAPHIC_HazmatIllus, GUIAtlas.CustomizationAtlas_GRAPHIC_McCritterIllus, GUIAtlas.CustomizationAtlas_GRAPHIC_KilowattIllus,
		GUIAtlas.CustomizationAtlas_GRAPHIC_ScientistIllus, GUIAtlas.CustomizationAtlas_GRAPHIC_NinjaIllus, GUIAtlas.CustomizationAtlas_GRAPHIC_TopHatIllus,
		GUIAtlas.CustomizationAtlas_GRAPHIC_VikingHelmetIllus, GUIAtlas.CustomizationAtlas_GRAPHIC_HermesIllus };
	
	public static List<Sprite> HatButtons = new List<Sprite>();
	public static Sprite ActiveHatBG;
	public static Sprite ButtonBack;
	
	private TapReader taps = new TapReader();
	
	public static int Setup()
	{
		Material customizationAtlas = Resources.Load("GUI/Materials/" + CritterEscape.CurrentLanguage + "/mCustomizationAtlas_" + CritterEscape.CurrentLanguage) as Material;
		int layer = SpriteCollection.AddLayer();
		
		ActiveHatBG = new Sprite(customizationAtlas);
		SpriteCollection.PushBack(layer, ActiveHatBG);
		ActiveHatBG.TexturePosition = GUIAtlas.CustomizationAtlas_GRAPHIC_CustomizeBG;
		
		HatButtons.Clear();
		foreach(Rect illustration in HatIllustrations)
		{
			Sprite hat = new Sprite(customizationAtlas);
			SpriteCollection.PushBack(layer, hat);
			hat.TexturePosition = illustration;
			HatButtons.Add(hat);
		}
		
		ButtonBack = new Sprite(customizationAtlas);
		SpriteCollection.PushBack(layer, ButtonBack);
		ButtonBack.TexturePosition = GUIAtlas.CustomizationAtlas_GRAPHIC_BackButton;
		
		Redraw(Screen.width, Screen.height);
		return layer;
	}
	
	/// <summary>
	/// Two rows of hats (seven, then six) centred on the screen, 130 base units apart
	/// across and 150 down.
	/// </summary>
	public static void Redraw(int screenWidth, int screenHeight)
	{
		float x = GUIAtlas.AspectMod.x;
		float y = GUIAtlas.AspectMod.y;
		
		for(int i = 0; i < HatButtons.Count; i++)
		{
			int row = i / 7;
			int inRow = row == 0 ? 7 : HatButtons.Count - 7;
			float centreX = screenWidth * 0.5f + ((i % 7) - (inRow - 1) * 0.5f) * 130 * x;
			float centreY = screenHeight * 0.5f + (row - 0.5f) * 150 * y;
			Sprite hat = HatButtons[i];
			hat.ScreenPosition = new Rect(centreX - hat.TexturePosition.width * 0.5f * x, centreY - hat.TexturePosition.height * 0.5f * y, hat.TexturePosition.width * x, hat.TexturePosition.height * y);
		}
		
		// The backdrop sits behind the hat being worn; a name the table lacks wears the helmet.
		int worn = System.Array.IndexOf(Hats, CritterEscape.ActiveHat);
		Rect wornRect = HatButtons[worn < 0 ? 0 : worn].ScreenPosition;
		ActiveHatBG.ScreenPosition = new Rect(wornRect.center.x - ActiveHatBG.TexturePosition.width * 0.5f * x, wornRect.center.y - ActiveHatBG.TexturePosition.height * 0.5f * y,
			ActiveHatBG.TexturePosition.width * x, ActiveHatBG.TexturePosition.height * y);
		
		ButtonBack.ScreenPosition = new Rect(10 * x, 10 * y, ButtonBack.TexturePosition.width * x, ButtonBack.TexturePosition.height * y);
	}
	
	public static void Close()
	{
		HatButtons.Clear();
		ActiveHatBG = ButtonBack = null;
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
				CritterEscape.DisplayMenu("PauseMenu");
				yield break;
			}
			int tapped = released ? HatButtons.FindIndex(taps.Tapped) : -1;
			if(tapped >= 0)
			{
				CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
				CritterEscape.ActiveHat = Hats[tapped];
				CritterEscape.SaveProgress();
				Redraw(Screen.width, Screen.height);
			}
		}
	}
}

/*
 * Builds and runs the title screen: Setup loads the intro prefab and a language-specific atlas
 * material, creates every title sprite on one new sprite layer, lays them out through Redraw and
 * returns that layer number to the caller. The sprites and flags live in static fields, so Setup
 * has to run before Redraw, ShowAdExclamation or the first input frame uses them. A component
 * instance drives input: Awake starts a loop that runs after each rendered frame, checks keys,
 * turns mouse press and release edges into button hits, and fades the intro backdrop. Button hits
 * call into CritterEscape to change menus or play sounds, or start coroutines that animate the
 * gear cluster, the play button and the ad exclamation through SelrolinGUIInterpolation.
 */
using System.IO.Compression;
using System; 
using System.Collections; 
using System.Collections.Generic; 
using System.Linq;
using UnityEngine;

public class StartMenu : MonoBehaviour
{
	//---------------------------------------------------------------------------
	// Exposed Varibles
	//---------------------------------------------------------------------------	
	
	public static Sprite StartMenuBG = null;
	
	/// <summary>
	/// Setup creates each of these sprites with the same title atlas material and pushes it onto
	/// the same layer before setting its texture rect.
	/// </summary>
	public static Sprite ButtonPlay; 
	public static Sprite ButtonInfo;
	public static Sprite ButtonMedia;
	public static Sprite ButtonOptions; 
	public static Sprite ButtonCrystal;
	public static Sprite ButtonGear;
	public static Sprite CritterText; 
	public static Sprite EscapeText;
	public static Sprite ButtonStore;
	public static Sprite AdExclamation;
	
	public static List<Sprite> Particles;
	
	public static Sprite IntroBG;
	/// <summary>
	/// When true at Setup, a full-screen sprite starts at alpha 1 and DoUpdate fades it out.
	/// DoUpdate clears the flag once the alpha reaches 0.
	/// </summary>
	public static bool UseIntroBG;
	
	public static GameObject Intro;
	
	public static float TimeStarted;
	
	/// <summary>
	/// Setup sets the limit to 120 and stores its reciprocal, 1/120 or about 0.00833, in the
	/// inverse field.
	/// </summary>
	public static float ButtonGearX;
	public static float ButtonGearXLimit;
	public static float ButtonGearXLimitInv;
	public static bool ButtonGearAnimate;
	/// <summary>
	/// Starts false in Setup and flips after each gear animation, choosing which of the two
	/// mirrored branches AnimateButtonGear runs next.
	/// </summary>
	public static bool ButtonGearAnimateOut;
	
	/// <summary>
	/// Press and release points in top-left screen coordinates, captured by DoClick; a button fires
	/// only when both points fall inside its rect.
	/// </summary>
	protected Vector2 mouseDown;
	protected Vector2 mouseUp;
	/// <summary>
	/// Button state sampled on the previous and the current DoUpdate; a change between them marks a
	/// press or a release edge.
	/// </summary>
	protected bool mouseDownLastFrame;
	protected bool mouseDownThisFrame;
	public static bool MobageOptionsOpened;
	
	/// <summary>
	/// Setup resets it and ShowAdExclamation sets it; while it is true, AdExclamationLoop pulses
	/// the exclamation once a second.
	/// </summary>
	public static bool IsShowingAdExclamation;
	
	/// <summary>
	/// Returns the layer number from SpriteCollection.AddLayer so the caller can refer to the layer
	/// every sprite below was pushed onto. Calling Setup again replaces the static sprites and
	/// calls AddLayer again.
	/// </summary>
	public static int Setup()
	{
		Intro = (GameObject)Instantiate(Resources.Load("Intros/MainIntro"));
		
		// The language appears twice in the path, in the folder and in the file name, so each
		// language loads its own title atlas material.
		Material SpriteMat = Resources.Load("GUI/Materials/" + CritterEscape.CurrentLanguage + "/mTitleAtlas_" + CritterEscape.CurrentLanguage) as Material;
		
		int layerNumber = SpriteCollection.AddLayer();
		
		IsShowingAdExclamation = false;
		
		MobageOptionsOpened = false;
		//Create buttons
		
		CritterText = new Sprite(SpriteMat);
		SpriteCollection.PushBack(layerNumber, CritterText);
		CritterText.TexturePosition = GUIAtlas.TitleAtlas_TEXT_CritterTitle; 
		
		EscapeText = new Sprite(SpriteMat);
		SpriteCollection.PushBack(layerNumber, EscapeText);
		EscapeText.TexturePosition = GUIAtlas.TitleAtlas_TEXT_EscapeTitle; 
		
		ButtonPlay = new Sprite(SpriteMat);
		SpriteCollection.PushBack(layerNumber, ButtonPlay);
		ButtonPlay.TexturePosition = GUIAtlas.TitleAtlas_TEXT_PlayButton; 
		
		ButtonCrystal = new Sprite(SpriteMat);
		SpriteCollection.PushBack(layerNumber, ButtonCrystal);
		ButtonCrystal.TexturePosition = GUIAtlas.TitleAtlas_GRAPHIC_CrystalButton;
		
		ButtonInfo = new Sprite(SpriteMat);
		SpriteCollection.PushBack(layerNumber, ButtonInfo);
		ButtonInfo.TexturePosition = GUIAtlas.TitleAtlas_GRAPHIC_InfoButton;
		
		ButtonMedia = new Sprite(SpriteMat);
		SpriteCollection.PushBack(layerNumber, ButtonMedia);
		ButtonMedia.TexturePosition = GUIAtlas.TitleAtlas_GRAPHIC_MediaButton;
		
		ButtonOptions = new Sprite(SpriteMat);
		SpriteCollection.PushBack(layerNumber, ButtonOptions);
		ButtonOptions.TexturePosition = GUIAtlas.TitleAtlas_GRAPHIC_SettingsButton;
		
		ButtonStore = new Sprite(SpriteMat);
		SpriteCollection.PushBack(layerNumber, ButtonStore);
		// Under MOBAGE the store gets an empty texture rect, so Redraw gives it zero width and
		// height. Rect.Contains excludes the max edge, so no click can land on it.
		if(CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.MOBAGE)
		{
			ButtonStore.TexturePosition = new Rect();
		}
		else
		{
			ButtonStore.TexturePosition = GUIAtlas.TitleAtlas_GRAPHIC_RightCornerSplat;
		}
		
		AdExclamation = new Sprite(SpriteMat);
		SpriteCollection.PushBack(layerNumber, AdExclamation);
		AdExclamation.TexturePosition = GUIAtlas.TitleAtlas_GRAPHIC_AdExclamation;
		
		ButtonGear = new Sprite(SpriteMat);
		SpriteCollection.PushBack(layerNumber, ButtonGear);
		ButtonGear.TexturePosition = GUIAtlas.TitleAtlas_GRAPHIC_GearButton;
		
		ButtonGearX = 0;
		ButtonGearXLimit = 120;
		ButtonGearXLimitInv = 1/ButtonGearXLimit;
		ButtonGearAnimate = false;
		ButtonGearAnimateOut = false;
		
		if(UseIntroBG == true)
		{
			IntroBG = new Sprite(SpriteMat);
			SpriteCollection.PushBack(layerNumber, IntroBG);
			IntroBG.TexturePosition = GUIAtlas.TitleAtlas_GRAPHIC_WhiteSpace;
		}	
		
		if(UseIntroBG == true)
		{
			IntroBG.Alpha = 1;
		}
		else
		{
			IntroBG.Alpha = 0;
		}
		
		TimeStarted = Time.time;
			
		// Setup lays everything out for the current screen size; Redraw can be called again later
		// with new sizes.
		Redraw(Screen.width, Screen.height);
		
		return layerNumber;
	}
	
	/// <summary>
	/// Places each sprite in pixels: texture rect sizes are scaled by GUIAtlas.AspectMod, and y is
	/// measured down from the top, so bottom rows sit at height minus a scaled offset. It only
	/// writes ScreenPosition, so repeated calls are harmless.
	/// </summary>
	public static void Redraw(int screenWidth, int screenHeight)
	{
		float width = screenWidth;
		float height = screenHeight;
		float halfWidth = width * 0.5f;
		float halfHeight = height * 0.5f;
		float x = GUIAtlas.AspectMod.x;
		float y = GUIAtlas.AspectMod.y;
		
		IntroBG.ScreenPosition = new Rect(0, 0, width, height);
		
		// The titles sit on either side of the centre. With halfWidth 512, x of 1 and a 300-pixel
		// Critter title, the default layout spans Critter from 192 to 492 and starts Escape at
		// 532, leaving a 40-pixel gap. The Korean branch shifts Critter to 132 to 432 and starts
		// Escape at 472.
		if(CritterEscape.CurrentLanguage == CritterEscape.SupportedLanguages.KOREAN)
		{
			CritterText.ScreenPosition = new Rect(halfWidth - (CritterText.TexturePosition.width + 80.0f)*x, 25*y, CritterText.TexturePosition.width * x, CritterText.TexturePosition.height * y);
			EscapeText.ScreenPosition = new Rect(halfWidth - (40)*x, 25*y, EscapeText.TexturePosition.width * x, EscapeText.TexturePosition.height * y);
		}
		else
		{
			CritterText.ScreenPosition = new Rect(halfWidth - (CritterText.TexturePosition.width + 20.0f)*x, 25*y, CritterText.TexturePosition.width * x, CritterText.TexturePosition.height * y);
			EscapeText.ScreenPosition = new Rect(halfWidth + (20.0f)*x, 25*y, EscapeText.TexturePosition.width * x, EscapeText.TexturePosition.height * y);
		}
		// Play is centred horizontally, with its centre raised 90 scaled pixels above the middle
		// of the screen.
		ButtonPlay.ScreenPosition = new Rect(halfWidth - ButtonPlay.TexturePosition.width*x*0.5f, halfHeight - (ButtonPlay.TexturePosition.height*0.5f + 90.0f)*y, ButtonPlay.TexturePosition.width * x,                                   	 	 	 ButtonPlay.TexturePosition.height * y);
		// Gear, info, media and options share one horizontal centre and almost the same row. Gear
		// sits 200 scaled pixels plus its height above the bottom, the others 210 plus their
		// heights. At rest the other buttons therefore sit stacked at the gear's spot until
		// AnimateButtonGear spreads them out.
		ButtonGear.ScreenPosition = new Rect(halfWidth - ButtonGear.TexturePosition.width*.5f*x, height - (ButtonGear.TexturePosition.height + 200.0f)*y, ButtonGear.TexturePosition.width * x,                                                 	 	 ButtonGear.TexturePosition.height * y);
		ButtonInfo.ScreenPosition = new Rect(halfWidth - ButtonInfo.TexturePosition.width*.5f*x, height - (ButtonInfo.TexturePosition.height + 210.0f)*y, ButtonInfo.TexturePosition.width * x,                                                 	 	 ButtonInfo.TexturePosition.height * y);
		ButtonMedia.ScreenPosition = new Rect(halfWidth - ButtonMedia.TexturePosition.width*.5f*x, height - (ButtonMedia.TexturePosition.height + 210.0f)*y, ButtonMedia.TexturePosition.width * x,                                                 	 	 ButtonMedia.TexturePosition.height * y);
		ButtonOptions.ScreenPosition = new Rect(halfWidth - ButtonOptions.TexturePosition.width*.5f*x, height - (ButtonOptions.TexturePosition.height + 210.0f)*y, ButtonOptions.TexturePosition.width * x,                                                 	 	 ButtonOptions.TexturePosition.height * y);
		// The store splat fills the bottom-left corner, under the ad exclamation.
		ButtonStore.ScreenPosition = new Rect(0, height - ButtonStore.TexturePosition.height * y, ButtonStore.TexturePosition.width * x, ButtonStore.TexturePosition.height * y);
		// Redraw places crystal only under the CRYSTAL API and otherwise leaves its ScreenPosition
		// unchanged.
		if(CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.CRYSTAL)
		{
			ButtonCrystal.ScreenPosition = new Rect(halfWidth - ButtonCrystal.TexturePosition.width*.5f*x, height - (ButtonCrystal.TexturePosition.height + 210.0f)*y, ButtonCrystal.TexturePosition.width * x,                                                 	 	 ButtonCrystal.TexturePosition.height * y);
		}
		
	}
	
	/// <summary>
	/// Anchors the exclamation 97 scaled pixels from the left and 112 from the bottom, then starts
	/// a thump whose first vector is zero. The later pulses from AdExclamationLoop pass (1,0,0) for
	/// both vectors.
	/// </summary>
	public static void ShowAdExclamation()
	{
		float x = GUIAtlas.AspectMod.x;
		float y = GUIAtlas.AspectMod.y;
		float height = Screen.height;
		
		IsShowingAdExclamation = true;
		AdExclamation.ScreenPosition = new Rect(97*x, height - 112*y, AdExclamation.TexturePosition.width * x, AdExclamation.TexturePosition.height * y);
		SelrolinGUIInterpolation.InterpolateGUI(AdExclamation, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.THUMP, new Vector3(0, 0, 0), new Vector3(1, 0, 0), 1);
	}

	/// <summary>
	/// Destroys only the intro instance made in Setup; this method leaves the sprites and their
	/// layer in place.
	/// </summary>
	public static void Close()
	{
		if(Intro != null)
		{
			Destroy(Intro);
		}
	}

	//===========================================================================
	
	private void Awake()
	{
		// Whichever StartMenu wakes last becomes the static instance.
		StartMenuInstance = this;
		
		// Input runs through this coroutine rather than Update, so DoUpdate runs once per frame
		// after rendering.
		StartCoroutine(CoroutineUpdate());
	}
	
	void Start()
	{
		// It runs while the title is up, so an exclamation the ad network shows at any time pulses.
		StartCoroutine("AdExclamationLoop");
	}
	
	/// <summary>
	/// Coroutines in this class are started by name, so renaming AdExclamationLoop,
	/// AnimateButtonGear, PlayHit or StoreHit breaks the string lookups at runtime without a
	/// compile error.
	/// </summary>
	IEnumerator AdExclamationLoop()
	{
		while(true)
		{
			// The wait comes first, so the first pulse comes at least one second after Start, and
			// the flag is checked again on every pass.
			yield return new WaitForSeconds(1.0f);
			if(IsShowingAdExclamation == true)
			{
				SelrolinGUIInterpolation.InterpolateGUI(AdExclamation, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.THUMP, new Vector3(1, 0, 0), new Vector3(1, 0, 0), 1);
			}
		}
	}
	
	private IEnumerator CoroutineUpdate()
	{
		for ( ;;)
		{
			// Resumes after each frame is rendered. The loop has no exit, so DoUpdate runs once a
			// frame for as long as the coroutine keeps running.
			yield return new WaitForEndOfFrame();
			DoUpdate();
		}
	} // CoroutineUpdate
	
	private void DoUpdate ()
	{                        
		// Escape quits and returns before any click or fade work for that frame.
		if(Input.GetKeyDown(KeyCode.Escape)) 
		{
			Application.Quit();
			return;
		}
	
		// A Menu key press skips the rest of the frame, so mouseDownLastFrame keeps its old value
		// and the fade pauses for one frame.
		if(Input.GetKeyDown(KeyCode.Menu))
		{
			return;
		}
		
		// Sampling, then DoClick, then the copy into mouseDownLastFrame must stay in this order.
		// Moving the copy ahead of DoClick would make the two flags equal, and no edge would ever
		// be seen.
		mouseDownThisFrame = Input.GetMouseButton(0);
		
		DoClick();
		
		mouseDownLastFrame = mouseDownThisFrame;
		
		if(UseIntroBG == true && IntroBG.Alpha > 0)
		{
			// Alpha drops by 4 per second, so a full fade from 1 takes 0.25 s, about 15 frames at
			// 60 fps, with each frame subtracting about 0.067.
			IntroBG.Alpha = IntroBG.Alpha - Time.deltaTime*4.0f;
			// Clamping to exactly 0 lets the next check clear UseIntroBG, which stops the fade.
			if(IntroBG.Alpha < 0)
			{
				IntroBG.Alpha = 0;
			}
			
			if(IntroBG.Alpha == 0)
			{
				UseIntroBG = false;
			}
		}
		
	} // DoUpdate
	
	/// <summary>
	/// Acts on the release edge: a button fires only when both the press point and the release
	/// point are inside it, so dragging off a button cancels the click. The else-if chain checks
	/// gear first, so gear wins where rects overlap, and at most one button fires per release.
	/// </summary>
	public void DoClick()
	{
		float x = Input.mousePosition.x;
		// Input.mousePosition counts y up from the bottom, while the sprite rects count down from
		// the top, so y is flipped here.
		float y = Screen.height - Input.mousePosition.y;
		
		if(mouseDownLastFrame == false && mouseDownThisFrame == true)
		{
			mouseDown = new Vector2(x, y);
		}
		
		if(mouseDownLastFrame == true && mouseDownThisFrame == false)
		{
			mouseUp = new Vector2(x, y);
			
			// At 0 the subtraction leaves both points unchanged.
			float rangeFilter = 0;
			
			// GEAR BUTTON
			if(ButtonGear.ScreenPosition.Contains(mouseDown - new Vector2(rangeFilter, rangeFilter)) && ButtonGear.ScreenPosition.Contains(mouseUp - new Vector2(rangeFilter, rangeFilter)))
			{
				StartCoroutine("AnimateButtonGear");
			}
			else
			// INFOBUTTON
			if(ButtonInfo.ScreenPosition.Contains(mouseDown - new Vector2(rangeFilter, rangeFilter)) && ButtonInfo.ScreenPosition.Contains(mouseUp - new Vector2(rangeFilter, rangeFilter)))
			{
				CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
				
				AboutPage.ResetPositions();
				CritterEscape.DisplayMenu("AboutPage");
			}
			else
			// OPTIONSBUTTON
			if(ButtonOptions.ScreenPosition.Contains(mouseDown - new Vector2(rangeFilter, rangeFilter)) && ButtonOptions.ScreenPosition.Contains(mouseUp - new Vector2(rangeFilter, rangeFilter)))
			{
				CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
				
				CritterEscape.DisplayMenu("SettingsMenu");
			}
			else
			// MEDIABUTTON
			if(ButtonMedia.ScreenPosition.Contains(mouseDown - new Vector2(rangeFilter, rangeFilter)) && ButtonMedia.ScreenPosition.Contains(mouseUp - new Vector2(rangeFilter, rangeFilter)))
			{
				CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
				
				CritterEscape.DisplayMenu("MediaMenu");
			}
			else
			// CRYSTALBUTTON
			if(ButtonCrystal.ScreenPosition.Contains(mouseDown - new Vector2(rangeFilter, rangeFilter)) && ButtonCrystal.ScreenPosition.Contains(mouseUp - new Vector2(rangeFilter, rangeFilter)))
			{
				CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
				
				// Crystal only plays a sound and a short thump; it opens no menu.
				SelrolinGUIInterpolation.InterpolateGUI(ButtonCrystal, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP, new Vector3(1, 0, 0), new Vector3(1, 0, 0), 2);
			}
			else
			// PLAY
			if(ButtonPlay.ScreenPosition.Contains(mouseDown - new Vector2(rangeFilter, rangeFilter)) && ButtonPlay.ScreenPosition.Contains(mouseUp - new Vector2(rangeFilter, rangeFilter)))
			{
				StartCoroutine("PlayHit");
			}
			else
			// STORE
			if(ButtonStore.ScreenPosition.Contains(mouseDown - new Vector2(rangeFilter, rangeFilter)) && ButtonStore.ScreenPosition.Contains(mouseUp - new Vector2(rangeFilter, rangeFilter)))
			{
				StartCoroutine("StoreHit");
			}
		}
	}
	
	public void OnMobageCommunityDismiss()
	{
		// Only logs; no menu state changes here.
		Debug.Log("Mobage Community UI Dismissed");
	}
	
	/// <summary>
	/// Guards AnimateButtonGear: while it is set, a new gear click starts a coroutine that only
	/// yields once and ends.
	/// </summary>
	protected bool isAnimatingGear = false;
	protected bool isAnimatingMobage = false;
	
	/// <summary>
	/// Runs one of two mirrored branches. With ButtonGearAnimateOut false, its Setup value, the
	/// else branch grows info, media, options and crystal from scale 0.3 to 1 and moves them by the
	/// second vectors, for example info by (-120x, 5y) and media by (120x, 5y). The flag then
	/// flips, and the next run shrinks them back to 0.3 with the negated vectors, so two runs
	/// cancel each other out.
	/// </summary>
	private IEnumerator AnimateButtonGear()
	{
		if(isAnimatingGear == false)
		{
			isAnimatingGear = true;
			
			float x = GUIAtlas.AspectMod.x;
			float y = GUIAtlas.AspectMod.y;
			
			if(ButtonGearAnimateOut == true)
			{
				SelrolinGUIInterpolation.InterpolateGUI(ButtonGear, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.THUMP, new Vector3(1, 0, 0), new Vector3(1, 0, 0), 1);
			
				SelrolinGUIInterpolation.InterpolateGUI(ButtonInfo, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(1, 0, 0), new Vector3(0.3f, 0, 0), 0.5f);
				SelrolinGUIInterpolation.InterpolateGUI(ButtonMedia, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(1, 0, 0), new Vector3(0.3f, 0, 0), 0.5f);
				SelrolinGUIInterpolation.InterpolateGUI(ButtonCrystal, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(1, 0, 0), new Vector3(0.3f, 0, 0), 0.5f);
				SelrolinGUIInterpolation.InterpolateGUI(ButtonOptions, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(1, 0, 0), new Vector3(0.3f, 0, 0), 0.5f);
				
				SelrolinGUIInterpolation.InterpolateGUI(ButtonInfo, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(120*x, -5*y, 0), 0.5f);
				SelrolinGUIInterpolation.InterpolateGUI(ButtonMedia, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(-120*x, -5*y, 0), 0.5f);
				SelrolinGUIInterpolation.InterpolateGUI(ButtonCrystal, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(-235*x, -10*y, 0), 0.5f);
				// The options move depends on the API. Under CRYSTAL it mirrors crystal's 235x
				// shift on the opposite side. Otherwise it moves 120y along the second axis only.
				if(CritterEscape.ProductionAPI != CritterEscape.ProductionAPIs.CRYSTAL)
				{
					SelrolinGUIInterpolation.InterpolateGUI(ButtonOptions, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(0*x, -120*y, 0), 0.5f);
				}
				else
				{
					SelrolinGUIInterpolation.InterpolateGUI(ButtonOptions, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(235*x, -10*y, 0), 0.5f);
				}
			}
			else
			{
				SelrolinGUIInterpolation.InterpolateGUI(ButtonGear, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.THUMP, new Vector3(1, 0, 0), new Vector3(1, 0, 0), 1);
			
				SelrolinGUIInterpolation.InterpolateGUI(ButtonInfo, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0.3f, 0, 0), new Vector3(1, 0, 0), 0.5f);
				SelrolinGUIInterpolation.InterpolateGUI(ButtonMedia, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0.3f, 0, 0), new Vector3(1, 0, 0), 0.5f);
				SelrolinGUIInterpolation.InterpolateGUI(ButtonCrystal, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0.3f, 0, 0), new Vector3(1, 0, 0), 0.5f);
				SelrolinGUIInterpolation.InterpolateGUI(ButtonOptions, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0.3f, 0, 0), new Vector3(1, 0, 0), 0.5f);
				
				SelrolinGUIInterpolation.InterpolateGUI(ButtonInfo, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(-120*x, 5*y, 0), 0.5f);
				SelrolinGUIInterpolation.InterpolateGUI(ButtonMedia, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(120*x, 5*y, 0), 0.5f);
				SelrolinGUIInterpolation.InterpolateGUI(ButtonCrystal, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(235*x, 10*y, 0), 0.5f);
				if(CritterEscape.ProductionAPI != CritterEscape.ProductionAPIs.CRYSTAL)
				{
					SelrolinGUIInterpolation.InterpolateGUI(ButtonOptions, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(0*x, 120*y, 0), 0.5f);
				}
				else
				{
					SelrolinGUIInterpolation.InterpolateGUI(ButtonOptions, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(-235*x, 10*y, 0), 0.5f);
				}
			}
			
			CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
			
			ButtonGearAnimate = true;
			ButtonGearAnimateOut = !ButtonGearAnimateOut;
			
			
			// The guard stays set for 0.5 s, the same value passed to each EASEOUT call above, so
			// a new toggle cannot start partway through.
			yield return new WaitForSeconds(0.5f);
			
			isAnimatingGear = false;
		}		
		
		yield return null;
	}
	
	/// <summary>
	/// Plays the thump and the click, then waits 0.4 s so the thump runs before the screen changes.
	/// It then loads the intro cutscene on a first play, or chapter select otherwise.
	/// </summary>
	private IEnumerator PlayHit()
	{
		SelrolinGUIInterpolation.InterpolateGUI(ButtonPlay, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP, new Vector3(1, 0, 0), new Vector3(1, 0, 0), 2);
		CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
		
		yield return new WaitForSeconds(0.4f);
		
		if(HelpScreen.IsFirstPlay == true)
		{
			CritterEscape.LoadCutScene("CritterEscape_Intro.mp4");
		}
		else
		{
			CritterEscape.DisplayMenu("ChapterSelect");
		}
	}
	
	/// <summary>
	/// Yields one frame first, so the menu change happens on the next frame instead of inside
	/// DoClick's button chain.
	/// </summary>
	private IEnumerator StoreHit()
	{
		yield return null;
		
		CritterEscape.DisplayMenu("StoreMenu");
	}
	
	/// <summary>
	/// Set in Awake; null until a StartMenu component has woken.
	/// </summary>
	public static StartMenu StartMenuInstance = null;
}

/*
 * Builds a swipeable, multi-page about and credits screen and drives it from mouse or touch input.
 * Setup loads the materials, adds one sprite layer, creates every sprite, panel and page dot into
 * static fields, and then calls Redraw. Redraw places the fixed elements (background, titles, back
 * button, dark page dots) and then calls UpdateIcons, which lays each page's content out at a
 * horizontal offset taken from TouchX. An instance's Awake starts an end-of-frame coroutine that
 * turns drags into TouchX changes, eases the strip onto the nearest page, and opens links or
 * returns to the start menu on taps. The static sprites are shared by the static methods and the
 * instance loop, so Setup has to run before that loop reads any sprite or panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class AboutPage : MonoBehaviour
{
	
	/// <summary>
	/// Number of horizontal pages, which sets the size of Panels and InactivePages. Setup raises it
	/// to 5 for the CRYSTAL and MOBAGE production APIs to make room for the extra legal page at
	/// index 0.
	/// </summary>
	public static int TotalPages = 4;
	
    public static Sprite BG;
    public static Sprite ButtonBack;
	
    public static Sprite ImgActivePage;
	
    public static Sprite TitleCritter;
    public static Sprite TitleEscape;
	
    public static Sprite EA_About;
    public static Sprite EA_TermsText;
    public static Sprite EA_EULA;
    public static Sprite EA_PrivacyPolicy;
    public static Sprite EA_TOS;
    public static Sprite EA_Warning;
	
    public static Sprite Credits_ProducedBySelrolin;
    public static Sprite Credits_Names1;
    public static Sprite Credits_Names2;
	
    public static Sprite Selrolin_Logo;
    public static Sprite Selrolin_DevelopedText;
    public static Sprite Selrolin_PrivacyPolicy;
	
    public static Sprite EvroTro_Logo;
    public static Sprite EvroTro_Critters;
	
    public static Sprite Social_Critter;
    public static Sprite Social_Facebook;
    public static Sprite Social_Twitter;
    public static Sprite Social_Youtube;
    public static Sprite Social_BeSocial;
	
    /// <summary>
    /// Dark page-indicator dots, keyed 0 to TotalPages-1. Redraw indexes them by that range, so the
    /// keys must match TotalPages.
    /// </summary>
    public static Dictionary<int, Sprite> InactivePages;
    /// <summary>
    /// One translucent background panel per page, keyed by page index. UpdateIcons sizes and
    /// positions each one around its page's content.
    /// </summary>
    public static Dictionary<int, GUIPanel> Panels;
	
    /// <summary>
    /// Layer id returned by SpriteCollection.AddLayer in Setup. Setup also returns it to the
    /// caller.
    /// </summary>
    public static int HUDLayer;
    /// <summary>
    /// Index of the page nearest the strip's current offset, computed as round(|TouchX| / page
    /// spacing). It is used only to place the light indicator dot.
    /// </summary>
    public static float activePage;
	
    /// <summary>
    /// Horizontal offset of the whole page strip in pixels. Page ii's center sits at TouchX +
    /// ii*Screen.width*dMod + Screen.width/2, so TouchX is 0 on page 0 and goes negative as the
    /// user swipes toward later pages.
    /// </summary>
    public static float TouchX;
    /// <summary>
    /// Direction of the last drag, set in DoClick: +1 when the finger moved left (toward later
    /// pages) and -1 when it moved right. DoUpdate reads it to decide which way to snap.
    /// </summary>
    public static float TouchXAccel;
	
    /// <summary>
    /// Page spacing as a fraction of screen width. At 0.8, neighbouring pages peek in from the
    /// sides.
    /// </summary>
    public static float dMod = 0.8f;
    /// <summary>
    /// Snap distance from the previous DoUpdate call. A change in it triggers a relayout.
    /// </summary>
    public static float lastDistance;
	
    /// <summary>
    /// True while a drag is in progress. DoUpdate skips easing and relayouts every frame while it
    /// is set.
    /// </summary>
    public static bool Holding;
    /// <summary>
    /// Seconds the button has been held continuously. It is reset to 0 on any frame that is not a
    /// continued hold.
    /// </summary>
    public static float HoldCounter;
	
    /// <summary>
    /// Time.time when Setup ran. Close uses it to report how long the screen was open.
    /// </summary>
    public static float TimeStarted;
	
    protected bool a1;
    protected bool a2;
    protected bool a3;
    /// <summary>
    /// Real-time stamp of the first HandleIntroAnimations call. The value 0 means it has not been
    /// set yet.
    /// </summary>
    protected float startTime;
	
    /// <summary>
    /// Press position in top-left-origin pixels. A tap only counts if both this point and mouseUp
    /// fall inside the same sprite rect.
    /// </summary>
    protected Vector2 mouseDown;
    protected Vector2 mouseUp;
    /// <summary>
    /// Pointer position from the previous DoClick call, used to work out the per-frame drag delta.
    /// </summary>
    protected Vector2 mouseHold;
    /// <summary>
    /// The previous and current state of mouse button 0. Together they give the press, release and
    /// hold edges in DoClick.
    /// </summary>
    protected bool mouseDownLastFrame;
    protected bool mouseDownThisFrame;


    /// <summary>
    /// Setup this instance.
    /// </summary>
    public static int Setup()
    {
		// Both production APIs add a legal page, which is laid out at index 0 in UpdateIcons.
		if( CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.CRYSTAL )
		{
			TotalPages = 5;
		}
		if( CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.MOBAGE )
		{
			TotalPages = 5;
		}
		
        // The button and social atlases are loaded from per-language folders, so the text graphics
        // match CurrentLanguage. Resources.Load ... as Material gives null if the path is missing.
        Material matBoxes = Resources.Load( "GUI/Materials/Backgrounds/mAboutContentBG" ) as Material;
        Material matButtons = Resources.Load( "GUI/Materials/" +
           CritterEscape.CurrentLanguage + "/mAboutAtlas_" + CritterEscape.CurrentLanguage ) as Material;
        Material matSocials = Resources.Load( "GUI/Materials/" +
			CritterEscape.CurrentLanguage + "/mSocialAtlas_" + CritterEscape.CurrentLanguage ) as Material;
		
		// Every sprite and panel below is pushed onto this new layer. Draw order follows push
		// order, so BG goes first.
		int hudLayer = SpriteCollection.AddLayer();
		HUDLayer = hudLayer;
		
        BG = new Sprite( matBoxes );
		SpriteCollection.PushBack( hudLayer, BG );
        BG.TexturePosition = new Rect(0, 0, 1024, 1024);
		
		// The dictionaries are recreated on each Setup call, so a second call replaces the panels
		// and dots rather than adding to them.
		InactivePages = new Dictionary<int,Sprite>();
		Panels = new Dictionary<int, GUIPanel>();
		
		// Creates one panel and one dark dot per page. The keys 0..TotalPages-1 are exactly the
		// indices that Redraw and UpdateIcons look up.
		for( int ii = 0; ii < TotalPages; ii++ )
		{
			GUIPanel newPanel = new GUIPanel( hudLayer, matButtons,
                        GUIAtlas.AboutAtlas_9SLICE_Standard );
			
			Panels.Add( ii, newPanel );
			
	        Sprite newActivePage = new Sprite( matButtons );
            SpriteCollection.PushBack( hudLayer, newActivePage );		
	        newActivePage.TexturePosition = new Rect( GUIAtlas.AboutAtlas_GRAPHIC_PageDotBlack );
			InactivePages.Add( ii, newActivePage );
		}
		
        EA_About = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, EA_About );
        EA_About.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_AboutHeading );
		
        EA_TermsText = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, EA_TermsText );
        EA_TermsText.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_TermsOfService );
		
        EA_EULA = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, EA_EULA );
        EA_EULA.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_EulaButton );
		
        EA_PrivacyPolicy = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, EA_PrivacyPolicy );
        EA_PrivacyPolicy.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_PrivacyPolicyButton );
		
        EA_TOS = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, EA_TOS );
        EA_TOS.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_ByPurchasingYouAgree );
		
        EA_Warning = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, EA_Warning );
        EA_Warning.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_TappingWillExitGame );
		
        Credits_ProducedBySelrolin = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, Credits_ProducedBySelrolin );
        Credits_ProducedBySelrolin.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_ProducedBySelrolinStudios );
		
        Credits_Names1 = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, Credits_Names1 );
        Credits_Names1.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_Credits1 );
		
        Credits_Names2 = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, Credits_Names2 );
        Credits_Names2.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_Credits2 );
		
        Selrolin_Logo = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, Selrolin_Logo );
        Selrolin_Logo.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_SelrolinStudiosSmall );
		
        Selrolin_DevelopedText = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, Selrolin_DevelopedText );
        Selrolin_DevelopedText.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_DevelopedSelrolinStudiosPublishedZalrizo );
		
        Selrolin_PrivacyPolicy = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, Selrolin_PrivacyPolicy );
        Selrolin_PrivacyPolicy.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_PrivacyPolicy );
		
        EvroTro_Logo = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, EvroTro_Logo );
        EvroTro_Logo.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_EvroTro );
		
        EvroTro_Critters = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, EvroTro_Critters );
        EvroTro_Critters.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_CrittersWereHarmed );
		
        Social_Critter = new Sprite( matSocials );
        SpriteCollection.PushBack( hudLayer, Social_Critter );
        Social_Critter.TexturePosition = new Rect( GUIAtlas.SocialAtlas_Graphic_Critter );
		
        Social_Facebook = new Sprite( matSocials );
        SpriteCollection.PushBack( hudLayer, Social_Facebook );
        Social_Facebook.TexturePosition = new Rect( GUIAtlas.SocialAtlas_Graphic_Facebook );
		
        Social_Twitter = new Sprite( matSocials );
        SpriteCollection.PushBack( hudLayer, Social_Twitter );
        Social_Twitter.TexturePosition = new Rect( GUIAtlas.SocialAtlas_Graphic_Twitter );
		
        Social_Youtube = new Sprite( matSocials );
        SpriteCollection.PushBack( hudLayer, Social_Youtube );
        Social_Youtube.TexturePosition = new Rect( GUIAtlas.SocialAtlas_Graphic_Youtube );
		
        Social_BeSocial = new Sprite( matSocials );
        SpriteCollection.PushBack( hudLayer, Social_BeSocial );
        Social_BeSocial.TexturePosition = new Rect( GUIAtlas.SocialAtlas_Text_BeSocial );
		
		
        TitleCritter = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, TitleCritter );
        TitleCritter.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_CritterTitle );
		
        TitleEscape = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, TitleEscape );
        TitleEscape.TexturePosition = new Rect( GUIAtlas.AboutAtlas_TEXT_EscapeTitle );
		
		
		
        ButtonBack = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, ButtonBack );
        ButtonBack.TexturePosition = new Rect( GUIAtlas.AboutAtlas_GRAPHIC_BackButton );
		
        ImgActivePage = new Sprite( matButtons );
        SpriteCollection.PushBack( hudLayer, ImgActivePage );
        ImgActivePage.TexturePosition = new Rect( GUIAtlas.AboutAtlas_GRAPHIC_PageDotLight );
		
        // Close measures the open time from this point.
        TimeStarted = Time.time;
        
		// TouchX is static and survives earlier visits. Unless ResetPositions was called, the
		// screen reopens on the page it was left on. For example, TouchX -1600 on a 1000 px screen
		// (spacing 800) gives activePage 2.
		activePage = Mathf.Round(Mathf.Abs(TouchX)/(Screen.width*dMod));
		
		Holding = false;
		
        // This has to come after all sprites exist, because Redraw and UpdateIcons write to every
        // one of them.
        Redraw(Screen.width, Screen.height);
		
		return hudLayer;
    }


    /// <summary>
    /// Redraw this instance.
    /// </summary>
    public static void Redraw(int screenWidth, int screenHeight)
    {
        // Lays out the elements that do not move with swipes. It then calls UpdateIcons for the
        // ones that do.
        float fWidth = screenWidth;
        float fHeight = screenHeight;
        float fHalfWidth = fWidth*0.5f;
        float fXMod = GUIAtlas.AspectMod.x;
        float fYMod = GUIAtlas.AspectMod.y;
		
		BG.ScreenPosition = new Rect(0, 0, screenWidth,
           screenHeight);
		// Both branches leave a 40-unit gap between the two title halves. The Korean branch places
		// the pair 60 units further left (Critter ends at center-80 and Escape starts at
		// center-40) than the default (center-20 and center+20).
		if( CritterEscape.CurrentLanguage == CritterEscape.SupportedLanguages.KOREAN )
		{
	        TitleCritter.ScreenPosition = new Rect(
			    fHalfWidth - (TitleCritter.TexturePosition.width + 80f)*fXMod, 25f*fYMod,
	            TitleCritter.TexturePosition.width*fXMod, 
				TitleCritter.TexturePosition.height*fYMod);
	        TitleEscape.ScreenPosition = new Rect(fHalfWidth - 40f*fXMod,
				25f*fYMod, TitleEscape.TexturePosition.width*fXMod, 
				TitleEscape.TexturePosition.height*fYMod);
		}
		else
		{
	        TitleCritter.ScreenPosition = new Rect(
			    fHalfWidth - (TitleCritter.TexturePosition.width + 20f)*fXMod, 25f*fYMod,
	            TitleCritter.TexturePosition.width*fXMod, 
				TitleCritter.TexturePosition.height*fYMod);
	        TitleEscape.ScreenPosition = new Rect(fHalfWidth + 20f*fXMod,
				25f*fYMod, TitleEscape.TexturePosition.width*fXMod, 
				TitleEscape.TexturePosition.height*fYMod);
		}
		
        // Centers the back button 70 scaled units in from the left edge and 70 up from the bottom.
        // Screen y grows downward here, as the flipped mouse y in DoClick also shows.
        ButtonBack.ScreenPosition = new Rect((70f
            - (ButtonBack.TexturePosition.width*0.5f))*fXMod,
            fHeight - ((70f
            + (ButtonBack.TexturePosition.height*0.5f))*fYMod),
            ButtonBack.TexturePosition.width*fXMod, 
			ButtonBack.TexturePosition.height*fYMod);
		
		// Dots are 40 units apart and mirrored around the screen center, with index growing
		// leftward. With TotalPages 4, dot 0 is centered at +60 and dot 3 at -60, before the -12
		// shift that lines up the 18-unit dot's left edge.
		for( int ii = 0; ii < TotalPages; ii++ )
		{
	        InactivePages[ii].ScreenPosition = new Rect(
			    fHalfWidth - ((ii + 1.0f - (TotalPages*0.5f) - 0.5f)*40.0f)*fXMod
				- (12.0f*fXMod), fHeight - (25.0f*GUIAtlas.AspectY), 
			    18.0f*fXMod, 18.0f*fYMod);			
		}
		
        // Brings the swipeable content in line with the new screen size.
        UpdateIcons();

    }


    /// <summary>
    /// Updates the positions of all the icons and panels.
    /// </summary>
    public static void UpdateIcons()
    {
		float fScreenWidth = Screen.width;
		// Page spacing in pixels. Every element's x is its page center, TouchX + fScreenWidth2*ii
		// + fHW, minus half its scaled width.
		float fScreenWidth2 = fScreenWidth*dMod;
		float fScreenHeight = Screen.height;
		float fHW = fScreenWidth*0.5f;
		// Vertical anchor 10 px below screen middle. Each element's y is fHH - (height/2 +
		// offset)*fYM, so a positive offset moves it up and a negative one moves it down.
		float fHH = (fScreenHeight*0.5f) + 10f;
		float fXM = GUIAtlas.AspectMod.x;
		float fYM = GUIAtlas.AspectMod.y;
		
		// ii is the page being laid out. It stays 0 when no legal page exists, so the credits then
		// occupy page 0.
		int ii = 0;
		float offset = 0;
		
		// The legal page lists its items from top to bottom by decreasing offset. CRYSTAL adds
		// EA_Warning at the bottom, and the two APIs use a different order and spacing for the
		// EULA and privacy items.
		if( CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.CRYSTAL )
		{
			Sprite sp = EA_About;
			offset = 160f;
			sp.ScreenPosition = new Rect(
				TouchX + (fScreenWidth2*ii) + fHW - (sp.TexturePosition.width*(0.5f*fXM)),
				fHH - ((sp.TexturePosition.height*0.5f) + offset)*fYM,
				sp.TexturePosition.width*fXM, 
				sp.TexturePosition.height*fYM
			);
			sp = EA_TOS;
			offset = 100f;
			sp.ScreenPosition = new Rect(
				TouchX + (fScreenWidth2*ii) + fHW - (sp.TexturePosition.width*(0.5f*fXM)),
				fHH - ((sp.TexturePosition.height*0.5f) + offset)*fYM,
				sp.TexturePosition.width*fXM, 
				sp.TexturePosition.height*fYM
			);
			sp = EA_TermsText;
			offset = 30f;
			sp.ScreenPosition = new Rect(
				TouchX + (fScreenWidth2*ii) + fHW - (sp.TexturePosition.width*(0.5f*fXM)),
				fHH - ((sp.TexturePosition.height*0.5f) + offset)*fYM,
				sp.TexturePosition.width*fXM, 
				sp.TexturePosition.height*fYM
			);
			sp = EA_EULA;
			offset = -40f;
			sp.ScreenPosition = new Rect(
				TouchX + (fScreenWidth2*ii) + fHW - (sp.TexturePosition.width*(0.5f*fXM)),
				fHH - ((sp.TexturePosition.height*0.5f) + offset)*fYM,
				sp.TexturePosition.width*fXM, 
				sp.TexturePosition.height*fYM
			);
			sp = EA_PrivacyPolicy;
			offset = -110f;
			sp.ScreenPosition = new Rect(
				TouchX + (fScreenWidth2*ii) + fHW - (sp.TexturePosition.width*(0.5f*fXM)),
				fHH - ((sp.TexturePosition.height*0.5f) + offset)*fYM,
				sp.TexturePosition.width*fXM, 
				sp.TexturePosition.height*fYM
			);
			sp = EA_Warning;
			offset = -190f;
			sp.ScreenPosition = new Rect(
				TouchX + (fScreenWidth2*ii) + fHW - (sp.TexturePosition.width*(0.5f*fXM)),
				fHH - ((sp.TexturePosition.height*0.5f) + offset)*fYM,
				sp.TexturePosition.width*fXM, 
				sp.TexturePosition.height*fYM
			);
			// Both legal layouts share the same 500x420 panel, centered on page 0 and lowered by
			// 35 scaled units.
			Panels[ii].SetSize( new Vector2(500f*fXM, 420f*fYM) );
			Panels[ii].SetPosition( new Vector2(TouchX + (fScreenWidth2*ii) + fHW, fHH + (35f*fYM)) );
			Panels[ii].SetAlpha( 0.35f );
			// With a legal page present, the credits move to index 4, the last page when
			// TotalPages is 5.
			ii = 4;
		}
		else if( CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.MOBAGE )
		{
			Sprite sp = EA_About;
			offset = 160f;
			sp.ScreenPosition = new Rect(
				TouchX + (fScreenWidth2*ii) + fHW - (sp.TexturePosition.width*(0.5f*fXM)),
				fHH - ((sp.TexturePosition.height*0.5f) + offset)*fYM,
				sp.TexturePosition.width*fXM, 
				sp.TexturePosition.height*fYM
			);
			sp = EA_TOS;
			offset = 80f;
			sp.ScreenPosition = new Rect(
				TouchX + (fScreenWidth2*ii) + fHW - (sp.TexturePosition.width*(0.5f*fXM)),
				fHH - ((sp.TexturePosition.height*0.5f) + offset)*fYM,
				sp.TexturePosition.width*fXM, 
				sp.TexturePosition.height*fYM
			);
			sp = EA_TermsText;
			offset = -10f;
			sp.ScreenPosition = new Rect(
				TouchX + (fScreenWidth2*ii) + fHW - (sp.TexturePosition.width*(0.5f*fXM)),
				fHH - ((sp.TexturePosition.height*0.5f) + offset)*fYM,
				sp.TexturePosition.width*fXM, 
				sp.TexturePosition.height*fYM
			);
			sp = EA_PrivacyPolicy;
			offset = -80f;
			sp.ScreenPosition = new Rect(
				TouchX + (fScreenWidth2*ii) + fHW - (sp.TexturePosition.width*(0.5f*fXM)),
				fHH - ((sp.TexturePosition.height*0.5f) + offset)*fYM,
				sp.TexturePosition.width*fXM, 
				sp.TexturePosition.height*fYM
			);
			sp = EA_EULA;
			offset = -150f;
			sp.ScreenPosition = new Rect(
				TouchX + (fScreenWidth2*ii) + fHW - (sp.TexturePosition.width*(0.5f*fXM)),
				fHH - ((sp.TexturePosition.height*0.5f) + offset)*fYM,
				sp.TexturePosition.width*fXM, 
				sp.TexturePosition.height*fYM
			);
			Panels[ii].SetSize( new Vector2(500f*fXM, 420f*fYM) );
			Panels[ii].SetPosition( new Vector2(TouchX + (fScreenWidth2*ii) + fHW, fHH + (35f*fYM)) );
			Panels[ii].SetAlpha( 0.35f );
			ii = 4;
		}
		
        // Credits page: the heading sits 70 units above the anchor, and two name columns sit side
        // by side 65 units below it.
        Credits_ProducedBySelrolin.ScreenPosition = new Rect(
			TouchX + (fScreenWidth2*ii) + fHW 
			- (Credits_ProducedBySelrolin.TexturePosition.width*(0.5f*fXM)),
            fHH - (((Credits_ProducedBySelrolin.TexturePosition.height*0.5f)
			+ 70f)*fYM), Credits_ProducedBySelrolin.TexturePosition.width*fXM, 
			Credits_ProducedBySelrolin.TexturePosition.height*fYM
        );
        // The right-hand edge of Credits_Names2 is 10 units left of the page center, and
        // Credits_Names1 starts exactly at the center. This leaves a gap between the two columns.
        Credits_Names2.ScreenPosition = new Rect(
			TouchX + (fScreenWidth2*ii) + fHW 
			- ((Credits_Names2.TexturePosition.width + 10f)*fXM),
            fHH - (((Credits_Names2.TexturePosition.height*0.5f) -65f)*fYM), 
			Credits_Names2.TexturePosition.width*fXM, 
			Credits_Names2.TexturePosition.height*fYM
        );
        Credits_Names1.ScreenPosition = new Rect(
			TouchX + (fScreenWidth2*ii) + fHW,
            fHH - (((Credits_Names1.TexturePosition.height*0.5f) - 65f)*fYM), 
			Credits_Names1.TexturePosition.width*fXM, 
			Credits_Names1.TexturePosition.height*fYM
        );
		Panels[ii].SetSize( new Vector2(490f*fXM, 280f*fYM) );
		Panels[ii].SetPosition( new Vector2(TouchX + (fScreenWidth2*ii) + fHW, fHH + (55f*fYM)) );
		Panels[ii].SetAlpha( 0.35f );
		// The remaining pages are laid out in descending index: studio 3, EvroTro 2, social 1.
		ii = 3;
		
        // Studio page: the logo sits near the anchor, and the privacy text goes below it. It sits
        // 170 units down under CRYSTAL, which also shows the developed text at 100 down, and 110
        // units down otherwise.
        Selrolin_Logo.ScreenPosition = new Rect(
			TouchX + (fScreenWidth2*ii) + fHW - (Selrolin_Logo.TexturePosition.width*(0.5f*fXM)),
            fHH - (((Selrolin_Logo.TexturePosition.height*0.5f) + 20f)*fYM), 
			Selrolin_Logo.TexturePosition.width*fXM, 
			Selrolin_Logo.TexturePosition.height*fYM
        );
		if( CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.CRYSTAL )
		{
			Selrolin_PrivacyPolicy.ScreenPosition = new Rect(
				TouchX + (fScreenWidth2*ii) + fHW - (Selrolin_PrivacyPolicy.TexturePosition.width*(0.5f*fXM)),
				fHH - (((Selrolin_PrivacyPolicy.TexturePosition.height*0.5f) - 170f)*fYM), 
				Selrolin_PrivacyPolicy.TexturePosition.width*fXM, 
				Selrolin_PrivacyPolicy.TexturePosition.height*fYM
			);
	        Selrolin_DevelopedText.ScreenPosition = new Rect(
				TouchX + (fScreenWidth2*ii) + fHW - (Selrolin_DevelopedText.TexturePosition.width*(0.5f*fXM)),
	            fHH - (((Selrolin_DevelopedText.TexturePosition.height*0.5f) - 100f)*fYM), 
				Selrolin_DevelopedText.TexturePosition.width*fXM, 
				Selrolin_DevelopedText.TexturePosition.height*fYM
	        );
		}
		else
		{
			Selrolin_PrivacyPolicy.ScreenPosition = new Rect(
				TouchX + (fScreenWidth2*ii) + fHW - (Selrolin_PrivacyPolicy.TexturePosition.width*(0.5f*fXM)),
				fHH - (((Selrolin_PrivacyPolicy.TexturePosition.height*0.5f) - 110f)*fYM), 
				Selrolin_PrivacyPolicy.TexturePosition.width*fXM, 
				Selrolin_PrivacyPolicy.TexturePosition.height*fYM
			);
		}
		Panels[ii].SetSize( new Vector2(490f*fXM, 250f*fYM) );
		Panels[ii].SetPosition( new Vector2(TouchX + (fScreenWidth2*ii) + fHW, 
			fHH + (45f*fYM)) );
		Panels[ii].SetAlpha( 0.35f );
		ii = 2;
		
        EvroTro_Logo.ScreenPosition = new Rect(
			TouchX + (fScreenWidth2*ii) + fHW - (EvroTro_Logo.TexturePosition.width*(0.5f*fXM)),
            fHH - (((EvroTro_Logo.TexturePosition.height*0.5f)
			+ -10f)*fYM), EvroTro_Logo.TexturePosition.width*fXM, 
			EvroTro_Logo.TexturePosition.height*fYM
        );
        EvroTro_Critters.ScreenPosition = new Rect(
			TouchX + (fScreenWidth2*ii) + fHW 
			- (EvroTro_Critters.TexturePosition.width*(0.5f*fXM)),
            fHH - (((EvroTro_Critters.TexturePosition.height*0.5f)
			- 170f)*fYM), EvroTro_Critters.TexturePosition.width*fXM, 
			EvroTro_Critters.TexturePosition.height*fYM
        );
		Panels[ii].SetSize( new Vector2(490f*fXM, 200f*fYM) );
		Panels[ii].SetPosition( new Vector2(TouchX + (fScreenWidth2*ii) + fHW, 
               fHH + (45f*fYM)) );
		Panels[ii].SetAlpha( 0.35f );
		ii = 1;
		
        // Social page: the critter graphic is shifted 10 units right of center and 80 down. The
        // three service icons sit in a row 70 to 110 units up, and the caption is 180 units down.
        Social_Critter.ScreenPosition = new Rect(
			TouchX + (fScreenWidth2*ii) + fHW 
			- ((Social_Critter.TexturePosition.width*0.5f - 10f)*fXM),
            fHH - (((Social_Critter.TexturePosition.height*0.5f) 
			- 80f)*fYM), Social_Critter.TexturePosition.width*fXM, 
			Social_Critter.TexturePosition.height*fYM
        );
		
        Social_Facebook.ScreenPosition = new Rect(
			TouchX + (fScreenWidth2*ii) + fHW 
			- (Social_Facebook.TexturePosition.width*(0.5f*fXM)),
            fHH - (((Social_Facebook.TexturePosition.height*0.5f)
			+ 110f)*fYM), Social_Facebook.TexturePosition.width*fXM, 
			Social_Facebook.TexturePosition.height*fYM
        );
		
        // Twitter and YouTube are centered 150 units to the left and right of the page center,
        // with Facebook between them and 40 units higher.
        Social_Twitter.ScreenPosition = new Rect(
			TouchX + (fScreenWidth2*ii) + fHW
			- ((Social_Twitter.TexturePosition.width*0.5f + 150f)*fXM),
            fHH - (((Social_Twitter.TexturePosition.height*0.5f)
			+ 70f)*fYM), Social_Twitter.TexturePosition.width*fXM, 
			Social_Twitter.TexturePosition.height*fYM
        );
		
        Social_Youtube.ScreenPosition = new Rect(
			TouchX + (fScreenWidth2*ii) + fHW 
			- ((Social_Youtube.TexturePosition.width*0.5f - 150f)*fXM),
            fHH - (((Social_Youtube.TexturePosition.height*0.5f)
			+ 70f)*fYM), Social_Youtube.TexturePosition.width*fXM, 
			Social_Youtube.TexturePosition.height*fYM
        );
		
        Social_BeSocial.ScreenPosition = new Rect(
			TouchX + (fScreenWidth2*ii) + fHW 
			- (Social_BeSocial.TexturePosition.width*(0.5f*fXM)),
            fHH - (((Social_BeSocial.TexturePosition.height*0.5f)
			+ -180f)*fYM), Social_BeSocial.TexturePosition.width*fXM, 
			Social_BeSocial.TexturePosition.height*fYM
        );
		Panels[ii].SetSize( new Vector2(490f*fXM, 400f*fYM) );
		Panels[ii].SetPosition( new Vector2(TouchX + (fScreenWidth2*ii) + fHW, fHH + (45f*fYM)) );
		Panels[ii].SetAlpha( 0.35f );
		
        // Moves the light dot with activePage. For page k it lands on the dark dot with index
        // TotalPages-1-k, so it moves rightward as the user advances. With 4 pages, page 0 sits at
        // center-60 and page 3 at center+60, before the -12 shift.
        ImgActivePage.ScreenPosition = new Rect(
		    fHW - ((TotalPages*0.5f - activePage - 0.5f)*40.0f)*fXM
				 - (12.0f*fXM), fScreenHeight - (25.0f*GUIAtlas.AspectY), 
                    18.0f*fXM, 18.0f*fYM);
	
    }


    /// <summary>
    /// Close this instance.
    /// </summary>
    public static void Close()
    {
        // Reports the seconds since Setup stamped TimeStarted.
        CritterEscape.TrackEvent("Time Logged In Media Menu",
          Time.time - TimeStarted, true);
    }


    /// <summary>
    /// Resets the positions.
    /// </summary>
    public static void ResetPositions()
    {
        // Returns the strip to page 0 so that the next Setup starts on the first page.
        activePage = 0;
        TouchX = 0;
    }


    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
		// Clears the sentinel so that HandleIntroAnimations stamps a fresh start time.
		startTime = 0f;
		
        StartCoroutine( CoroutineUpdate() );
    }


    /// <summary>
    /// Coroutine that updates this instance.
    /// </summary>
    private IEnumerator CoroutineUpdate()
    {
        while( true )
        {
            // Input handling and layout run once per frame, after rendering, for as long as this
            // component runs the coroutine.
            yield return new WaitForEndOfFrame();
            DoUpdate();
            HandleIntroAnimations();            
        }
    }


    /// <summary>
    /// Updates this instance.
    /// </summary>
    private void DoUpdate()
    {
		// Escape leaves for the start menu at once and skips input processing for this frame. The
		// Menu key just consumes the frame.
		if( Input.GetKeyDown(KeyCode.Escape) )
		{
			CritterEscape.DisplayMenu( "StartMenu" );
			return;
		}
		else if( Input.GetKeyDown( KeyCode.Menu ) )
		{
			return;
		}
		
        // DoClick compares this with mouseDownLastFrame to find edges. It must run before
        // mouseDownLastFrame is overwritten on the next line.
        mouseDownThisFrame = Input.GetMouseButton(0);
        DoClick();

        mouseDownLastFrame = mouseDownThisFrame;
		
		float fScreenWidth2 = Screen.width*dMod;
		// C# % keeps the dividend's sign. With TouchX ≤ 0 this is how far the strip has moved past
		// the last page boundary, in [0, spacing). When over-dragged right of page 0 it comes out
		// negative, which eases TouchX back to 0.
		float fActualDistance = ( -TouchX%fScreenWidth2 );
		
		// A leftward swipe commits to the next page once it passes 20 % of the spacing, but not
		// past the last page. Example: spacing 800, TouchX -240 gives 240 > 160, so the distance
		// becomes -560 and the strip heads to -800.
		if( (fActualDistance > (fScreenWidth2*0.2f))
			&& (TouchXAccel > 0.0f)
			&& (TouchX > ((TotalPages - 1)*-fScreenWidth2)) )
		{
			fActualDistance = (fScreenWidth2-fActualDistance)*-1;
		}
		// A rightward drag still goes forward if it stopped beyond 80 % of the spacing. Anywhere
		// between 20 % and 80 % it keeps the positive distance and falls back to the earlier page.
		if( (fActualDistance > (fScreenWidth2*0.8f))
			&& (TouchXAccel < 0.0f) )
		{
			fActualDistance = (fScreenWidth2-fActualDistance)*-1;
		}
		
		// As in Setup, the page is the strip offset over the page spacing.
		activePage = Mathf.Round(Mathf.Abs(TouchX)/fScreenWidth2);
		
		// While dragging, the finger owns TouchX and no easing is applied.
		if( !Holding )
		{
			// Each frame moves TouchX a 5*deltaTime share of the remaining distance. That is about
			// 8 % per frame at 60 fps, so the strip slows as it nears the boundary.
			TouchX += ( fActualDistance * Time.deltaTime * 5f );
			if( Mathf.Abs(fActualDistance) < 1f )
			{
				// Once under 1 px away, TouchX locks to an exact multiple of the spacing. The next
				// frame's distance is then 0.
				TouchX = Mathf.Round(TouchX/fScreenWidth2) * fScreenWidth2;
			}
		}
		
		// Relayout is skipped while the strip is at rest. The frame after a snap still relayouts
		// once, because the distance changes from a small value to 0.
		if( Holding || (fActualDistance != lastDistance) )
		{		
			UpdateIcons();
		}
		
		lastDistance = fActualDistance;
    }

    public void DoClick()
    {
        float x = Input.mousePosition.x;
        // Flips y so that the origin is top-left, the same space as the sprite ScreenPosition
        // rects it is tested against.
        float y = Screen.height - Input.mousePosition.y;

        // Press edge: starts both the tap start point and the drag reference.
        if( (mouseDownLastFrame == false)
			&& (mouseDownThisFrame == true) )
        {
            mouseHold = new Vector2(x,y);
            mouseDown = new Vector2(x,y);
        }


        // Release edge. HoldCounter still holds the hold time here, because the else branch below
        // resets it only after this check.
        if( (mouseDownLastFrame == true)
			&& (mouseDownThisFrame == false) )
        {
            mouseUp = new Vector2(x,y);
			// Link taps must be released within 1 second of the press. The else-if chain stops at
			// the first sprite that holds both the press and release points.
			if( HoldCounter < 1f )
			{
				if( EA_EULA.ScreenPosition.Contains(mouseDown)
					&& EA_EULA.ScreenPosition.Contains(mouseUp) )
				{
					// The three legal links open only under CRYSTAL. On other APIs a tap on them
					// does nothing.
					if( CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.CRYSTAL )
					{
						Application.OpenURL("http://tos.publisher.example/legalapp/mobileeula/US/en/OTHER/");
					}
				}
				else if( EA_TermsText.ScreenPosition.Contains(mouseDown)
					&& EA_TermsText.ScreenPosition.Contains(mouseUp) )
				{
					if( CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.CRYSTAL )
					{
						Application.OpenURL("http://tos.publisher.example/legalapp/WEBTERMS/US/en/PC/");
					}
				}
				else if( EA_PrivacyPolicy.ScreenPosition.Contains(mouseDown)
					&& EA_PrivacyPolicy.ScreenPosition.Contains(mouseUp) )
				{
					if( CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.CRYSTAL )
					{
						Application.OpenURL("http://tos.publisher.example/legalapp/WEBPRIVACY/US/en/PC/");
					}
				}
				else if( Selrolin_PrivacyPolicy.ScreenPosition.Contains(mouseDown)
					&& Selrolin_PrivacyPolicy.ScreenPosition.Contains(mouseUp) )
				{
					Application.OpenURL("http://www.studio.example/privacypolicy.html");
				}
				else if( Selrolin_Logo.ScreenPosition.Contains(mouseDown)
					&& Selrolin_Logo.ScreenPosition.Contains(mouseUp) )
				{
					Application.OpenURL("http://www.studio.example/");
				}
				else if( EvroTro_Logo.ScreenPosition.Contains(mouseDown)
					&& EvroTro_Logo.ScreenPosition.Contains(mouseUp) )
				{
					Application.OpenURL("http://www.gameworld.example/");
				}
				else if( Social_Facebook.ScreenPosition.Contains(mouseDown)
					&& Social_Facebook.ScreenPosition.Contains(mouseUp) )
				{
					Application.OpenURL("https://www.facebook.com/ExampleGameWorld");
				}
				else if( Social_Twitter.ScreenPosition.Contains(mouseDown)
					&& Social_Twitter.ScreenPosition.Contains(mouseUp) )
				{
					Application.OpenURL("http://www.twitter.com/examplegameworld");
				}
				else if( Social_Youtube.ScreenPosition.Contains(mouseDown)
					&& Social_Youtube.ScreenPosition.Contains(mouseUp) )
				{
					Application.OpenURL("http://www.youtube.com/examplegameworld");
				}
			}
			
			// The back button has no hold-time limit, unlike the links. Press and release must
			// both land on it.
			if( ButtonBack.ScreenPosition.Contains(mouseDown) )
			{
				if( ButtonBack.ScreenPosition.Contains(mouseUp) )
				{
					// Started by name, so renaming BackHit breaks this call without a compile
					// error.
					StartCoroutine("BackHit");
				}
			}
			
        }

        // Continued hold. Moves the strip only after 0.05 s, so short taps do not nudge it.
        if( (mouseDownLastFrame == true)
			&& (mouseDownThisFrame == true) )
        {
			if( HoldCounter > 0.05f )
			{
				
				float fScreenWidth2 = Screen.width*dMod;
				
				// Per-frame pointer movement, measured against mouseHold, which is updated at the
				// end of every call. A positive value means the finger moved left.
				float holdDistance = mouseHold.x - x;
				
				TouchX -= holdDistance;
				
				// Clamps the strip to at most 0.48 spacing before page 0 and 0.48 spacing beyond
				// the last page. For 4 pages at spacing 800, TouchX stays within [-2784, 384].
				if( TouchX > (fScreenWidth2*0.48f) )
				{
					TouchX = (fScreenWidth2*0.48f);
				}
				if( TouchX < ((TotalPages-0.52f)*fScreenWidth2*-1) )
				{
					TouchX = ((TotalPages-0.52f)*fScreenWidth2*-1);
				}
				
				// A zero delta leaves the previous direction in place.
				if( holdDistance > 0f )
				{
					TouchXAccel = 1f;
				}
				else if( holdDistance < 0f )
				{
					TouchXAccel = -1f;
				}	
				Holding = true;
			}
			// Counts up on every held frame, including the first 0.05 s before dragging begins.
			HoldCounter += Time.deltaTime;
        }
        else
        {
			// Any non-hold frame, including the release frame, ends the drag. This lets DoUpdate
			// start easing on the next frame.
			HoldCounter = 0f;
			Holding = false;
        }
		
        // Always refreshes the reference point, so each drag step uses only that frame's movement.
        mouseHold = new Vector2(x,y);

    }
	
	public void OnMobageLegalDismiss()
	{
		// Each of these three handlers only writes a log line.
		Debug.Log( "Mobage Legal(TOS) UI Dismissed" );
	}
	
	public void OnMobageAgreementDismiss()
	{
		Debug.Log( "Mobage Agreement(EULA) UI Dismissed" );
	}
	
	public void OnMobageContactDismiss()
	{
		Debug.Log( "Mobage Contact UI Dismissed" );
	}


    /// <summary>
    /// Return the user to the start menu.
    /// </summary>
    IEnumerator BackHit()
    {
        // Backpedal back
		SelrolinGUIInterpolation.InterpolateGUI( ButtonBack,
			SelrolinGUIInterpolation.ModTypes.SCALE,
			SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP,
			new Vector3( 1f, 0, 0 ),
			new Vector3( 1f, 0f, 0 ),
			2f
			);

        // The click sound plays as the scale animation on ButtonBack starts.
        CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);

        // WaitForSeconds uses scaled game time, so the menu change waits 0.4 s of game time for
        // the feedback to show.
        yield return new WaitForSeconds(0.4f); // Wait a bit.

        // Change the menu.

        CritterEscape.DisplayMenu("StartMenu");
    }


	public void HandleIntroAnimations(){


		// Only run once.
        if (startTime == 0)
        {
            // Uses real time, which ignores Time.timeScale, so the timing holds even when the game
            // is paused.
            startTime = Time.realtimeSinceStartup;
        }

		float _timeEllapsed = (Time.realtimeSinceStartup - startTime);

        // Sets a1 once, the first time a call finds more than 0.1 s of real time since startTime.
        if (_timeEllapsed > 0.1f && a1 == false)
        {
            a1 = true;
        }

	}
}

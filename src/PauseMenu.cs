/*
 * Builds, lays out, animates and drives the in-game pause screen. The screen is a framed overlay
 * with restart, mute, main-menu, help and customization buttons, a challenge header for the
 * current level, four power-up buttons priced in crystals, and two kinds of purchase dialogue.
 * Setup creates every sprite on one new sprite layer and stores it in a static field, Redraw
 * places them from the screen size and aspect factors, and HandleIntroAnimations fades or grows
 * them in over about half a second of real time. A coroutine started in Awake runs once per frame;
 * it turns each press-and-release pair inside one rectangle into a single button action, checked
 * in a fixed priority order. Purchase flags are static and survive between pauses, while the
 * confirmation flow is tracked by a small string state. Close tears the layer down, restores the
 * volume and adds up the time spent paused.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// Sprites, labels and purchase flags are static, so static entry points such as Setup, Redraw and
/// UpdatePurchaseButtons work without an instance. Per-frame input handling and the purchase
/// coroutines run on the component instance, because they need StartCoroutine.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    /// <summary>
    /// Every one of these references is replaced by a new sprite on each Setup call. Redraw and the
    /// other static methods dereference them directly, so they require Setup to have run first.
    /// </summary>
    public static Sprite BGTop = null;
    public static Sprite BGBottom = null;
    public static Sprite BGCenter = null;
    public static Sprite BGTopStretch = null;
    public static Sprite BGBottomStretch = null;
    public static Sprite CStarLeft = null;
    public static Sprite CStarRight = null;
    public static Sprite ReloadLevel = null;
    public static Sprite Mute = null;
    public static Sprite Unmute = null;
    public static Sprite MainMenu = null;
    public static Sprite Info = null;
    /// <summary>
    /// This button is only created under the production API that Setup tests, and Redraw only
    /// positions it in the matching branch.
    /// </summary>
    public static Sprite MobageCommunityButton = null;
    public static Sprite MobaCoinText = null;
    public static Sprite TapToUnpause = null;

    public static Sprite Lightning_Button = null;
    public static Sprite Lightning_Image = null;
    public static Sprite Ghost_Button = null;
    public static Sprite Ghost_Image = null;
    public static Sprite Beaker_Button = null;
    public static Sprite Beaker_Image = null;
    public static Sprite WelkHat_Button = null;
    public static Sprite WelkHat_Image = null;
    public static Sprite LuminContainer = null;
    public static Sprite PP_TCB = null;
    public static Sprite PP_BuyButton = null;
    public static Sprite PP_CancelButton = null;
    public static Sprite Loading = null;
    public static Sprite LoadingBG = null;
    public static Sprite Dimmer = null;
    public static Sprite CustomizationButton = null;
    public static Sprite CustomizationIcon = null;
    public static Sprite CustomizationText = null;
    public static Sprite TitleText = null;
    public static Sprite DescriptionText = null;
    public static Sprite ChallengeText = null;
    public static Sprite PurchaseDialogue = null;

    /// <summary>
    /// These labels add their own sprites to the layer passed to their constructor. They are moved
    /// with SetPosition rather than ScreenPosition, and Redraw centres them using their TotalWidth
    /// and TotalHeight.
    /// </summary>
    public static TextLabel Lightning_Cost = null;
    public static TextLabel Ghost_Cost = null;
    public static TextLabel Beaker_Cost = null;
    public static TextLabel WelkHat_Cost = null;
    public static TextLabel CurrencyCounter = null;
    public static TextLabel LevelText = null;

    /// <summary>
    /// A nine-slice panel drawn behind both purchase dialogues. Setup sizes it once and afterwards
    /// only its alpha changes.
    /// </summary>
    public static GUIPanel PurchasePanel = null;

    /// <summary>
    /// Tap rectangles in base-resolution pixels, measured from the top-left corner. DoClick scales
    /// them to the current screen on every release. The four top-row buttons are hit-tested against
    /// these fixed rectangles, whereas the power-up and customization buttons are tested against
    /// their own sprite ScreenPosition.
    /// </summary>
    public static Rect ReloadLevelHitArea;
    public static Rect MuteHitArea;
    public static Rect MainMenuHitArea;
    public static Rect InfoHitArea;


    /// <summary>
    /// These flags record what has been bought. Setup never clears them, so reopening the pause
    /// menu still shows bought power-ups as selected; only ResetPurchases clears them. They decide
    /// both how a button looks and whether tapping it opens a dialogue.
    /// </summary>
    public static bool DidPurchaseRampage = false;
    public static bool DidPurchaseFlash = false;
    public static bool DidPurchaseGhost = false;
    public static bool DidPurchaseWelkHat = false;

    /// <summary>
    /// While true, DoClick skips every button and treats the next release as a dismissal, unless
    /// CannotSkipDialogue is also set.
    /// </summary>
    public static bool ShowingErrorPanel = false;
    /// <summary>
    /// While true, DoUpdate does not call DoClick at all. Setup clears it so that a new pause never
    /// starts blocked.
    /// </summary>
    public static bool IsMakingPurchase = false;

    /// <summary>
    /// Index of the layer Setup created. ShowPurchaseDialogue and SetupLoadingScreen later add
    /// overlay sprites to this layer.
    /// </summary>
    public static int mLoadingLayer = 0;

    public static Material HUDAtlas = null;
    public static Material CustomizationAtlas = null;
    /// <summary>
    /// Press and release points in GUI coordinates, with the origin at the top-left. A button acts
    /// only when both points lie inside it, so dragging off a button before releasing cancels the
    /// tap.
    /// </summary>
    protected Vector2 mouseDown;
    protected Vector2 mouseUp;
    /// <summary>
    /// Edge-detection state. DoUpdate copies this frame's mouse state into mouseDownLastFrame after
    /// DoClick runs, so a press is seen only on the frame the button goes down and a release only
    /// on the frame it comes up.
    /// </summary>
    protected bool mouseDownLastFrame = false;
    protected bool mouseDownThisFrame = false;
    /// <summary>
    /// Confirmation state. It is "no" when no pickup dialogue is open, a power-up key such as
    /// "flash" or "mighty muck" while that confirmation is shown, and "pending" while a purchase
    /// coroutine plays its animation; DoClick ignores releases during "pending".
    /// </summary>
    protected string isConfirmingPickupPurchase = "no";

    /// <summary>
    /// The numbered flags record which intro stages HandleIntroAnimations has already started. Each
    /// stage launches its animations once, even though the method runs every frame.
    /// </summary>
    protected bool a1 = false;
    protected bool a2 = false;
    protected bool a3 = false;
    protected bool a4 = false;
    protected bool a5 = false;
    protected bool a6 = false;
    protected bool a7 = false;
    protected bool a8 = false;
    protected bool a9 = false;
    protected bool a10 = false;
    /// <summary>
    /// Set by the restart and main-menu taps. Once either flag is true, CoroutineUpdate stops
    /// calling DoUpdate and instead issues the matching scene change on each later frame.
    /// </summary>
    protected bool isLoadingMain = false;
    protected bool isLoadingLevel = false;
    /// <summary>
    /// True while the out-of-crystals dialogue is open. Any release while it is open closes it.
    /// </summary>
    protected bool isConfirmingPurchase = false;
    /// <summary>
    /// Zero means the intro clock has not started yet. HandleIntroAnimations replaces it with the
    /// real time of its first call.
    /// </summary>
    protected float startTime = 0f;
    /// <summary>
    /// Set by ShowPurchaseDialogue. While true, taps and the alert callbacks leave the error
    /// overlay in place.
    /// </summary>
    public static bool CannotSkipDialogue = false;

    /// <summary>
    /// Assigned in Start, so it remains null until the component has reached its first frame.
    /// </summary>
    public static PauseMenu PauseMenuInstance = null;

    /// <summary>
    /// Builds the whole pause screen on a new sprite layer and returns that layer's index. The
    /// localized atlases are loaded, each sprite is pushed onto the layer, most interactive pieces
    /// start hidden with alpha or scale at 0, and the labels get their text. Then the volume is
    /// lowered, the layout and button states are computed, and only the background centre begins
    /// fading. Everything else waits for the timed stages in HandleIntroAnimations.
    /// </summary>
    public static int Setup()
    {

        SpriteCollection.RemoveLayers();
        // The current language appears twice in each atlas path, once as a folder and once as a
        // file-name suffix, so every language needs its own material pair under GUI/Materials.
        HUDAtlas = Resources.Load("GUI/Materials/" + CritterEscape.CurrentLanguage + "/mHUDAtlas_" + CritterEscape.CurrentLanguage) as Material;

        CustomizationAtlas = Resources.Load("GUI/Materials/" + CritterEscape.CurrentLanguage + "/mCustomizationAtlas_" + CritterEscape.CurrentLanguage) as Material;

        //Sprite First Layer BG and UI
        int layer = SpriteCollection.AddLayer();
        // Kept in a static field so that overlays created after Setup returns, the loading screen
        // and the error fader, go onto this same layer.
        mLoadingLayer = layer;

        ShowingErrorPanel = false;
        IsMakingPurchase = false;

        // Forgets overlay sprites from an earlier pause, so SetupLoadingScreen and
        // ShowPurchaseDialogue create new ones on this layer instead of reusing old references.
        LoadingBG = null;
        Loading = null;

        // The centre and both stretch pieces all use the frame-centre graphic. Redraw sizes
        // BGCenter to the whole screen and places the two stretch strips just outside the top and
        // bottom frames.
        BGCenter = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, BGCenter);
        BGCenter.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_FrameCenter);

        BGBottomStretch = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, BGBottomStretch);
        BGBottomStretch.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_FrameCenter);

        BGTopStretch = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, BGTopStretch);
        BGTopStretch.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_FrameCenter);


        BGBottom = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, BGBottom);
        BGBottom.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_FrameBottom);

        BGTop = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, BGTop);
        BGTop.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_FrameTop);

        // Example: CurrentLevel 40 gives (40 - 1) % 36 = 3, so the fourth level entry of the
        // chapter is used and the label shows 4. Levels 1 and 37 both map to index 0.
        int levelNum = (CritterEscape.CurrentLevel - 1) % 36;
        ChapterData c = CritterEscape.Zones[CritterEscape.CurrentZone].Chapters[CritterEscape.CurrentChapter];
        LevelData l = c.Levels[levelNum];

        TitleText = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, TitleText);

        DescriptionText = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, DescriptionText);

        ChallengeText = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, ChallengeText);

        // The level label uses the yellow digit font. It is created before the branch below so
        // that every branch can set its text.
        LevelText = new TextLabel(layer, HUDAtlas, GUIAtlas.HUDAtlas_NUMBERS_Yellow);

        //Challenge Information
        TitleText.TexturePosition = new Rect(GetRectForText(l.Challenge.ToString().ToLower()));
        // Branches on the chapter index as a string. Index 4 gives "B - n", index 5 an empty
        // label, and index 0 "T - " followed by the prologue level. Any other index gives "index -
        // n"; for example, chapter 2 with level index 4 reads "2 - 5". Only that last branch
        // assigns a description texture, so in the others DescriptionText keeps the texture it was
        // created with.
        if (c.Index.ToString() == "4")
        {
            LevelText.SetText("B - " + (levelNum + 1));
        }
        else if (c.Index.ToString() == "5")
        {
            LevelText.SetText("");
        }
        else if (c.Index.ToString() == "0")
        {
            LevelText.SetText("T - " + CritterEscape.CurrentPrologueLevel);
        }
        else
        {
            LevelText.SetText(c.Index + " - " + (levelNum + 1));
            // Example: a challenge that lower-cases to "sneaky" uses "sneaky" for the title and
            // "sneakyDesc" for the description. The capital D survives because ToLower runs before
            // the suffix is appended, which matches the keys in GetRectForText.
            DescriptionText.TexturePosition = new Rect(GetRectForText(l.Challenge.ToString().ToLower() + "Desc"));
        }
        // The header starts fully transparent and is faded in by the 0.2 s intro stage.
        TitleText.Alpha = 0f;
        DescriptionText.Alpha = 0f;
        ChallengeText.Alpha = 0f;

        LevelText.SetAlpha(0f);

        CStarLeft = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, CStarLeft);
        // Outside chapter index 0 the star takes the shared challenge-star texture. In chapter 0
        // it keeps its default texture area, but Redraw still includes its width when centring the
        // header row.
        if (c.Index.ToString() != "0")
        {
            CStarLeft.TexturePosition = CritterEscape.ChallengeStarTexture;
        }

        // Scale 0 hides the star until the 0.25 s intro stage grows it with an elastic ease.
        CStarLeft.Scale = 0f;

        ReloadLevel = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, ReloadLevel);
        ReloadLevel.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_StartOverButton);
        // The four top-row buttons all start at scale 0, and the intro stages grow them in one
        // after another.
        ReloadLevel.Scale = 0f;

        Mute = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, Mute);
        Mute.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_MuteButton);
        Mute.Scale = 0f;

        Unmute = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, Unmute);
        Unmute.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_UnmuteIcon);
        Unmute.Scale = 0f;

        MainMenu = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, MainMenu);
        MainMenu.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_MenuButton);
        MainMenu.Scale = 0f;

        Info = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, Info);
        Info.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_HelpButton);
        Info.Scale = 0f;

        // The community button exists only under this production API; Redraw positions it in the
        // matching branch.
        if (CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.MOBAGE)
        {
            MobageCommunityButton = new Sprite(HUDAtlas);
            SpriteCollection.PushBack(layer, MobageCommunityButton);
            MobageCommunityButton.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_MobageLogo);
        }

        // Tap rectangles differ per production API because Redraw lays the top-row buttons out
        // differently for each. All four lie along the top edge, and their x values are measured
        // from the left edge. Example: the reload area 0,0,159,175 covers x from 0 to 159 base
        // pixels before DoClick scales it.
        if (CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.MOBAGE)
        {
            ReloadLevelHitArea = new Rect(78, 0, 152, 179);
            MuteHitArea = new Rect(238, 0, 152, 179);
            MainMenuHitArea = new Rect(569, 0, 152, 179);
            InfoHitArea = new Rect(732, 0, 152, 179);
        }
        else
        {
            ReloadLevelHitArea = new Rect(0, 0, 159, 175);
            MuteHitArea = new Rect(160, 0, 159, 175);
            MainMenuHitArea = new Rect(640, 0, 159, 175);
            InfoHitArea = new Rect(800, 0, 159, 175);
        }

        TapToUnpause = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, TapToUnpause);
        TapToUnpause.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_UnpauseButton);
        // The unpause prompt starts transparent and fades in over 0.2 s at the second intro stage.
        TapToUnpause.Alpha = 0f;

        //Customize Button
        CustomizationButton = new Sprite(CustomizationAtlas);
        // The three customization sprites come from the separate customization atlas. The icon
        // starts as the default helmet, and UpdateCustomizationIcon swaps it for the active hat
        // before Redraw sizes it.
        SpriteCollection.PushBack(layer, CustomizationButton);
        CustomizationButton.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_CustomizeBG);
        CustomizationButton.Alpha = 0f;

        CustomizationIcon = new Sprite(CustomizationAtlas);
        SpriteCollection.PushBack(layer, CustomizationIcon);
        CustomizationIcon.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_HelmetIllus);
        CustomizationIcon.Alpha = 0f;

        CustomizationText = new Sprite(CustomizationAtlas);
        SpriteCollection.PushBack(layer, CustomizationText);
        CustomizationText.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_TEXT_SmallCustomize);
        CustomizationText.Alpha = 0f;

        //Flash

        Lightning_Button = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, Lightning_Button);
        // Every power-up button starts on the dimmed background. UpdatePurchaseButtons, called
        // near the end of Setup, chooses the real state from the balance and the purchase flags.
        Lightning_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_CrystalBGDimmed);
        Lightning_Button.Alpha = 0f;

        Lightning_Image = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, Lightning_Image);
        Lightning_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_LightningBoltDimmed);
        Lightning_Image.Alpha = 0f;

        // Cost labels use the small white digit font. Their text is filled in further down, before
        // Redraw needs their widths.
        Lightning_Cost = new TextLabel(layer, HUDAtlas, GUIAtlas.HUDAtlas_NUMBERS_WhiteSmall);

        //Ghost

        Ghost_Button = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, Ghost_Button);
        Ghost_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_CrystalBGDimmed);
        Ghost_Button.Alpha = 0f;

        Ghost_Image = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, Ghost_Image);
        Ghost_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_Ghost);
        Ghost_Image.Alpha = 0f;

        Ghost_Cost = new TextLabel(layer, HUDAtlas, GUIAtlas.HUDAtlas_NUMBERS_WhiteSmall);

        //Beaker

        Beaker_Button = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, Beaker_Button);
        Beaker_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_CrystalBGDimmed);
        Beaker_Button.Alpha = 0f;

        Beaker_Image = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, Beaker_Image);
        Beaker_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_RampageDimmed);
        Beaker_Image.Alpha = 0f;

        Beaker_Cost = new TextLabel(layer, HUDAtlas, GUIAtlas.HUDAtlas_NUMBERS_WhiteSmall);

        //Welk Hat
        WelkHat_Button = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, WelkHat_Button);
        WelkHat_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_CrystalBGDimmed);
        WelkHat_Button.Alpha = 0f;

        WelkHat_Image = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, WelkHat_Image);
        WelkHat_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_WelkHatDimmed);
        WelkHat_Image.Alpha = 0f;

        WelkHat_Cost = new TextLabel(layer, HUDAtlas, GUIAtlas.HUDAtlas_NUMBERS_WhiteSmall);

        // Under the tested production API the container shows a coin-text graphic, and otherwise
        // the power-up background panel. Tapping it opens the need-more-crystals dialogue. It is
        // not hidden here; its intro is a position slide at the 0.35 s stage.
        LuminContainer = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, LuminContainer);

        if (CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.MOBAGE)
        {
            LuminContainer.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_MobaCoinText);
        }
        else
        {
            LuminContainer.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_PowerupBGPanel);
        }

        CurrencyCounter = new TextLabel(layer, HUDAtlas, GUIAtlas.HUDAtlas_NUMBERS_WhiteSmall);

        // Under the tested API the counter shows the placeholder "p--" until a balance callback
        // calls UpdateCurrencyCounter. Otherwise it shows PlayerCrystals at once. In both cases it
        // stays transparent until the last intro stage.
        if (CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.MOBAGE)
        {
            CurrencyCounter.SetText("p--");
            CurrencyCounter.SetAlpha(0f);
        }
        else
        {
            CurrencyCounter.SetText("p" + CritterEscape.PlayerCrystals);
            CurrencyCounter.SetAlpha(0f);
        }

        // A full-screen fader. Both purchase dialogues raise it to 0.85 alpha, and
        // DisablePurchaseDialogue drops it back to 0.
        Dimmer = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, Dimmer);
        Dimmer.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_Fader);
        Dimmer.Alpha = 0f;

        PurchasePanel = new GUIPanel(layer, HUDAtlas, GUIAtlas.HUDAtlas_9SLICE_Standard);
        // Example: with aspect factors of 2 on both axes, the panel becomes 1100 by 560 screen
        // pixels.
        PurchasePanel.SetSize(new Vector2(550f * GUIAtlas.AspectMod.x, 280f * GUIAtlas.AspectMod.y));
        PurchasePanel.SetAlpha(0f);

        PP_TCB = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, PP_TCB);
        PP_TCB.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_OutofMoneyCritter);
        PP_TCB.Alpha = 0f;

        PP_BuyButton = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, PP_BuyButton);
        PP_BuyButton.TexturePosition = new Rect(GUIAtlas.HUDAtlas_TEXT_BuyMoreNowButton);
        // The buy and cancel buttons start at scale 0. The dialogue methods grow them with elastic
        // animations, and DisablePurchaseDialogue shrinks them back.
        PP_BuyButton.Scale = 0f;

        PP_CancelButton = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, PP_CancelButton);
        PP_CancelButton.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_CancelPurchaseButton);
        PP_CancelButton.Scale = 0f;

        PurchaseDialogue = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(layer, PurchaseDialogue);
        PurchaseDialogue.TexturePosition = new Rect(GUIAtlas.HUDAtlas_TEXT_YouAreOutOfCrystals);
        PurchaseDialogue.Alpha = 0f;

        // Cost labels follow the same rule as the counter: a "p--" placeholder under the tested
        // API, otherwise the configured price.
        if (CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.MOBAGE)
        {
            Beaker_Cost.SetText("p--");
            Lightning_Cost.SetText("p--");
            Ghost_Cost.SetText("p--");
            WelkHat_Cost.SetText("p--");
        }
        else
        {
            Beaker_Cost.SetText("p" + CritterEscape.BeakerPurchaseCost);
            Lightning_Cost.SetText("p" + CritterEscape.LightningPurchaseCost);
            Ghost_Cost.SetText("p" + CritterEscape.GhostPurchaseCost);
            WelkHat_Cost.SetText("p" + CritterEscape.MightyMuckPurchaseCost);
        }

        // Records when the pause began. Close adds the elapsed Time.time to TimeLevelPaused and
        // reports it.
        CritterEscape.TimePauseStarted = Time.time;

        // Lowers the listener to 40% while paused, but only when not muted, so a muted game stays
        // silent. Close restores full volume under the same condition.
        if (!CritterEscape.IsMuted)
        {
            AudioListener.volume = 0.4f;
        }

        // The icon is set before Redraw because Redraw sizes it from its TexturePosition. The
        // label texts were also set earlier, because Redraw centres the labels from their measured
        // widths.
        UpdateCustomizationIcon();
        Redraw(Screen.width, Screen.height);
        UpdatePurchaseButtons();

        // UpdatePurchaseButtons makes the cost labels of unbought power-ups visible. They are
        // reset to transparent here and then faded in by the intro stages, which skip the labels
        // of bought power-ups so those stay hidden.
        WelkHat_Cost.SetAlpha(0f);
        Beaker_Cost.SetAlpha(0f);
        Ghost_Cost.SetAlpha(0f);
        Lightning_Cost.SetAlpha(0f);

        // Only the background centre starts fading here, from 0 to 0.7 over 0.2 s. Its final alpha
        // stays below 1, so the paused scene shows through it.
        SelrolinGUIInterpolation.InterpolateGUI(BGCenter, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0f, 0f, 0f), new Vector3(0.7f, 0f, 0f), 0.2f);

        return layer;
    }

    private void Awake()
    {
        startTime = 0f;
        // The per-frame loop runs as a coroutine on this component. Resetting startTime makes the
        // intro clock start on the loop's first pass.
        StartCoroutine(CoroutineUpdate());
    }

    private void Start()
    {
        // Publishes this component through the static field once it has started.
        PauseMenuInstance = this;
    }

    private void OnDestroy()
    {
        Debug.Log("PauseMenu instance was destroyed");
    }

    /// <summary>
    /// Lays out every sprite from the given screen size and the aspect factors in
    /// GUIAtlas.AspectMod. Sizes are texture sizes multiplied by those factors. Positions are
    /// base-unit offsets from the screen edges or centre, also multiplied by them, so the layout
    /// keeps its proportions as the factors change. The frame pieces are placed off-screen, where
    /// the intro animations start from. The Unmute icon's visibility is refreshed from the mute
    /// flag at the end.
    /// </summary>
    public static void Redraw(int screenWidth, int screenHeight)
    {
        //Gets our Screen Width and Height from the assigned values
        float sw = screenWidth;
        float sh = screenHeight;
        float swh = sw * 0.5f;
        float shh = sh * 0.5f;
        float fHelpScaleX = GUIAtlas.AspectMod.x;
        float fHelpScaleY = GUIAtlas.AspectMod.y;

        Dimmer.ScreenPosition = new Rect(0f, 0f, sw, sh);

        // The top strip sits above the top frame and the bottom strip below the bottom frame. Both
        // start off-screen, and HandleIntroAnimations slides them in with the frames.
        BGTopStretch.ScreenPosition = new Rect(0f, (97f + GUIAtlas.HelpAtlas_GRAPHIC_FrameTop.height) * -fHelpScaleY, sw, 99f * fHelpScaleY);
        BGBottomStretch.ScreenPosition = new Rect(0f, sh + GUIAtlas.HelpAtlas_GRAPHIC_FrameBottom.height * fHelpScaleY, sw, 74f * fHelpScaleY);

        // BGTop starts entirely above the screen, at y equal to minus its height, and BGBottom
        // starts at the bottom edge. Both are hidden until the first intro stage moves them.
        BGTop.ScreenPosition = new Rect(0f, GUIAtlas.HelpAtlas_GRAPHIC_FrameTop.height * -fHelpScaleY, sw, GUIAtlas.HelpAtlas_GRAPHIC_FrameTop.height * fHelpScaleY);
        BGBottom.ScreenPosition = new Rect(0f, sh, sw, GUIAtlas.HelpAtlas_GRAPHIC_FrameBottom.height * fHelpScaleY);
        BGCenter.ScreenPosition = new Rect(0f, 0f, sw, sh);

        // The description is centred horizontally, with its top 70 base units above the screen's
        // vertical centre.
        DescriptionText.ScreenPosition = new Rect(swh - DescriptionText.TexturePosition.width * 0.5f * fHelpScaleX,
                                                    shh - (70f) * fHelpScaleY,
                                                    DescriptionText.TexturePosition.width *fHelpScaleX,
                                                    DescriptionText.TexturePosition.height * fHelpScaleY);


        float TitleTextWidth = TitleText.TexturePosition.width;
        float LevelTextTotalWidth = LevelText.TotalWidth;
        float cStarWidth = CStarLeft.TexturePosition.width;
        // The header row is star, 20-unit gap, level label, 20-unit gap, title, centred as one
        // block. Example: a title 200 wide, a label 60 wide and a star 40 wide give totalLength
        // (200 + 60 + 40 + 40) * 0.5 = 170. The star then spans -170 to -130 around the centre,
        // the label -110 to -50, and the title -30 to 170.
        float totalLength = (TitleTextWidth + LevelTextTotalWidth + cStarWidth + 40f) * 0.5f;

        CStarLeft.ScreenPosition = new Rect(swh - totalLength * fHelpScaleX,
                                                shh - (CStarLeft.TexturePosition.height * 0.5f + 120f) * fHelpScaleY,
                                                cStarWidth * fHelpScaleX,
                                                CStarLeft.TexturePosition.height * fHelpScaleY);

        LevelText.SetPosition(new Rect(swh - (totalLength - (cStarWidth + 20f)) * fHelpScaleX,
                                        shh - (LevelText.TotalHeight * 0.5f + 120f) * fHelpScaleY,
                                        LevelTextTotalWidth * fHelpScaleX,
                                        LevelText.TotalHeight * fHelpScaleY));

        TitleText.ScreenPosition = new Rect(swh - (totalLength - (cStarWidth + 40f + LevelTextTotalWidth)) * fHelpScaleX,
                                                shh - (TitleText.TexturePosition.height * 0.5f + 120f) * fHelpScaleY,
                                                TitleTextWidth * fHelpScaleX,
                                                TitleText.TexturePosition.height * fHelpScaleY);

        // Two top-row layouts. The community logo in the top-left corner pushes the restart and
        // mute buttons further right, and the menu and help buttons further left, than in the
        // other layout.
        if (CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.MOBAGE)
        {
            MobageCommunityButton.ScreenPosition = new Rect(0f, 0f, MobageCommunityButton.TexturePosition.width * fHelpScaleX, MobageCommunityButton.TexturePosition.height * fHelpScaleY);
            ReloadLevel.ScreenPosition = new Rect(120f * fHelpScaleX, 60 * fHelpScaleY, ReloadLevel.TexturePosition.width * fHelpScaleX, ReloadLevel.TexturePosition.height * fHelpScaleY);
            Mute.ScreenPosition = new Rect(300f * fHelpScaleX, (55f) * fHelpScaleY, Mute.TexturePosition.width * fHelpScaleX, Mute.TexturePosition.height * fHelpScaleY);
            // The Unmute icon sits 15 units right of and about 15 units below the mute button's
            // corner, so it overlays the button.
            Unmute.ScreenPosition = new Rect((300f + 15f) * fHelpScaleX, 70f * fHelpScaleY, Unmute.TexturePosition.width * fHelpScaleX, Unmute.TexturePosition.height * fHelpScaleY);
            MainMenu.ScreenPosition = new Rect(sw - (400f) * fHelpScaleX, (55f) * fHelpScaleY, MainMenu.TexturePosition.width * fHelpScaleX, MainMenu.TexturePosition.height * fHelpScaleY);
            Info.ScreenPosition = new Rect(sw - (220f) * fHelpScaleX, (60f) * fHelpScaleY, Info.TexturePosition.width * fHelpScaleX, Info.TexturePosition.height * fHelpScaleY);
        }
        else
        {
            ReloadLevel.ScreenPosition = new Rect(40f * fHelpScaleX, 60f * fHelpScaleY, ReloadLevel.TexturePosition.width * fHelpScaleX, ReloadLevel.TexturePosition.height * fHelpScaleY);
            Mute.ScreenPosition = new Rect((180f) * fHelpScaleX, (55f) * fHelpScaleY, Mute.TexturePosition.width * fHelpScaleX, Mute.TexturePosition.height * fHelpScaleY);
            Unmute.ScreenPosition = new Rect((180f + 15f) * fHelpScaleX, (70f) * fHelpScaleY, Unmute.TexturePosition.width * fHelpScaleX, Unmute.TexturePosition.height * fHelpScaleY);
            MainMenu.ScreenPosition = new Rect(sw - (280f) * fHelpScaleX, (55f) * fHelpScaleY, MainMenu.TexturePosition.width * fHelpScaleX, MainMenu.TexturePosition.height * fHelpScaleY);
            Info.ScreenPosition = new Rect(sw - (140f) * fHelpScaleX, (60f) * fHelpScaleY, Info.TexturePosition.width * fHelpScaleX, Info.TexturePosition.height * fHelpScaleY);
        }

        // The unpause prompt is centred horizontally, and its vertical centre is 90 base units
        // from the top.
        TapToUnpause.ScreenPosition = new Rect(swh - TapToUnpause.TexturePosition.width * fHelpScaleX * 0.5f,
                                                (TapToUnpause.TexturePosition.height * -0.5f + 90f) * fHelpScaleY,
                                                TapToUnpause.TexturePosition.width * fHelpScaleX,
                                                TapToUnpause.TexturePosition.height * fHelpScaleY);

        // The customization group is centred horizontally below the screen centre. The vertical
        // centres are 115 units below it for the button, 125 for the icon and 205 for the text.
        CustomizationButton.ScreenPosition = new Rect(swh - CustomizationButton.TexturePosition.width * 0.5f * fHelpScaleX,
            shh - (CustomizationButton.TexturePosition.height * 0.5f - 115f) * fHelpScaleY,
            CustomizationButton.TexturePosition.width * fHelpScaleX,
            CustomizationButton.TexturePosition.height * fHelpScaleY);

        CustomizationIcon.ScreenPosition = new Rect(swh - CustomizationIcon.TexturePosition.width * 0.5f * fHelpScaleX,
            shh - (CustomizationIcon.TexturePosition.height * 0.5f - 125f) * fHelpScaleY,
            CustomizationIcon.TexturePosition.width * fHelpScaleX,
            CustomizationIcon.TexturePosition.height * fHelpScaleY);

        CustomizationText.ScreenPosition = new Rect(swh - CustomizationText.TexturePosition.width * 0.5f * fHelpScaleX,
            shh - (CustomizationText.TexturePosition.height * 0.5f - 205f) * fHelpScaleY,
            CustomizationText.TexturePosition.width * fHelpScaleX,
            CustomizationText.TexturePosition.height * fHelpScaleY);

        // The power-up buttons are centred 110 and 280 base units in from each side. The outer
        // pair's centres are 100 units above the bottom edge and the inner pair's 94.
        Lightning_Button.ScreenPosition = new Rect((110f - Lightning_Button.TexturePosition.width * 0.5f) * fHelpScaleX,
                                                    sh - (100f + Lightning_Button.TexturePosition.height * 0.5f) * fHelpScaleY,
                                                    Lightning_Button.TexturePosition.width * fHelpScaleX,
                                                    Lightning_Button.TexturePosition.height * fHelpScaleY);
        Ghost_Button.ScreenPosition = new Rect((280f - Ghost_Button.TexturePosition.width * 0.5f) * fHelpScaleX,
                                                sh - (94f + Ghost_Button.TexturePosition.height * 0.5f) * fHelpScaleY,
                                                Ghost_Button.TexturePosition.width * fHelpScaleX,
                                                Ghost_Button.TexturePosition.height * fHelpScaleY);
        WelkHat_Button.ScreenPosition = new Rect(sw - (110f) * fHelpScaleX - WelkHat_Button.TexturePosition.width * 0.5f * fHelpScaleX,
                                                    sh - (100f + WelkHat_Button.TexturePosition.height * 0.5f) * fHelpScaleY,
                                                    WelkHat_Button.TexturePosition.width * fHelpScaleX,
                                                    WelkHat_Button.TexturePosition.height * fHelpScaleY);
        Beaker_Button.ScreenPosition = new Rect(sw - (280f) * fHelpScaleX - Beaker_Button.TexturePosition.width * 0.5f * fHelpScaleX,
                                                    sh - (94f + Beaker_Button.TexturePosition.height * 0.5f) * fHelpScaleY,
                                                    Beaker_Button.TexturePosition.width * fHelpScaleX,
                                                    Beaker_Button.TexturePosition.height * fHelpScaleY);
        // Each image shares its button's centre, with small offsets. The ghost image is 3 units
        // higher and the beaker image 4 units higher. The welk-hat image is 11 units higher and 8
        // units nearer the right edge.
        Lightning_Image.ScreenPosition = new Rect((110f - Lightning_Image.TexturePosition.width * 0.5f) * fHelpScaleX,
                                                    sh - (100f + Lightning_Image.TexturePosition.height * 0.5f) * fHelpScaleY,
                                                    Lightning_Image.TexturePosition.width * fHelpScaleX,
                                                    Lightning_Image.TexturePosition.height * fHelpScaleY);
        Ghost_Image.ScreenPosition = new Rect((280f - Ghost_Image.TexturePosition.width * 0.5f) * fHelpScaleX,
                                                sh - ((94f + 3f) + Ghost_Image.TexturePosition.height * 0.5f) * fHelpScaleY,
                                                Ghost_Image.TexturePosition.width * fHelpScaleX,
                                                Ghost_Image.TexturePosition.height * fHelpScaleY);
        WelkHat_Image.ScreenPosition = new Rect(sw - (110f - 8f) * fHelpScaleX - WelkHat_Image.TexturePosition.width * 0.5f * fHelpScaleX,
                                                sh - ((94f + 11f) + WelkHat_Image.TexturePosition.height * 0.5f) * fHelpScaleY,
                                                WelkHat_Image.TexturePosition.width * fHelpScaleX,
                                                WelkHat_Image.TexturePosition.height * fHelpScaleY);
        Beaker_Image.ScreenPosition = new Rect(sw - (280f) * fHelpScaleX - Beaker_Image.TexturePosition.width * 0.5f * fHelpScaleX,
                                                sh - ((94f + 4f) + Beaker_Image.TexturePosition.height * 0.5f) * fHelpScaleY,
                                                Beaker_Image.TexturePosition.width * fHelpScaleX,
                                                Beaker_Image.TexturePosition.height * fHelpScaleY);

        // Both branches place the cost labels identically. They differ only in the vertical
        // placement of the currency counter and the container.
        if (CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.MOBAGE)
        {

            Lightning_Cost.SetPosition(new Rect((100f - Lightning_Cost.TotalWidth * 0.5f) * fHelpScaleX,
                                                sh - (30f + 4f + Lightning_Cost.TotalHeight * 0.5f) * fHelpScaleY,
                                                0f,
                                                0f));
            Ghost_Cost.SetPosition(new Rect((270f - Ghost_Cost.TotalWidth * 0.5f) * fHelpScaleX,
                                            sh - (30f + Ghost_Cost.TotalHeight * 0.5f) * fHelpScaleY,
                                            0f,
                                            0f));
            WelkHat_Cost.SetPosition(new Rect(sw - (110f + 10f) * fHelpScaleX - WelkHat_Cost.TotalWidth * 0.5f * fHelpScaleX,
                                                sh - (30f + 4f + WelkHat_Cost.TotalHeight * 0.5f) * fHelpScaleY,
                                                0f,
                                                0f));
            Beaker_Cost.SetPosition(new Rect(sw - (270f + 20f) * fHelpScaleX - Beaker_Cost.TotalWidth * 0.5f * fHelpScaleX,
                                                sh - (30f + Beaker_Cost.TotalHeight * 0.5f) * fHelpScaleY,
                                                0f,
                                                0f));

            // Under this API the counter is centred 25 units above the bottom. The other branch
            // uses 38 units and a 2-unit rightward nudge, the same formula UpdateCurrencyCounter
            // applies.
            CurrencyCounter.SetPosition(new Rect(Screen.width * 0.5f - CurrencyCounter.TotalWidth * 0.5f * GUIAtlas.AspectMod.x,
                                                Screen.height - (25 + CurrencyCounter.TotalHeight * 0.5f) * GUIAtlas.AspectMod.y,
                                                0,
                                                0));

            // The container's vertical centre sits 22 units below the bottom edge here, and 42
            // units in the other branch, so it starts partly or wholly off-screen. The 0.35 s
            // intro stage raises it by 84 units.
            LuminContainer.ScreenPosition = new Rect(swh - LuminContainer.TexturePosition.width * 0.5f * fHelpScaleX,
            sh - (LuminContainer.TexturePosition.height * 0.5f - 22f) * fHelpScaleY,
            LuminContainer.TexturePosition.width * fHelpScaleX,
            LuminContainer.TexturePosition.height * fHelpScaleY);
        }
        else
        {
            Lightning_Cost.SetPosition(new Rect((100f - Lightning_Cost.TotalWidth * 0.5f) * fHelpScaleX,
                                                sh - (30f + 4f + Lightning_Cost.TotalHeight * 0.5f) * fHelpScaleY,
                                                0f,
                                                0f));
            Ghost_Cost.SetPosition(new Rect((270f - Ghost_Cost.TotalWidth * 0.5f) * fHelpScaleX,
                                            sh - (30f + Ghost_Cost.TotalHeight * 0.5f) * fHelpScaleY,
                                            0f,
                                            0f));
            WelkHat_Cost.SetPosition(new Rect(sw - (110f + 10f) * fHelpScaleX - WelkHat_Cost.TotalWidth * 0.5f * fHelpScaleX,
                                                sh - (30f + 4f + WelkHat_Cost.TotalHeight * 0.5f) * fHelpScaleY,
                                                0f,
                                                0f));
            Beaker_Cost.SetPosition(new Rect(sw - (270f + 20f) * fHelpScaleX - Beaker_Cost.TotalWidth * 0.5f * fHelpScaleX,
                                                sh - (30f + Beaker_Cost.TotalHeight * 0.5f) * fHelpScaleY,
                                                0f,
                                                0f));

            CurrencyCounter.SetPosition(new Rect(Screen.width * 0.5f - (CurrencyCounter.TotalWidth * 0.5f - 2f) * GUIAtlas.AspectMod.x,
                                                Screen.height - (38 + CurrencyCounter.TotalHeight * 0.5f) * GUIAtlas.AspectMod.y,
                                                0,
                                                0));

            LuminContainer.ScreenPosition = new Rect(swh - LuminContainer.TexturePosition.width * 0.5f * fHelpScaleX,
            sh - (LuminContainer.TexturePosition.height * 0.5f - 42f) * fHelpScaleY,
            LuminContainer.TexturePosition.width * fHelpScaleX,
            LuminContainer.TexturePosition.height * fHelpScaleY);
        }

        PurchasePanel.SetPosition(new Vector2(swh, shh - 5f * fHelpScaleY));
        // The out-of-crystals art and buy button get the same placement here that
        // DisplayPurchaseDialogue gives them, so their rectangles are defined before any dialogue
        // opens.
        PP_TCB.ScreenPosition = new Rect(swh - PP_TCB.TexturePosition.width * 0.5f * fHelpScaleX,
                                            shh - (PP_TCB.TexturePosition.width * 0.5f + 132f) * fHelpScaleY,
                                            PP_TCB.TexturePosition.width * fHelpScaleX,
                                            PP_TCB.TexturePosition.height * fHelpScaleY);
        PP_BuyButton.ScreenPosition = new Rect(swh - PP_BuyButton.TexturePosition.width * 0.5f * fHelpScaleX,
                                         shh - (PP_BuyButton.TexturePosition.width * 0.5f - 140f) * fHelpScaleY,
                                         PP_BuyButton.TexturePosition.width * fHelpScaleX,
                                         PP_BuyButton.TexturePosition.height * fHelpScaleY);

        // The Unmute icon overlays the mute button, and its alpha mirrors the mute flag, so the
        // button always shows the current state.
        if (CritterEscape.IsMuted)
        {
            Unmute.Alpha = 1f;
        }
        else
        {
            Unmute.Alpha = 0f;
        }
    }

    /// <summary>
    /// Clears the four purchase flags. Until this runs they carry over from one pause to the next,
    /// because Setup does not touch them.
    /// </summary>
    public static void ResetPurchases()
    {
        DidPurchaseFlash = false;
        DidPurchaseRampage = false;
        DidPurchaseGhost = false;
        DidPurchaseWelkHat = false;
    }

    /// <summary>
    /// Picks the customization illustration from the active hat name. The match is case-sensitive,
    /// and an unrecognized or null name falls to the default helmet. If this runs after Redraw, the
    /// icon keeps the screen rectangle computed for its previous texture until the next Redraw.
    /// </summary>
    public static void UpdateCustomizationIcon()
    {
        switch (CritterEscape.ActiveHat)
        {
            case "Clown":
                CustomizationIcon.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_JesterIllus);
                break;
            case "Cowboy":
                CustomizationIcon.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_CowboyIllus);
                break;
            case "Fire":
                CustomizationIcon.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_FiremanIllus);
                break;
            case "Fruit":
                CustomizationIcon.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_FruitBasketIllus);
                break;
            case "Hazmat":
                CustomizationIcon.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_HazmatIllus);
                break;
            case "Headphones":
                CustomizationIcon.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_McCritterIllus);
                break;
            case "Kilowatt":
                CustomizationIcon.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_KilowattIllus);
                break;
            case "Nerd":
                CustomizationIcon.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_ScientistIllus);
                break;
            case "Ninja":
                CustomizationIcon.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_NinjaIllus);
                break;
            case "Tophat":
                CustomizationIcon.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_TopHatIllus);
                break;
            case "Viking":
                CustomizationIcon.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_VikingHelmetIllus);
                break;
            case "Winged":
                CustomizationIcon.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_HermesIllus);
                break;
            default:
                CustomizationIcon.TexturePosition = new Rect(GUIAtlas.CustomizationAtlas_GRAPHIC_HelmetIllus);
                break;
        }
    }

    /// <summary>
    /// Sets each power-up button to one of three looks. Example: with 50 crystals and a price of
    /// 40, an unbought power-up gets the bright background and a visible cost; at a price of 60 it
    /// is dimmed, with the cost still shown; once bought it gets the selected background and the
    /// cost is hidden, whatever the balance. DoClick checks for the bright background before
    /// starting a purchase coroutine, so this must run again after any balance or flag change.
    /// </summary>
    public static void UpdatePurchaseButtons()
    {
        if (CritterEscape.PlayerCrystals >= CritterEscape.LightningPurchaseCost && !DidPurchaseFlash)
        {
            Lightning_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_CrystalBG);
            Lightning_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_LightningBolt);
            Lightning_Cost.SetAlpha(1f);
        }
        else if (DidPurchaseFlash)
        {
            Lightning_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_SelectedPowerupBG);
            Lightning_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_LightningBolt);
            Lightning_Cost.SetAlpha(0f);
        }
        else
        {
            Lightning_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_CrystalBGDimmed);
            Lightning_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_LightningBoltDimmed);
            Lightning_Cost.SetAlpha(1f);
        }

        // The ghost image uses the same graphic in all three states; only its background changes.
        if (CritterEscape.PlayerCrystals >= CritterEscape.GhostPurchaseCost && !DidPurchaseGhost)
        {
            Ghost_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_CrystalBG);
            Ghost_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_Ghost);
            Ghost_Cost.SetAlpha(1f);
        }
        else if (DidPurchaseGhost)
        {
            Ghost_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_SelectedPowerupBG);
            Ghost_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_Ghost);
            Ghost_Cost.SetAlpha(0f);
        }
        else
        {
            Ghost_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_CrystalBGDimmed);
            Ghost_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_Ghost);
            Ghost_Cost.SetAlpha(1f);
        }
        if (CritterEscape.PlayerCrystals >= CritterEscape.BeakerPurchaseCost && !DidPurchaseRampage)
        {
            Beaker_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_CrystalBG);
            Beaker_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_Rampage);
            Beaker_Cost.SetAlpha(1f);
        }
        else if (DidPurchaseRampage)
        {
            Beaker_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_SelectedPowerupBG);
            Beaker_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_Rampage);
            Beaker_Cost.SetAlpha(0f);
        }
        else
        {
            Beaker_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_CrystalBGDimmed);
            Beaker_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_RampageDimmed);
            Beaker_Cost.SetAlpha(1f);
        }
        if (CritterEscape.PlayerCrystals >= CritterEscape.MightyMuckPurchaseCost && !DidPurchaseWelkHat)
        {
            WelkHat_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_CrystalBG);
            WelkHat_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_WelkHat);
            WelkHat_Cost.SetAlpha(1f);
        }
        else if (DidPurchaseWelkHat)
        {
            WelkHat_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_SelectedPowerupBG);
            WelkHat_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_WelkHat);
            WelkHat_Cost.SetAlpha(0f);
        }
        else
        {
            WelkHat_Button.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_CrystalBGDimmed);
            WelkHat_Image.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_WelkHatDimmed);
            WelkHat_Cost.SetAlpha(1f);
        }

    }

    /// <summary>
    /// Rewrites the balance and then re-centres the label, because its width depends on the number
    /// of digits: "p5" and "p120" have different TotalWidth. It always uses the placement from
    /// Redraw's second branch.
    /// </summary>
    public static void UpdateCurrencyCounter()
    {
        CurrencyCounter.SetText("p" + CritterEscape.PlayerCrystals);
        CurrencyCounter.SetPosition(new Rect(Screen.width * 0.5f - (CurrencyCounter.TotalWidth * 0.5f - 2) * GUIAtlas.AspectMod.x,
                                            Screen.height - (38 + CurrencyCounter.TotalHeight * 0.5f) * GUIAtlas.AspectMod.y,
                                                0,
                                                0));
    }

    /// <summary>
    /// Leaves the pause screen. It removes the sprite layers, forgets the loading fader, adds the
    /// time spent paused to the level's pause total and reports it, restores full volume when not
    /// muted, and clears the modal-screen flag.
    /// </summary>
    public static void Close()
    {
        LoadingBG = null;
        SpriteCollection.RemoveLayers();

        // Example: if Time.time read 100 at Setup and reads 112.5 here, 12.5 is added to
        // TimeLevelPaused and sent with the tracking event.
        CritterEscape.TimeLevelPaused += Time.time - CritterEscape.TimePauseStarted;
        CritterEscape.TrackEvent("Time Logged In Pause Menu", Time.time - CritterEscape.TimePauseStarted, true);

        if (!CritterEscape.IsMuted)
        {
            AudioListener.volume = 1f;
        }

        CritterEscape.ModalScreenIsActive = false;
    }

    /// <summary>
    /// Runs once per frame after rendering, for the life of the component. Because the restart and
    /// main-menu taps only set a flag and show the loading overlay, the overlay is drawn for at
    /// least one frame before this loop issues the scene change. While a load flag is set, input
    /// and intro animations stop.
    /// </summary>
    private IEnumerator CoroutineUpdate()
    {
        while (true)
        {
            yield return new WaitForEndOfFrame();
            if (isLoadingMain)
            {
                // Chapter indices 0 and 5 return to chapter selection; every other chapter returns
                // to level selection.
                if (CritterEscape.CurrentChapter == 0 || CritterEscape.CurrentChapter == 5)
                {
                    CritterEscape.ReturnToChapterSelect();
                }
                else
                {
                    CritterEscape.ReturnToLevelSelect();
                }
            }
            else if (isLoadingLevel)
            {
                // Chapter 0 reloads through the prologue path without recording a reset event;
                // other chapters record "Levels Reset" and reload normally.
                if (CritterEscape.CurrentChapter == 0)
                {
                    CritterEscape.ReloadPrologueLevel();
                }
                else
                {
                    CritterEscape.TrackEvent("Levels Reset", true);
                    CritterEscape.ReloadLevel();
                }
            }
            else
            {
                DoUpdate();
                HandleIntroAnimations();
            }
        }
    }

    /// <summary>
    /// Per-frame input. Escape resumes the game at once, and the Menu key is swallowed for that
    /// frame. Otherwise the mouse state is sampled, DoClick runs unless a purchase is in progress,
    /// and the edge-detection state is updated.
    /// </summary>
    private void DoUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            ReturnToGame();
            return;
        }
        else if (Input.GetKeyDown(KeyCode.Menu))
        {
            return;
        }

        {
            // Only mouse button 0 is read; Unity reports touches through it as well.
            mouseDownThisFrame = Input.GetMouseButton(0);

            if (!IsMakingPurchase)
            {
                DoClick();
            }

            // Updated even while DoClick is blocked, so a press held during a purchase does not
            // register as a new press when the block lifts.
            mouseDownLastFrame = mouseDownThisFrame;
        }
    }

    /// <summary>
    /// Dismisses the error overlay when the alert is confirmed, with the same rule as a tap:
    /// nothing happens while CannotSkipDialogue is set. The button text is not used.
    /// </summary>
    private void AlertButtonClicked(string text)
    {
        if (!CannotSkipDialogue)
        {
            ShowingErrorPanel = false;

            if (LoadingBG != null)
            {
                LoadingBG.Alpha = 0f;
            }
        }
    }

    /// <summary>
    /// Cancelling the alert dismisses the overlay under the same rule as confirming it.
    /// </summary>
    private void AlertButtonCanceled()
    {
        if (!CannotSkipDialogue)
        {
            ShowingErrorPanel = false;

            if (LoadingBG != null)
            {
                LoadingBG.Alpha = 0f;
            }
        }
    }

    /// <summary>
    /// The balance string is not read; the counter re-reads PlayerCrystals.
    /// </summary>
    public void OnMobaCoinBalanceUpdate(string balance)
    {
        UpdateCurrencyCounter();
    }

    /// <summary>
    /// Accepts the update only when it succeeded, the dictionary is non-null and it contains the
    /// expected key. It then stores that balance as the purchased-crystal count and refreshes both
    /// the buttons and the counter, which read PlayerCrystals.
    /// </summary>
    public void OnCurrencyUpdate(bool success, IDictionary<string, int> balances)
    {
        if (success && balances != null && balances.ContainsKey("2840547487"))
        {
            //Store Crystals in the CritterEscape global script
            CritterEscape.PlayerCrystalsPurchased = balances["2840547487"];

            UpdatePurchaseButtons();
            UpdateCurrencyCounter();
        }
        else
        {
            Debug.Log("OnCurrencyUpdate unsuccessful");
        }

    }

    /// <summary>
    /// Shows an error overlay that a tap can dismiss. The title and message are not displayed by
    /// this class.
    /// </summary>
    public static void ShowPurchaseDialogue(string title, string msg)
    {
        ShowPurchaseDialogue(title, msg, false);
    }

    /// <summary>
    /// Any previous fader is removed from the loading layer before a new one is added, so repeated
    /// calls do not stack overlays. The 0.85 full-screen fader stays until a tap or alert callback
    /// sets its alpha to 0; the sprite itself remains on the layer.
    /// </summary>
    public static void ShowPurchaseDialogue(string title, string msg, bool notSkippable)
    {
        ShowingErrorPanel = true;
        CannotSkipDialogue = notSkippable;
        if (LoadingBG != null) SpriteCollection.Remove(mLoadingLayer, LoadingBG);
        LoadingBG = new Sprite(HUDAtlas);
        SpriteCollection.PushBack(mLoadingLayer, LoadingBG);
        LoadingBG.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_Fader);
        LoadingBG.ScreenPosition = new Rect(0, 0, Screen.width, Screen.height);
        LoadingBG.Alpha = 0.85f;
    }

    /// <summary>
    /// A pop effect: the counter doubles in size while fading out over 0.5 s. After 0.6 s of real
    /// time it snaps back to scale 1 and full alpha, showing the updated balance.
    /// </summary>
    private IEnumerator AnimateCurrencyCounter()
    {
        CurrencyCounter.AnimateScale(2f, 0.5f, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT);
        CurrencyCounter.AnimateAlpha(0f, 0.5f, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT);

        // Real time is used so the wait finishes even when the game's time scale is zero.
        float t1 = Time.realtimeSinceStartup;
        float t2 = Time.realtimeSinceStartup - t1;

        while (t2 < 0.6f)
        {
            t2 = Time.realtimeSinceStartup - t1;

            yield return null;
        }

        CurrencyCounter.SetScale(1f);
        CurrencyCounter.SetAlpha(1f);
    }

    /// <summary>
    /// Turns press-and-release pairs into actions, all decided on release. With the error overlay
    /// showing, a release only dismisses it. With a purchase dialogue open, only that dialogue's
    /// buttons are considered. Otherwise the buttons are tested in order: restart, menu, help,
    /// customize, mute, the four power-ups, then the container. A release that matches none of them
    /// resumes the game.
    /// </summary>
    public void DoClick()
    {
        float x = Input.mousePosition.x;
        // Input.mousePosition counts y from the bottom, but GUI rectangles count from the top.
        // Example: on a 640-pixel-high screen, a mouse y of 600 becomes 40.
        float y = Screen.height - Input.mousePosition.y;

        // The press point is captured only on the frame the button goes down.
        if (!mouseDownLastFrame && mouseDownThisFrame)
        {
            mouseDown = new Vector2(x, y);
        }

        if (mouseDownLastFrame && !mouseDownThisFrame)
        {
            mouseUp = new Vector2(x, y);

            if (!ShowingErrorPanel)
            {
                // Hit areas are stored in base-resolution pixels and scaled by the ratio of the
                // screen to the base resolution. If the base width were 960 on a 1920-wide screen,
                // scaleX is 2 and the reload area 0..159 becomes 0..318.
                float scaleX = Screen.width / CritterEscape.BaseResolution.x;
                float scaleY = Screen.height / CritterEscape.BaseResolution.y;

                Rect rl = new Rect(ReloadLevelHitArea.x * scaleX, ReloadLevelHitArea.y * scaleY, ReloadLevelHitArea.width * scaleX, ReloadLevelHitArea.height * scaleY);
                Rect mm = new Rect(MainMenuHitArea.x * scaleX, MainMenuHitArea.y * scaleY, MainMenuHitArea.width * scaleX, MainMenuHitArea.height * scaleY);
                Rect inf = new Rect(InfoHitArea.x * scaleX, InfoHitArea.y * scaleY, InfoHitArea.width * scaleX, InfoHitArea.height * scaleY);
                Rect m = new Rect(MuteHitArea.x * scaleX, MuteHitArea.y * scaleY, MuteHitArea.width * scaleX, MuteHitArea.height * scaleY);

                // In the out-of-crystals dialogue any release closes it. The store opens only when
                // both press and release land on the buy button, and the dialogue is closed after
                // the store is shown as well.
                if (isConfirmingPurchase)
                {
                    if (PP_BuyButton.ScreenPosition.Contains(mouseDown))
                    {
                        if (PP_BuyButton.ScreenPosition.Contains(mouseUp))
                        {
                            StoreMenu.ReturnToPauseMenu = true;
                            CritterEscape.DisplayMenu("StoreMenu");
                        }
                    }
                    DisablePurchaseDialogue();
                }
                else if (isConfirmingPickupPurchase != "no")
                {
                    if (isConfirmingPickupPurchase == "pending")
                    {
                        return;
                    }
                    if (PP_BuyButton.ScreenPosition.Contains(mouseDown))
                    {
                        if (PP_BuyButton.ScreenPosition.Contains(mouseUp))
                        {
                            Debug.Log("Clicking Purchase button");
                            // Each case re-checks the balance. It also requires the button to
                            // still show the bright background set by UpdatePurchaseButtons before
                            // starting the purchase coroutine by name. If the balance no longer
                            // covers the price, the out-of-crystals dialogue replaces the
                            // confirmation.
                            switch (isConfirmingPickupPurchase)
                            {
                                case "flash":
                                    if (CritterEscape.PlayerCrystals >= CritterEscape.LightningPurchaseCost)
                                    {
                                        if (Lightning_Button.TexturePosition == GUIAtlas.HUDAtlas_GRAPHIC_CrystalBG)
                                        {
                                            StartCoroutine("PurchaseFlash");
                                        }
                                    }
                                    else
                                    {
                                        DisplayPurchaseDialogue();
                                    }
                                    break;
                                case "ghost":
                                    if (CritterEscape.PlayerCrystals >= CritterEscape.GhostPurchaseCost)
                                    {
                                        if (Ghost_Button.TexturePosition == GUIAtlas.HUDAtlas_GRAPHIC_CrystalBG)
                                        {
                                            StartCoroutine("PurchaseGhost");
                                        }
                                    }
                                    else
                                    {
                                        DisplayPurchaseDialogue();
                                    }
                                    break;
                                case "rampage":
                                    if (CritterEscape.PlayerCrystals >= CritterEscape.BeakerPurchaseCost)
                                    {
                                        if (Beaker_Button.TexturePosition == GUIAtlas.HUDAtlas_GRAPHIC_CrystalBG)
                                        {
                                            StartCoroutine("PurchaseRampage");
                                        }
                                    }
                                    else
                                    {
                                        DisplayPurchaseDialogue();
                                    }
                                    break;
                                // The "welk uniform" and "mighty muck" keys behave the same: both
                                // check MightyMuckPurchaseCost and both start the mighty-muck
                                // coroutine.
                                case "welk uniform":
                                    if (CritterEscape.PlayerCrystals >= CritterEscape.MightyMuckPurchaseCost)
                                    {
                                        Debug.Log("Comparing Texture Positions");
                                        if (WelkHat_Button.TexturePosition == GUIAtlas.HUDAtlas_GRAPHIC_CrystalBG)
                                        {
                                            Debug.Log("Purchasing Mighty Muck");
                                            StartCoroutine("PurchaseMightyMuck");
                                        }
                                    }
                                    else
                                    {
                                        Debug.Log("Not enough lumins for Mighty Muck [2]");
                                        DisplayPurchaseDialogue();
                                    }
                                    break;
                                case "mighty muck":
                                    if (CritterEscape.PlayerCrystals >= CritterEscape.MightyMuckPurchaseCost)
                                    {
                                        Debug.Log("Comparing Texture Positions");
                                        if (WelkHat_Button.TexturePosition == GUIAtlas.HUDAtlas_GRAPHIC_CrystalBG)
                                        {
                                            Debug.Log("Purchasing Mighty Muck");
                                            StartCoroutine("PurchaseMightyMuck");
                                        }
                                    }
                                    else
                                    {
                                        Debug.Log("Not enough lumins for Mighty Muck [2]");
                                        DisplayPurchaseDialogue();
                                    }
                                    break;
                                // A key with no case opens the out-of-crystals dialogue.
                                default:
                                    DisplayPurchaseDialogue();
                                    break;
                            }
                            // Returning here keeps the same release from also being tested against
                            // the cancel button.
                            return;
                        }
                    }
                    if (PP_CancelButton.ScreenPosition.Contains(mouseDown))
                    {
                        if (PP_CancelButton.ScreenPosition.Contains(mouseUp))
                        {
                            DisablePurchaseDialogue();
                        }
                    }
                }
                else if (rl.Contains(mouseDown) && rl.Contains(mouseUp))
                {
                    // Only a flag and the loading overlay are set here; CoroutineUpdate performs
                    // the reload on a later frame, after the overlay has been drawn.
                    isLoadingLevel = true;
                    SetupLoadingScreen();
                    CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
                }
                else if (mm.Contains(mouseDown) && mm.Contains(mouseUp))
                {
                    isLoadingMain = true;
                    SetupLoadingScreen();
                    CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
                }
                else if (inf.Contains(mouseDown) && inf.Contains(mouseUp))
                {
                    CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
                    CritterEscape.DisplayMenu("HelpScreen");
                }
                else if (CustomizationButton.ScreenPosition.Contains(mouseDown) && CustomizationButton.ScreenPosition.Contains(mouseUp))
                {
                    CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
                    CritterEscape.DisplayMenu("CustomizationMenu");
                }
                else if (!CritterEscape.IsMuted && m.Contains(mouseDown) && m.Contains(mouseUp))
                {
                    MuteSound(true);
                }
                else if (CritterEscape.IsMuted && m.Contains(mouseDown) && m.Contains(mouseUp))
                {
                    MuteSound(false);
                    CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
                }
                else if (Lightning_Button.ScreenPosition.Contains(mouseDown) && Lightning_Button.ScreenPosition.Contains(mouseUp))
                {
                    if (!DidPurchaseFlash)
                    {
                        if (CritterEscape.PlayerCrystals >= CritterEscape.LightningPurchaseCost)
                        {
                            DisplayPickupConfirmationDialogue("flash");
                        }
                        else
                        {
                            DisplayPurchaseDialogue();
                        }
                    }
                }
                else if (Ghost_Button.ScreenPosition.Contains(mouseDown) && Ghost_Button.ScreenPosition.Contains(mouseUp))
                {
                    if (!DidPurchaseGhost)
                    {
                        if (CritterEscape.PlayerCrystals >= CritterEscape.GhostPurchaseCost)
                        {
                            DisplayPickupConfirmationDialogue("ghost");
                        }
                        else
                        {
                            DisplayPurchaseDialogue();
                        }


                    }
                }
                else if (Beaker_Button.ScreenPosition.Contains(mouseDown) && Beaker_Button.ScreenPosition.Contains(mouseUp))
                {
                    if (!DidPurchaseRampage)
                    {
                        if (CritterEscape.PlayerCrystals >= CritterEscape.BeakerPurchaseCost)
                        {
                            DisplayPickupConfirmationDialogue("rampage");
                        }
                        else
                        {
                            DisplayPurchaseDialogue();
                        }

                    }
                }
                else if (WelkHat_Button.ScreenPosition.Contains(mouseDown) && WelkHat_Button.ScreenPosition.Contains(mouseUp))
                {

                    if (!DidPurchaseWelkHat)
                    {
                        if (CritterEscape.PlayerCrystals >= CritterEscape.MightyMuckPurchaseCost)
                        {
                            // The welk-hat button opens its confirmation with the "mighty muck"
                            // key, so confirming starts the coroutine that sets all four purchase
                            // flags.
                            DisplayPickupConfirmationDialogue("mighty muck");
                        }
                        else
                        {
                            DisplayPurchaseDialogue();
                        }

                    }
                }
                else if (LuminContainer.ScreenPosition.Contains(mouseDown) && LuminContainer.ScreenPosition.Contains(mouseUp))
                {

                    // Tapping the container opens the out-of-crystals dialogue with the
                    // need-more-crystals text.
                    DisplayPurchaseDialogue(true);

                }
                else
                {
                    // Any tap that hits no control resumes the game, so tapping empty space
                    // unpauses.
                    ReturnToGame();
                }
            }
            else if (!CannotSkipDialogue)
            {

                // With the error overlay showing, any release hides it unless CannotSkipDialogue
                // is set.
                ShowingErrorPanel = false;

                if (LoadingBG != null)
                {
                    LoadingBG.Alpha = 0f;
                }
            }
        }

        return;
    }

    /// <summary>
    /// Shows a full-screen fader at 0.85 alpha with the loading text centred. Existing sprites are
    /// reused, and missing ones are created on the loading layer, so a fader left by
    /// ShowPurchaseDialogue is taken over rather than duplicated.
    /// </summary>
    public void SetupLoadingScreen()
    {
        float sw = Screen.width;
        float sh = Screen.height;
        float swh = sw * 0.5f;
        float shh = sh * 0.5f;
        float fHelpScaleX = GUIAtlas.AspectMod.x;
        float fHelpScaleY = GUIAtlas.AspectMod.y;

        if (LoadingBG == null)
        {
            LoadingBG = new Sprite(HUDAtlas);
            SpriteCollection.PushBack(mLoadingLayer, LoadingBG);
        }

        LoadingBG.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_Fader);

        if (Loading == null)
        {
            Loading = new Sprite(HUDAtlas);
            SpriteCollection.PushBack(mLoadingLayer, Loading);
        }

        Loading.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_LoadingText);
        LoadingBG.ScreenPosition = new Rect(0f, 0f, sw, sh);
        Loading.ScreenPosition = new Rect(swh - Loading.TexturePosition.width * fHelpScaleX * 0.5f,
            shh - Loading.TexturePosition.height * fHelpScaleY * 0.5f,
            Loading.TexturePosition.width * fHelpScaleX,
            Loading.TexturePosition.height * fHelpScaleY);

        LoadingBG.Alpha = 0.85f;
        Loading.Alpha = 1f;
    }


    /// <summary>
    /// Resumes play. It plays a click, sets the gameplay flag, restores Time.timeScale from the
    /// stored game time scale, and shows the prologue HUD for chapter index 0 or the normal HUD
    /// otherwise. The chosen HUD is then redrawn at the current screen size.
    /// </summary>
    public void ReturnToGame()
    {
        CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);
        CritterEscape.GameplayActive = true;
        Time.timeScale = CritterEscape.GameTimeScale;

        ChapterData c = CritterEscape.Zones[CritterEscape.CurrentZone].Chapters[CritterEscape.CurrentChapter];

        if (c.Index.ToString() == "0")
        {
            CritterEscape.DisplayMenu("PrologueHUD");
            PrologueHUD.Redraw(Screen.width, Screen.height);
        }
        else
        {
            CritterEscape.DisplayMenu("HUD");
            HUD.Redraw(Screen.width, Screen.height);
        }
    }


    /// <summary>
    /// Shows the out-of-crystals wording.
    /// </summary>
    public void DisplayPurchaseDialogue()
    {
        DisplayPurchaseDialogue(false);
    }

    /// <summary>
    /// Opens the out-of-crystals dialogue. DisablePurchaseDialogue runs first so both dialogue
    /// states are reset and only this one is active. The cancel button stays at scale 0, so the
    /// dialogue has only a buy button, and DoClick closes it on any release.
    /// </summary>
    public void DisplayPurchaseDialogue(bool isContainer)
    {
        DisablePurchaseDialogue();

        float sw = Screen.width;
        float sh = Screen.height;
        float swh = sw * 0.5f;
        float shh = sh * 0.5f;
        float fHelpScaleX = GUIAtlas.AspectMod.x;
        float fHelpScaleY = GUIAtlas.AspectMod.y;

        Dimmer.Alpha = 0.85f;
        isConfirmingPurchase = true;
        PP_BuyButton.Alpha = 1f;

        if (isContainer)
        {
            // The container tap gets the need-more-crystals wording; every other caller gets
            // you-are-out-of-crystals.
            PurchaseDialogue.TexturePosition = new Rect(GUIAtlas.HUDAtlas_TEXT_NeedMoreCrystals);
        }
        else
        {
            PurchaseDialogue.TexturePosition = new Rect(GUIAtlas.HUDAtlas_TEXT_YouAreOutOfCrystals);
        }

        PurchaseDialogue.ScreenPosition = new Rect(swh - PurchaseDialogue.TexturePosition.width * 0.5f * fHelpScaleX,
                                                    shh - (PurchaseDialogue.TexturePosition.height * 0.5f - 20f) * fHelpScaleY,
                                                    PurchaseDialogue.TexturePosition.width * fHelpScaleX,
                                                    PurchaseDialogue.TexturePosition.height * fHelpScaleY);

        PP_TCB.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_OutofMoneyCritter);


        PP_BuyButton.TexturePosition = new Rect(GUIAtlas.HUDAtlas_TEXT_BuyMoreNowButton);

        PP_TCB.ScreenPosition = new Rect(swh - PP_TCB.TexturePosition.width * 0.5f * fHelpScaleX,
                            shh - (PP_TCB.TexturePosition.width * 0.5f + 132f) * fHelpScaleY,
                            PP_TCB.TexturePosition.width * fHelpScaleX,
                            PP_TCB.TexturePosition.height * fHelpScaleY);

        PP_BuyButton.ScreenPosition = new Rect(swh - PP_BuyButton.TexturePosition.width * 0.5f * fHelpScaleX,
                         shh - (PP_BuyButton.TexturePosition.width * 0.5f - 140f) * fHelpScaleY,
                         PP_BuyButton.TexturePosition.width * fHelpScaleX,
                         PP_BuyButton.TexturePosition.height * fHelpScaleY);

        SelrolinGUIInterpolation.InterpolateGUI(PurchaseDialogue, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0f, 0f, 0f), new Vector3(1f, 0, 0f), 0.3f);
        SelrolinGUIInterpolation.InterpolateGUI(PP_TCB, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), 0.2f);
        // The buy button grows with an elastic ease over 1.2 s while the text and art fade in over
        // 0.2 to 0.3 s.
        SelrolinGUIInterpolation.InterpolateGUI(PP_BuyButton, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.ELASTIC, new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), 1.2f);

        PurchasePanel.AnimateAlpha(1f, 0.2f, SelrolinGUIInterpolation.InterpolationTypes.EASEIN);
    }

    /// <summary>
    /// Opens the confirm-or-cancel dialogue for one power-up key. The key is stored in
    /// isConfirmingPickupPurchase, which DoClick's switch reads when the buy button is tapped. The
    /// art shows the power-up, the text asks to spend a crystal, and the buy and cancel buttons
    /// grow in on either side.
    /// </summary>
    public void DisplayPickupConfirmationDialogue(string type)
    {
        DisablePurchaseDialogue();

        float sw = Screen.width;
        float sh = Screen.height;
        float swh = sw * 0.5f;
        float shh = sh * 0.5f;
        float fHelpScaleX = GUIAtlas.AspectMod.x;
        float fHelpScaleY = GUIAtlas.AspectMod.y;

        isConfirmingPickupPurchase = type;
        PP_BuyButton.Alpha = 1f;
        PP_CancelButton.Alpha = 1f;
        Dimmer.Alpha = 0.85f;

        // The art depends on the key. Both welk keys show the welk hat, and an unknown key shows a
        // plain crystal.
        switch (type)
        {
            case "flash":
                PP_TCB.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_LightningBolt);
                break;
            case "ghost":
                PP_TCB.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_Ghost);
                break;
            case "rampage":
                PP_TCB.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_Rampage);
                break;
            case "welk uniform":
                PP_TCB.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_WelkHat);
                break;
            case "mighty muck":
                PP_TCB.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_WelkHat);
                break;
            default:
                PP_TCB.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_Crystal);
                break;
        }

        PurchaseDialogue.TexturePosition = new Rect(GUIAtlas.HUDAtlas_TEXT_UseThisCrystal);

        PurchaseDialogue.ScreenPosition = new Rect(swh - PurchaseDialogue.TexturePosition.width * 0.5f * fHelpScaleX,
                                                    shh - (PurchaseDialogue.TexturePosition.height * 0.5f - 20f) * fHelpScaleY,
                                                    PurchaseDialogue.TexturePosition.width * fHelpScaleX,
                                                    PurchaseDialogue.TexturePosition.height * fHelpScaleY);

        PP_BuyButton.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_ConfirmPurchaseButton);
        PP_CancelButton.TexturePosition = new Rect(GUIAtlas.HUDAtlas_GRAPHIC_CancelPurchaseButton);

        // The welk-hat art is placed 75 base units above centre instead of 90.
        if (type == "welk uniform")
        {
            PP_TCB.ScreenPosition = new Rect(swh - PP_TCB.TexturePosition.width * 0.5f * fHelpScaleX,
                shh - (PP_TCB.TexturePosition.width * 0.5f + 75) * fHelpScaleY,
                PP_TCB.TexturePosition.width * fHelpScaleX,
                PP_TCB.TexturePosition.height * fHelpScaleY);
        }
        else
        {
            PP_TCB.ScreenPosition = new Rect(swh - PP_TCB.TexturePosition.width * 0.5f * fHelpScaleX,
                                                    shh - (PP_TCB.TexturePosition.width * 0.5f + 90) * fHelpScaleY,
                                                    PP_TCB.TexturePosition.width * fHelpScaleX,
                                                    PP_TCB.TexturePosition.height * fHelpScaleY);
        }

        // Buy sits 120 base units right of centre and cancel 120 left, at the same height. Both
        // rectangles are computed from the buy button's texture size.
        PP_BuyButton.ScreenPosition = new Rect(swh - (PP_BuyButton.TexturePosition.width * 0.5f - 120f) * fHelpScaleX,
                                              shh - (PP_BuyButton.TexturePosition.width * 0.5f - 110f) * fHelpScaleY,
                                              PP_BuyButton.TexturePosition.width * fHelpScaleX,
                                              PP_BuyButton.TexturePosition.height * fHelpScaleY);

        PP_CancelButton.ScreenPosition = new Rect(swh - (PP_BuyButton.TexturePosition.width * 0.5f + 120f) * fHelpScaleX,
                                             shh - (PP_BuyButton.TexturePosition.width * 0.5f - 110f) * fHelpScaleY,
                                             PP_BuyButton.TexturePosition.width * fHelpScaleX,
                                             PP_BuyButton.TexturePosition.height * fHelpScaleY);

        SelrolinGUIInterpolation.InterpolateGUI(PurchaseDialogue, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0f, 0f, 0f), new Vector3(1f, 0, 0f), 0.3f);
        SelrolinGUIInterpolation.InterpolateGUI(PP_TCB, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), 0.2f);
        SelrolinGUIInterpolation.InterpolateGUI(PP_BuyButton, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.ELASTIC, new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), 1.4f);
        SelrolinGUIInterpolation.InterpolateGUI(PP_CancelButton, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.ELASTIC, new Vector3(0f, 0f, 0f), new Vector3(1f, 0f, 0f), 1.2f);

        PurchasePanel.AnimateAlpha(1f, 0.2f, SelrolinGUIInterpolation.InterpolationTypes.EASEIN);
    }

    /// <summary>
    /// Closes whichever purchase dialogue is open. It clears both dialogue states, so DoClick goes
    /// back to normal button handling, hides the fader, panel, text and art, and shrinks the buy
    /// and cancel buttons to zero. Their screen rectangles remain, but DoClick only tests them
    /// while a dialogue state is set.
    /// </summary>
    public void DisablePurchaseDialogue()
    {
        Dimmer.Alpha = 0f;
        isConfirmingPickupPurchase = "no";
        isConfirmingPurchase = false;

        PP_TCB.Alpha = 0f;
        PP_BuyButton.Scale = 0f;
        PP_BuyButton.Alpha = 0f;
        PP_CancelButton.Scale = 0f;
        PP_CancelButton.Alpha = 0f;

        PurchasePanel.SetAlpha(0f);
        PurchaseDialogue.Alpha = 0f;
    }

    /// <summary>
    /// Buys the beaker power-up. The state becomes "pending" first so taps are ignored. The flag,
    /// player effect, spend total, counter, analytics and button states update immediately. The
    /// image then pops out, regrows after about half a second of real time, and the dialogue
    /// closes.
    /// </summary>
    private IEnumerator PurchaseRampage()
    {
        isConfirmingPickupPurchase = "pending";
        CritterEscape.PlaySound(CritterEscape.sPurchase, Vector3.zero);
        DidPurchaseRampage = true;

        CritterEscape.Player.ActivateInfiniHulk();

        // update lumins
        CritterEscape.PlayerCrystalsSpent += CritterEscape.BeakerPurchaseCost;
        // The counter re-reads PlayerCrystals right after the spend total changes, and the pop
        // animation then shows the new value.
        UpdateCurrencyCounter();
        StartCoroutine("AnimateCurrencyCounter");
        CritterEscape.InAppPurchasesThisSession++;
        CritterEscape.TrackEvent("Purchased Rampage", true);
        // The button now shows the selected background, which also stops DoClick from reopening a
        // dialogue for it.
        UpdatePurchaseButtons();

        SelrolinGUIInterpolation.InterpolateGUI(Beaker_Button, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP, new Vector3(1f, 0f, 0f), new Vector3(1f, 0f, 0f), 1.2f);
        SelrolinGUIInterpolation.InterpolateGUI(Beaker_Image, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), 0.3f);
        SelrolinGUIInterpolation.InterpolateGUI(Beaker_Image, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(1f, 0f, 0f), new Vector3(0, 0f, 0f), 0.3f);

        // The wait is measured in real time, so it ends even when the game's time scale is zero.
        float t1 = Time.realtimeSinceStartup;
        float t2 = Time.realtimeSinceStartup - t1;

        while (t2 < 0.5f)
        {
            t2 = Time.realtimeSinceStartup - t1;

            yield return null;
        }

        // Grows the image back from zero and fades it in after the pop-out animation enlarged it
        // and faded it out.
        SelrolinGUIInterpolation.InterpolateGUI(Beaker_Image, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0f, 0f, 0f), new Vector3(1, 0f, 0f), 0.3f);
        SelrolinGUIInterpolation.InterpolateGUI(Beaker_Image, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0f, 0f, 0f), new Vector3(1, 0f, 0f), 0.3f);

        // Leaving "pending" before DisablePurchaseDialogue, which sets the same value, lets taps
        // reach DoClick again.
        isConfirmingPickupPurchase = "no";
        DisablePurchaseDialogue();
    }

    /// <summary>
    /// Follows the same sequence as PurchaseRampage for the ghost power-up, using its own flag,
    /// player effect, price and tracking event.
    /// </summary>
    private IEnumerator PurchaseGhost()
    {
        isConfirmingPickupPurchase = "pending";
        CritterEscape.PlaySound(CritterEscape.sPurchase, Vector3.zero);
        DidPurchaseGhost = true;

        CritterEscape.Player.ActivateInfiniGhost();

        // update lumins
        CritterEscape.PlayerCrystalsSpent += CritterEscape.GhostPurchaseCost;
        UpdateCurrencyCounter();
        StartCoroutine("AnimateCurrencyCounter");
        CritterEscape.InAppPurchasesThisSession++;
        CritterEscape.TrackEvent("Purchased Ghost", true);
        UpdatePurchaseButtons();

        SelrolinGUIInterpolation.InterpolateGUI(Ghost_Button, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP, new Vector3(1f, 0f, 0f), new Vector3(1f, 0f, 0f), 1.2f);
        SelrolinGUIInterpolation.InterpolateGUI(Ghost_Image, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), 0.3f);
        SelrolinGUIInterpolation.InterpolateGUI(Ghost_Image, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(1f, 0f, 0f), new Vector3(0, 0f, 0f), 0.3f);

        float t1 = Time.realtimeSinceStartup;
        float t2 = Time.realtimeSinceStartup - t1;

        while (t2 < 0.5f)
        {
            t2 = Time.realtimeSinceStartup - t1;

            yield return null;
        }

        SelrolinGUIInterpolation.InterpolateGUI(Ghost_Image, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0f, 0f, 0f), new Vector3(1, 0f, 0f), 0.3f);
        SelrolinGUIInterpolation.InterpolateGUI(Ghost_Image, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0f, 0f, 0f), new Vector3(1, 0f, 0f), 0.3f);

        isConfirmingPickupPurchase = "no";
        DisablePurchaseDialogue();
    }

    /// <summary>
    /// Follows the same sequence for the lightning power-up, with its own flag, player effect,
    /// price and tracking event.
    /// </summary>
    private IEnumerator PurchaseFlash()
    {
        isConfirmingPickupPurchase = "pending";
        CritterEscape.PlaySound(CritterEscape.sPurchase, Vector3.zero);
        DidPurchaseFlash = true;

        CritterEscape.Player.ActivateInfiniLightning();

        // update lumins
        CritterEscape.PlayerCrystalsSpent += CritterEscape.LightningPurchaseCost;
        UpdateCurrencyCounter();
        StartCoroutine("AnimateCurrencyCounter");
        CritterEscape.InAppPurchasesThisSession++;
        CritterEscape.TrackEvent("Purchased Lightning", true);
        UpdatePurchaseButtons();


        SelrolinGUIInterpolation.InterpolateGUI(Lightning_Button, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP, new Vector3(1f, 0f, 0f), new Vector3(1f, 0f, 0f), 1.2f);
        SelrolinGUIInterpolation.InterpolateGUI(Lightning_Image, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), 0.3f);
        SelrolinGUIInterpolation.InterpolateGUI(Lightning_Image, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 0f), 0.3f);

        float t1 = Time.realtimeSinceStartup;
        float t2 = Time.realtimeSinceStartup - t1;

        while (t2 < 0.5f)
        {
            t2 = Time.realtimeSinceStartup - t1;

            yield return null;
        }

        SelrolinGUIInterpolation.InterpolateGUI(Lightning_Image, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0f, 0f, 0f), new Vector3(1, 0f, 0f), 0.3f);
        SelrolinGUIInterpolation.InterpolateGUI(Lightning_Image, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0f, 0f, 0f), new Vector3(1, 0f, 0f), 0.3f);

        isConfirmingPickupPurchase = "no";
        DisablePurchaseDialogue();
    }

    /// <summary>
    /// Follows the same sequence for the welk hat, charging WelkHatPurchaseCost and setting only
    /// the welk-hat flag.
    /// </summary>
    private IEnumerator PurchaseWelkHat()
    {
        isConfirmingPickupPurchase = "pending";
        CritterEscape.PlaySound(CritterEscape.sPurchase, Vector3.zero);
        DidPurchaseWelkHat = true;
        CritterEscape.Player.ActivateInfiniWelkUniform();

        // update lumins
        CritterEscape.PlayerCrystalsSpent += CritterEscape.WelkHatPurchaseCost;
        UpdateCurrencyCounter();
        StartCoroutine("AnimateCurrencyCounter");
        CritterEscape.InAppPurchasesThisSession++;
        CritterEscape.TrackEvent("Purchased Welk Hat", true);
        UpdatePurchaseButtons();

        SelrolinGUIInterpolation.InterpolateGUI(WelkHat_Button, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP, new Vector3(1f, 0f, 0f), new Vector3(1f, 0f, 0f), 1.2f);
        SelrolinGUIInterpolation.InterpolateGUI(WelkHat_Image, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), 0.3f);
        SelrolinGUIInterpolation.InterpolateGUI(WelkHat_Image, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(1f, 0f, 0f), new Vector3(0f, 0f, 0f), 0.3f);

        float t1 = Time.realtimeSinceStartup;
        float t2 = Time.realtimeSinceStartup - t1;

        while (t2 < 0.5f)
        {
            t2 = Time.realtimeSinceStartup - t1;

            yield return null;
        }

        SelrolinGUIInterpolation.InterpolateGUI(WelkHat_Image, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0f, 0f, 0f), new Vector3(1, 0f, 0f), 0.3f);
        SelrolinGUIInterpolation.InterpolateGUI(WelkHat_Image, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0f, 0f, 0f), new Vector3(1, 0f, 0f), 0.3f);

        isConfirmingPickupPurchase = "no";
        DisablePurchaseDialogue();
    }

    /// <summary>
    /// Buys all four power-ups at once for one MightyMuckPurchaseCost. Setting all four flags moves
    /// every button to the selected look and hides every cost label in UpdatePurchaseButtons. Only
    /// the welk-hat button gets the pop animation.
    /// </summary>
    private IEnumerator PurchaseMightyMuck()
    {
        isConfirmingPickupPurchase = "pending";
        CritterEscape.PlaySound(CritterEscape.sPurchase, Vector3.zero);
        DidPurchaseFlash = true;
        DidPurchaseGhost = true;
        DidPurchaseRampage = true;
        DidPurchaseWelkHat = true;

        CritterEscape.Player.ActivateMightyMuck();

        // update lumins
        CritterEscape.PlayerCrystalsSpent += CritterEscape.MightyMuckPurchaseCost;
        UpdateCurrencyCounter();
        StartCoroutine("AnimateCurrencyCounter");
        CritterEscape.InAppPurchasesThisSession++;
        CritterEscape.TrackEvent("Purchased Mighty Muck", true);
        UpdatePurchaseButtons();

        SelrolinGUIInterpolation.InterpolateGUI(WelkHat_Button, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP, new Vector3(1f, 0f, 0f), new Vector3(1f, 0f, 0f), 1.2f);
        SelrolinGUIInterpolation.InterpolateGUI(WelkHat_Image, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(1f, 0f, 0f), new Vector3(2f, 0f, 0f), 0.3f);
        SelrolinGUIInterpolation.InterpolateGUI(WelkHat_Image, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(1f, 0f, 0f), new Vector3(0, 0f, 0f), 0.3f);

        float t1 = Time.realtimeSinceStartup;
        float t2 = Time.realtimeSinceStartup - t1;

        while (t2 < 0.5f)
        {
            t2 = Time.realtimeSinceStartup - t1;

            yield return null;
        }

        SelrolinGUIInterpolation.InterpolateGUI(WelkHat_Image, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0f, 0f, 0f), new Vector3(1, 0f, 0f), 0.3f);
        SelrolinGUIInterpolation.InterpolateGUI(WelkHat_Image, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0f, 0f, 0f), new Vector3(1, 0f, 0f), 0.3f);

        isConfirmingPickupPurchase = "no";
        DisablePurchaseDialogue();
    }

    /// <summary>
    /// Plays the intro on a real-time schedule measured from its first call. Stages start after 0.1
    /// s (frames slide in), 0.2 s (prompt, header, restart), 0.25 s (customize, mute, star), 0.3 s
    /// (lightning, unmute), 0.35 s (ghost, menu, container), 0.4 s (beaker, help), 0.45 s (welk
    /// hat) and 0.55 s (counter). The comparisons are strict, and a long frame can start several
    /// stages at once; each flag keeps its stage from running twice.
    /// </summary>
    public void HandleIntroAnimations()
    {
        if (startTime == 0f)
        {
            startTime = Time.realtimeSinceStartup;
        }

        float elapsedTime = Time.realtimeSinceStartup - startTime;

        if (elapsedTime > 0.1f && !a1)
        {
            a1 = true;
            // The frames and strips slide by offsets in base units times the vertical aspect
            // factor. The top pieces move down and the bottom pieces move up onto the screen.
            SelrolinGUIInterpolation.InterpolateGUI(BGTopStretch, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0f, 0, 0f), new Vector3(0f, 124f * GUIAtlas.AspectMod.y, 0f), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(BGBottomStretch, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0f, 0, 0f), new Vector3(0f, -104f * GUIAtlas.AspectMod.y, 0f), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(BGTop, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0f, 0, 0f), new Vector3(0f, (GUIAtlas.HelpAtlas_GRAPHIC_FrameTop.height + 96) * GUIAtlas.AspectMod.y, 0f), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(BGBottom, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0f, 0, 0f), new Vector3(0f, (GUIAtlas.HelpAtlas_GRAPHIC_FrameBottom.height + 74) * -GUIAtlas.AspectMod.y, 0f), 0.2f);
        }

        if (elapsedTime > 0.2f && !a3)
        {
            a3 = true;
            SelrolinGUIInterpolation.InterpolateGUI(TapToUnpause, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0f, 0, 0f), new Vector3(1f, 0, 0f), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(ReloadLevel, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.ELASTIC, new Vector3(0f, 0, 0f), new Vector3(1f, 0, 0f), 1.2f);
            SelrolinGUIInterpolation.InterpolateGUI(TitleText, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0f, 0, 0f), new Vector3(1f, 0, 0f), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(DescriptionText, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0f, 0, 0f), new Vector3(1f, 0, 0f), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(ChallengeText, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0f, 0, 0f), new Vector3(1f, 0, 0f), 0.2f);
            LevelText.AnimateAlpha(1f,0.2f,SelrolinGUIInterpolation.InterpolationTypes.EASEIN);
        }

        if (elapsedTime > 0.25f && !a5)
        {
            a5 = true;

            SelrolinGUIInterpolation.InterpolateGUI(CustomizationButton, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0,0,0f), new Vector3(1,0,0f), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(CustomizationIcon, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0, 0, 0f), new Vector3(1, 0, 0f), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(CustomizationText, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0, 0, 0f), new Vector3(1, 0, 0f), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(Mute, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.ELASTIC, new Vector3(0,0,0f), new Vector3(1,0,0f), 1.2f);
            SelrolinGUIInterpolation.InterpolateGUI(CStarLeft, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.ELASTIC, new Vector3(0,0,0f), new Vector3(1,0,0f), 1.2f);
            SelrolinGUIInterpolation.InterpolateGUI(CStarRight, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.ELASTIC, new Vector3(0,0,0f), new Vector3(1,0,0f), 1.2f);
        }


        if (elapsedTime > 0.3f && !a6)
        {
            a6 = true;

            // Cost labels of bought power-ups are not faded in, so they stay at the alpha of 0 set
            // in Setup.
            if (!DidPurchaseFlash)
            {
                Lightning_Cost.AnimateAlpha(1f, 0.2f, SelrolinGUIInterpolation.InterpolationTypes.EASEIN);
            }

            SelrolinGUIInterpolation.InterpolateGUI(Unmute, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.ELASTIC, new Vector3(0,0,0f), new Vector3(1,0,0f), 1.2f);
            SelrolinGUIInterpolation.InterpolateGUI(Lightning_Button, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0,0,0f), new Vector3(1,0,0f), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(Lightning_Image, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0,0,0f), new Vector3(1,0,0f), 0.2f);
        }

        if (elapsedTime > 0.35f && !a7)
        {
            a7 = true;

            if (!DidPurchaseGhost)
            {
                Ghost_Cost.AnimateAlpha(1f, 0.2f, SelrolinGUIInterpolation.InterpolationTypes.EASEIN);
            }

            SelrolinGUIInterpolation.InterpolateGUI(MainMenu, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.ELASTIC, new Vector3(0,0,0f), new Vector3(1,0,0f), 1.2f);

            // Both branches slide the container up by the same 84 base units.
            if (CritterEscape.ProductionAPI == CritterEscape.ProductionAPIs.MOBAGE)
            {
                SelrolinGUIInterpolation.InterpolateGUI(LuminContainer, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0f, 0), new Vector3(0, -84f * GUIAtlas.AspectMod.y, 0f), 0.2f);
            }
            else
            {
                SelrolinGUIInterpolation.InterpolateGUI(LuminContainer, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0f, 0), new Vector3(0, -84f * GUIAtlas.AspectMod.y, 0f), 0.2f);
            }

            SelrolinGUIInterpolation.InterpolateGUI(Ghost_Button, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0, 0, 0f), new Vector3(1, 0, 0f), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(Ghost_Image, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0, 0, 0f), new Vector3(1, 0, 0f), 0.2f);
        }

        if (elapsedTime > 0.4f && !a8)
        {
            a8 = true;
            if (!DidPurchaseRampage)
            {
                Beaker_Cost.AnimateAlpha(1f, 0.2f, SelrolinGUIInterpolation.InterpolationTypes.EASEIN);
            }

            SelrolinGUIInterpolation.InterpolateGUI(Info, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.ELASTIC, new Vector3(0,0,0f), new Vector3(1,0,0f), 1.2f);
            SelrolinGUIInterpolation.InterpolateGUI(Beaker_Button, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0,0,0f), new Vector3(1,0,0f), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(Beaker_Image, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0,0,0f), new Vector3(1,0,0f), 0.2f);
        }

        if (elapsedTime > 0.45f && !a9)
        {
            a9 = true;
            if (!DidPurchaseWelkHat)
            {
                WelkHat_Cost.AnimateAlpha(1f, 0.2f, SelrolinGUIInterpolation.InterpolationTypes.EASEIN);
            }

            SelrolinGUIInterpolation.InterpolateGUI(WelkHat_Button, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0,0,0f), new Vector3(1,0,0f), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(WelkHat_Image, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0,0,0f), new Vector3(1,0,0f), 0.2f);
        }

        if (elapsedTime > 0.55f && !a10)
        {
            a10 = true;

            CurrencyCounter.AnimateAlpha(1f, 0.2f, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT);
        }
    }

    /// <summary>
    /// Sets the mute flag and applies it at once: volume 0 with the Unmute icon shown when muting,
    /// volume 1 with the icon hidden when unmuting. Both icons play a thump animation so the button
    /// responds visibly either way.
    /// </summary>
    public void MuteSound(bool mute)
    {
        SelrolinGUIInterpolation.InterpolateGUI(Mute, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP, new Vector3(1f, 0f, 0), new Vector3(1f, 0f, 0f), 2f);
        SelrolinGUIInterpolation.InterpolateGUI(Unmute, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP, new Vector3(1f, 0f, 0), new Vector3(1f, 0f, 0f), 2f);

        CritterEscape.IsMuted = mute;

        if (CritterEscape.IsMuted)
        {
            AudioListener.volume = 0f;
            Unmute.Alpha = 1f;
        }
        else
        {
            AudioListener.volume = 1f;
            Unmute.Alpha = 0f;
        }
    }
    /// <summary>
    /// Maps a lower-case challenge key, or a key with the "Desc" suffix, to its text rectangle in
    /// the HUD atlas. The match is case-sensitive, so callers lower-case only the challenge name.
    /// Some keys map to differently named graphics; "bully", for example, uses the Clobber text.
    /// </summary>
    private static Rect GetRectForText(string txt)
    {
        switch (txt)
        {
            // Parent Menus
            case "challenge" : return GUIAtlas.HUDAtlas_TEXT_Challenge;
            case "training" : return GUIAtlas.HUDAtlas_TEXT_Training;
            case "usethiscrystal" : return GUIAtlas.HUDAtlas_TEXT_UseThisCrystal;
            case "youareoutofcrystals": return GUIAtlas.HUDAtlas_TEXT_YouAreOutOfCrystals;
            case "needmorecrystals": return GUIAtlas.HUDAtlas_TEXT_NeedMoreCrystals;

            // Challenge text
            case "sneaky": return GUIAtlas.HUDAtlas_TEXT_Sneaky;
            case "sneakyDesc" : return GUIAtlas.HUDAtlas_TEXT_EscapeWithoutBeingDetected;
            case "showoff": return GUIAtlas.HUDAtlas_TEXT_Showoff;
            case "showoffDesc": return GUIAtlas.HUDAtlas_TEXT_AlertAllCaptorsAndEscape;
            case "speedy": return GUIAtlas.HUDAtlas_TEXT_Speedy;
            case "speedyDesc": return GUIAtlas.HUDAtlas_TEXT_EscapeBeforeTheTimerExpires;
            case "risky": return GUIAtlas.HUDAtlas_TEXT_Risky;
            case "riskyDesc": return GUIAtlas.HUDAtlas_TEXT_EscapeWithoutUsingAnyItems;
            case "heroic": return GUIAtlas.HUDAtlas_TEXT_Heroic;
            case "heroicDesc": return GUIAtlas.HUDAtlas_TEXT_RescueAllCrittersAndEscape;
            case "bonus": return GUIAtlas.HUDAtlas_TEXT_Bonus;
            case "bonusDesc": return GUIAtlas.HUDAtlas_TEXT_Collect_All_The_Crystals;
            case "butterflies": return GUIAtlas.HUDAtlas_TEXT_Butterflies;
            case "butterfliesDesc": return GUIAtlas.HUDAtlas_TEXT_Collect_The_Butterflies;
            case "bully": return GUIAtlas.HUDAtlas_TEXT_Clobber;
            case "bullyDesc": return GUIAtlas.HUDAtlas_TEXT_KnockOutAllCaptorsAndEscape;
            case "greedy": return GUIAtlas.HUDAtlas_TEXT_Greedy;
            case "greedyDesc": return GUIAtlas.HUDAtlas_TEXT_CollectAllItemsAndEscape;
            case "clever": return GUIAtlas.HUDAtlas_TEXT_Clever;
            case "cleverDesc": return GUIAtlas.HUDAtlas_TEXT_KnockOutAllCaptorsAndEscape;

            // An unknown key returns an empty rectangle, so a sprite given it shows no texture
            // area.
            default : return new Rect(0,0,0,0);
        }
    }
}

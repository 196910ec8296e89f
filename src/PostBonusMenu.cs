/*
 * Builds and runs the bonus-level tally screen. The static Setup creates every sprite on a new
 * layer, picks the heading and intro by how many bonus tacos were collected, and lays everything
 * out through Redraw. The component's end-of-frame coroutine then plays a timed entrance sequence,
 * counts the crystal tally up, and later reads mouse presses as button clicks or horizontal
 * swipes. A button click plays its animation, waits two seconds, raises a loading flag and shows a
 * loading overlay. Once a flag is raised, the coroutine hands control to the level loader instead
 * of updating the screen. The static sprites are shared by both halves, so Setup must fill them
 * before the component's first end-of-frame pass.
 */
using UnityEngine;
using System.Collections;
using SelrolinScreenControlUtils;
using System.Collections.Generic;

public class PostBonusMenu : MonoBehaviour
{
    
    /// <summary>
    /// One-shot flags for HandleIntroAnimations: each timed step sets its flag when it fires, so it
    /// starts only once although the method runs every frame.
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
    protected bool a11 = false;
    protected bool a12 = false;
    
    /// <summary>
    /// Press and release positions, measured from the top-left corner to match sprite
    /// ScreenPosition rects. A button fires only if both lie inside its rect.
    /// </summary>
    protected Vector2 mouseDown;
    protected Vector2 mouseUp;
    
    //Sprites
    public static Sprite BGTop = null;
    public static Sprite BGBottom = null;
    public static Sprite BGTopStretch = null;
    public static Sprite BGBottomStretch = null;
    
    /// <summary>
    /// Button sprites. They start at scale 0 and are hit-tested by their ScreenPosition in DoClick.
    /// </summary>
    public static Sprite ReloadLevel = null;
    public static Sprite Continue = null;
    public static Sprite MainMenu = null;
    
    public static Sprite Phrase = null;
    public static Sprite CrystalImage = null;
    
    public static Sprite Loading = null;
    public static Sprite LoadingBG = null;
    
    public static Sprite PanelCoverBL;
    public static Sprite PanelCoverBC;
    public static Sprite PanelCoverBR;
    
    public static Sprite PanelCoverBD;
    public static Sprite PanelCoverLD;
    public static Sprite Illustration;
    
    /// <summary>
    /// Nine-slice panel behind the illustration. Its centre is the reference point for the
    /// PanelCover and Illustration offsets in Redraw.
    /// </summary>
    public static GUIPanel MainPanel;
    
    /// <summary>
    /// Intro prefab chosen in Setup. Its script plays the reaction to each button and the spins
    /// from swipes.
    /// </summary>
    public static GameObject Intro;
    public static PostLevel_BaseScript IntroScript;
    
    //Variables
    public static TextLabel LevelText;
    public static TextLabel CrystalText;
    /// <summary>
    /// Layer from Setup, reused by SetupLoadingScreen so the overlay sprites join the same layer.
    /// </summary>
    public static int mLoadingLayer;
    
    /// <summary>
    /// Button state from the previous and current polls. Comparing them detects press and release
    /// edges.
    /// </summary>
    protected bool mouseDownLastFrame = false;
    protected bool mouseDownThisFrame = false;
    
    /// <summary>
    /// Set by the first accepted button click. It stops DoUpdate from polling, so a second button
    /// cannot start during the two-second wait.
    /// </summary>
    protected bool ClickReceived = false;
    /// <summary>
    /// Time.time at the end of Setup. Close uses it to report how long the screen was shown.
    /// </summary>
    public static float TimeTallyStarted;
    /// <summary>
    /// Stays false until three seconds into the entrance sequence, so clicks during the animations
    /// are ignored.
    /// </summary>
    protected bool isReadyToReceiveClicks;
    
    protected bool isLoadingMain; /* Prevent updates while loading the map select */
    protected bool isLoadingNextLevel; /* Prevent updates while loading the next level */
    protected bool isLoadingSameLevel; /* Prevent updates while loading a new instance of the current level */
    protected int CrystalCount; /* The number of crystals for this level */
    
    /// <summary>
    /// Zero means "not started yet". HandleIntroAnimations stores the real start time on its first
    /// call.
    /// </summary>
    protected float startTime;
    
    //Atlases
    private static Material mLoadingTextAtlas = null;
    private static Material mLoadingGraphicsAtlas = null;
    
    //------------
    //  CONSTRUCTOR
    //------------
    public static int Setup()
    {
        //Create a new layer
        int layer = SpriteCollection.AddLayer();
        // Stored so SetupLoadingScreen can push its overlay sprites onto this layer after Setup
        // has returned.
        mLoadingLayer = layer;
        
        //Locate atlases
        mLoadingTextAtlas = Resources.Load("GUI/Materials/" + CritterEscape.CurrentLanguage + "/mLoadingTextAtlas_" + CritterEscape.CurrentLanguage) as Material;
        // The text atlas path uses CurrentLanguage, so headings and numbers come from a
        // per-language material; graphics come from one shared atlas.
        mLoadingGraphicsAtlas = Resources.Load("GUI/Materials/Generic/mLoadingGraphicsAtlas") as Material;
        
        //Instantiate sprites
        //Backgrounds
        BGBottomStretch = new Sprite(mLoadingTextAtlas);
        // Each sprite is pushed onto the layer before its texture rect is set. Its ScreenPosition
        // is assigned later in Redraw.
        SpriteCollection.PushBack(layer, BGBottomStretch);
        BGBottomStretch.TexturePosition = new Rect(GUIAtlas.LoadingTextAtlas_GRAPHIC_FrameCenter);
        
        BGTopStretch = new Sprite(mLoadingTextAtlas);
        SpriteCollection.PushBack(layer, BGTopStretch);
        BGTopStretch.TexturePosition = new Rect(GUIAtlas.LoadingTextAtlas_GRAPHIC_FrameCenter);
        
        BGBottom = new Sprite(mLoadingTextAtlas);
        SpriteCollection.PushBack(layer, BGBottom);
        BGBottom.TexturePosition = new Rect(GUIAtlas.LoadingTextAtlas_GRAPHIC_FrameBottom);
        
        BGTop = new Sprite(mLoadingTextAtlas);
        SpriteCollection.PushBack(layer, BGTop);
        BGTop.TexturePosition = new Rect(GUIAtlas.LoadingTextAtlas_GRAPHIC_FrameTop);
        
        // Wraps the level number into a 0–35 index for the "B - n" label. For example, level 5
        // gives 4 and shows "B - 5", while level 37 gives 36 % 36 = 0 and shows "B - 1".
        int adjustedLevel = (CritterEscape.CurrentLevel - 1) % 36;
        
        //Level Text
        //Use a GUIPanel for a pretty background
        MainPanel = new GUIPanel(layer, mLoadingGraphicsAtlas, GUIAtlas.LoadingGraphicsAtlas_9SLICE_Standard);
        // Panel size is scaled by AspectMod like every other offset here. It starts transparent
        // and fades in 0.3 seconds into the sequence.
        MainPanel.SetSize(new Vector2(330 * GUIAtlas.AspectMod.x, 360 * GUIAtlas.AspectMod.y));
        // The cover sprites below also start at alpha 0 and only fade to 0.3, leaving the panel
        // partly visible beneath them.
        MainPanel.SetAlpha(0);
        
        PanelCoverBL = new Sprite(mLoadingGraphicsAtlas);
        SpriteCollection.PushBack(layer, PanelCoverBL);
        PanelCoverBL.TexturePosition = GUIAtlas.LoadingGraphicsAtlas_9SLICE_Dark["BL"];
        PanelCoverBL.Alpha = 0;
        
        PanelCoverBC = new Sprite(mLoadingGraphicsAtlas);
        SpriteCollection.PushBack(layer, PanelCoverBC);
        PanelCoverBC.TexturePosition = GUIAtlas.LoadingGraphicsAtlas_9SLICE_Dark["BC"];
        PanelCoverBC.Alpha = 0;
        
        PanelCoverBR = new Sprite(mLoadingGraphicsAtlas);
        SpriteCollection.PushBack(layer, PanelCoverBR);
        PanelCoverBR.TexturePosition = GUIAtlas.LoadingGraphicsAtlas_9SLICE_Dark["BR"];
        PanelCoverBR.Alpha = 0;
        
        PanelCoverBD = new Sprite(mLoadingGraphicsAtlas);
        SpriteCollection.PushBack(layer, PanelCoverBD);
        PanelCoverBD.TexturePosition = GUIAtlas.LoadingGraphicsAtlas_9SLICE_Dark["CC"];
        PanelCoverBD.Alpha = 0;
        
        PanelCoverLD = new Sprite(mLoadingGraphicsAtlas);
        SpriteCollection.PushBack(layer, PanelCoverLD);
        PanelCoverLD.TexturePosition = GUIAtlas.LoadingGraphicsAtlas_9SLICE_Dark["CC"];
        PanelCoverLD.Alpha = 0;
        
        ///Which Phrase Do we use?
        Phrase = new Sprite(mLoadingTextAtlas);
        SpriteCollection.PushBack(layer, Phrase);
        Phrase.TexturePosition = new Rect(GUIAtlas.LoadingTextAtlas_TEXT_OrangeHeadingGood);
        Phrase.Scale = 0;
        
        // Picks the heading and the intro prefab. All collected gives Excellent; more than total −
        // 10 gives Great; otherwise the Good texture set above stays. With 30 total, 25 collected
        // is Great, since 25 > 20, but 20 collected is Good. When the total is below 10, any
        // partial count is Great.
        if (CritterEscape.BonusTacosCollected == CritterEscape.BonusTacosTotal)
        {
            Phrase.TexturePosition = new Rect(GUIAtlas.LoadingTextAtlas_TEXT_OrangeHeadingExcellent);
            Intro = (GameObject)Instantiate(Resources.Load("Intros/PostLevel_Excellent"));
        }
        else if (CritterEscape.BonusTacosCollected > CritterEscape.BonusTacosTotal - 10)
        {
            Phrase.TexturePosition = new Rect(GUIAtlas.LoadingTextAtlas_TEXT_OrangeHeadingGreat);
            Intro = (GameObject)Instantiate(Resources.Load("Intros/PostLevel_Great"));
        }
        else
        {
            Intro = (GameObject)Instantiate(Resources.Load("Intros/PostLevel_Good"));
        }
        
        //Play Intro
        IntroScript = Intro.GetComponent<PostLevel_BaseScript>();
        IntroScript.PlayIntro();
        
        //Level Text
        LevelText = new TextLabel(layer, mLoadingTextAtlas, GUIAtlas.LoadingTextAtlas_NUMBERS_YellowLevelNumber);
        // The label is built with its text before Redraw runs, because Redraw centres it using
        // TotalWidth and TotalHeight.
        LevelText.SetText("B - " + (adjustedLevel + 1));
        LevelText.SetAlpha(0);
        
        //Crystal Tally
        CrystalImage = new Sprite(mLoadingGraphicsAtlas);
        SpriteCollection.PushBack(layer, CrystalImage);
        CrystalImage.TexturePosition = new Rect(GUIAtlas.LoadingGraphicsAtlas_GRAPHIC_TallyCrystal);
        CrystalImage.Scale = 0;
        
        // No text yet: UpdateCrystalText fills this in step by step once the crystal step fires.
        CrystalText = new TextLabel(layer, mLoadingTextAtlas, GUIAtlas.LoadingTextAtlas_NUMBERS_WhiteStroked);
        
        //Illustration
        Illustration = new Sprite(mLoadingGraphicsAtlas);
        SpriteCollection.PushBack(layer, Illustration);
        Illustration.TexturePosition = new Rect(GUIAtlas.LoadingGraphicsAtlas_GRAPHIC_BonusTallyIllustration);
        // Held at 0.9 scale and alpha 0 until the panel step fades its alpha to 1.
        Illustration.Scale = 0.9f;
        Illustration.Alpha = 0;
        
        //Buttons
        ReloadLevel = new Sprite(mLoadingGraphicsAtlas);
        SpriteCollection.PushBack(layer, ReloadLevel);
        ReloadLevel.TexturePosition = new Rect(GUIAtlas.LoadingGraphicsAtlas_GRAPHIC_StartOverButton);
        ReloadLevel.Scale = 0;
        
        Continue = new Sprite(mLoadingGraphicsAtlas);
        SpriteCollection.PushBack(layer, Continue);
        Continue.TexturePosition = new Rect(GUIAtlas.LoadingGraphicsAtlas_GRAPHIC_ContinueButton);
        Continue.Scale = 0;
        
        MainMenu = new Sprite(mLoadingGraphicsAtlas);
        SpriteCollection.PushBack(layer, MainMenu);
        MainMenu.TexturePosition = new Rect(GUIAtlas.LoadingGraphicsAtlas_GRAPHIC_MenuButton);
        MainMenu.Scale = 0;
        
        // Setup ends by placing every sprite for the current screen size and returning the layer
        // to its caller.
        TimeTallyStarted = Time.time;
        Redraw(Screen.width, Screen.height);
        
        return layer;
    }
    
    //------------
    //  DRAW RESIZE
    //------------
    public static void Redraw(int screenWidth, int screenHeight)
    {
        // Lays out every sprite created by Setup, so calling it before Setup would touch null
        // statics. Offsets are design units multiplied by AspectMod and measured from the screen
        // centre.
        float screenX = screenWidth;
        float screenY = screenHeight;
        float centerX = screenX * 0.5f;
        float centerY = screenY * 0.5f;
        float aspectX = GUIAtlas.AspectMod.x;
        float aspectY = GUIAtlas.AspectMod.y;
        
        // The panel sits 165 units right of centre and 10 up. LevelText, Phrase and the panel
        // covers are placed relative to this same point.
        float panelOffsetX = 165 * GUIAtlas.AspectMod.x;
        float panelOffsetY = 10 * GUIAtlas.AspectMod.y;

        // Starts this strip just above the top edge. The 0.1 s step in HandleIntroAnimations moves
        // it down by (FrameTop.height + 40) × aspectY, which brings it to y = 0.
        BGTopStretch.ScreenPosition = new Rect(0, (40 + GUIAtlas.LoadingTextAtlas_GRAPHIC_FrameTop.height) * -GUIAtlas.AspectMod.y, screenX, 40 * GUIAtlas.AspectMod.y);
        // Starts the bottom strip off screen. The later move of −(FrameBottom.height + 30) ×
        // aspectY lands it at screenY − 30 × aspectY, so its 30-unit height ends at the bottom
        // edge.
        BGBottomStretch.ScreenPosition = new Rect(0, screenY + GUIAtlas.LoadingTextAtlas_GRAPHIC_FrameBottom.height * GUIAtlas.AspectMod.y, screenX, 30 * GUIAtlas.AspectMod.y);
        
        // The top frame starts right above the screen. After the same downward move it sits at 40
        // × aspectY, directly under the 40-unit stretch strip.
        BGTop.ScreenPosition = new Rect(0, GUIAtlas.LoadingTextAtlas_GRAPHIC_FrameTop.height * -GUIAtlas.AspectMod.y, screenX, GUIAtlas.LoadingTextAtlas_GRAPHIC_FrameTop.height * GUIAtlas.AspectMod.y);
        // The bottom frame starts at the bottom edge. After the upward move its lower edge is at
        // screenY − 30 × aspectY, touching the top of the bottom stretch strip.
        BGBottom.ScreenPosition = new Rect(0, screenY, screenX, GUIAtlas.LoadingTextAtlas_GRAPHIC_FrameBottom.height * GUIAtlas.AspectMod.y);
        
        // The same panel centre is repeated inline in the cover rects below, so changing
        // panelOffsetX or panelOffsetY moves them together.
        MainPanel.SetPosition(new Vector2(centerX + panelOffsetX, centerY - panelOffsetY));
        
        // The corner covers sit 116 units below the panel centre, one each side of a 212-wide gap
        // (2 × 106) that the centre cover spans.
        PanelCoverBR.ScreenPosition = new Rect((centerX + panelOffsetX) + 106 * aspectX, (centerY - panelOffsetY) + 116 * aspectY, PanelCoverBR.TexturePosition.width * aspectX, PanelCoverBR.TexturePosition.height * aspectY);
        PanelCoverBL.ScreenPosition = new Rect((centerX + panelOffsetX) - (106 + PanelCoverBL.TexturePosition.width) * aspectX, (centerY - panelOffsetY) + 116 * aspectY, PanelCoverBL.TexturePosition.width * aspectX, PanelCoverBL.TexturePosition.height * aspectY);
        // Uses PanelCoverBL's texture height, so the centre strip matches the left corner's
        // height.
        PanelCoverBC.ScreenPosition = new Rect((centerX + panelOffsetX) - 106 * aspectX, (centerY - panelOffsetY) + 116 * aspectY, 212 * aspectX, PanelCoverBL.TexturePosition.height * aspectY);
        PanelCoverBD.ScreenPosition = new Rect((centerX + panelOffsetX) - (102 + PanelCoverBL.TexturePosition.width) * aspectX, (centerY - panelOffsetY) - 38 * aspectY, (208 + PanelCoverBL.TexturePosition.width * 2) * aspectX, 154 * aspectY);
        PanelCoverLD.ScreenPosition = new Rect((centerX + panelOffsetX) - (102 + PanelCoverBL.TexturePosition.width) * aspectX, (centerY - panelOffsetY) - 50 * aspectY, (208 + PanelCoverBL.TexturePosition.width * 2) * aspectX, 5 * aspectY);
        
        // Centres the label horizontally on the panel: centreX − (width/2 − 165) × aspectX equals
        // panel centre minus half the label width.
        LevelText.SetPosition(new Rect(centerX - (LevelText.TotalWidth * 0.5f - 165) * GUIAtlas.AspectMod.x, (LevelText.TotalHeight * -0.5f + 50) * GUIAtlas.AspectMod.y, 0, 0));
        
        // The tally text and crystal icon are placed from the screen centre, to the right and
        // about 130–140 units above it.
        CrystalText.SetPosition(new Rect(centerX - (LevelText.TotalWidth * 0.5f - 240) * GUIAtlas.AspectMod.x, centerY - (130) * GUIAtlas.AspectMod.y, 0, 0));
        CrystalImage.ScreenPosition = new Rect(centerX + (55) * aspectX, centerY - (140) * aspectY, CrystalImage.TexturePosition.width * aspectX, CrystalImage.TexturePosition.height * aspectY);
        
        Illustration.ScreenPosition = new Rect((centerX + panelOffsetX) - (140) * aspectX, (centerY - panelOffsetY) - (45) * aspectY, Illustration.TexturePosition.width * aspectX, Illustration.TexturePosition.height * aspectY);
        
        // The three buttons share a vertical centre 170 units below screen centre, with horizontal
        // centres 30, 170 and 310 units right of it.
        MainMenu.ScreenPosition = new Rect(centerX + (MainMenu.TexturePosition.width * -0.5f + 30) * GUIAtlas.AspectMod.x, centerY + (MainMenu.TexturePosition.height * -0.5f + 170) * GUIAtlas.AspectMod.y, MainMenu.TexturePosition.width * GUIAtlas.AspectMod.x, MainMenu.TexturePosition.height * GUIAtlas.AspectMod.y);
        
        ReloadLevel.ScreenPosition = new Rect(centerX + (ReloadLevel.TexturePosition.width * -0.5f + 170) * GUIAtlas.AspectMod.x, centerY + (ReloadLevel.TexturePosition.height * -0.5f + 170) * GUIAtlas.AspectMod.y, ReloadLevel.TexturePosition.width * GUIAtlas.AspectMod.x, ReloadLevel.TexturePosition.height * GUIAtlas.AspectMod.y);
        
        Continue.ScreenPosition = new Rect(centerX + (Continue.TexturePosition.width * -0.5f + 310) * GUIAtlas.AspectMod.x, centerY + (Continue.TexturePosition.height * -0.5f + 170) * GUIAtlas.AspectMod.y, Continue.TexturePosition.width * GUIAtlas.AspectMod.x, Continue.TexturePosition.height * GUIAtlas.AspectMod.y);
        
        // The heading is centred on the panel's x, 195 units above screen centre.
        Phrase.ScreenPosition = new Rect(centerX - (Phrase.TexturePosition.width * 0.5f - 165) * GUIAtlas.AspectMod.x, centerY + (Phrase.TexturePosition.height * -0.5f - 195) * GUIAtlas.AspectMod.y, Phrase.TexturePosition.width * GUIAtlas.AspectMod.x, Phrase.TexturePosition.height * GUIAtlas.AspectMod.y);
    }
    
    //------------
    //  DESTRUCTOR
    //------------
    public static void Close()
    {
        // Reports the seconds since Setup finished as an analytics event. Nothing else is torn
        // down here.
        CritterEscape.TrackEvent("Time Logged In Tally Screen", Time.time - TimeTallyStarted, true);
    }
    
    //------------
    //  START
    //------------
    private void Awake()
    {
        // Resets the per-instance state. The first yield in CoroutineUpdate delays any use of the
        // statics until the end of this frame.
        startTime = 0;
        isReadyToReceiveClicks = false;
        ClickReceived = false;
        CrystalCount = 0;
        
        // This single coroutine drives the whole screen; Update is not used.
        StartCoroutine(CoroutineUpdate());
    }
    
    //------------
    //  UPDATE
    //------------
    IEnumerator CoroutineUpdate()
    {
        // Runs once per frame after rendering. Once any loading flag is set, the matching loader
        // is called on each later pass and the screen stops updating.
        while (true)
        {
            // Waiting first means the first pass happens after the frame in which Awake ran.
            yield return new WaitForEndOfFrame();
            
            // The flags are checked in a fixed order, but the click coroutines set only one,
            // because ClickReceived ends polling after the first click.
            if (isLoadingMain)
            {
                //Reload the level select when we're done animating
                if (CritterEscape.CurrentChapter == 0)
                    CritterEscape.ReturnToChapterSelect();
                else
                    CritterEscape.ReturnToLevelSelect();
            }
            else if (isLoadingNextLevel)
            {
                //Load the next level when we're done animating
                CritterEscape.NextLevel();
            }
            else if (isLoadingSameLevel)
            {
                //Load a new instance of the current level when we're done animating
                CritterEscape.TrackEvent("Levels Replayed", true);
                // Logs the replay before reloading, so each pass with this flag set reaches both
                // calls.
                CritterEscape.ReloadLevel();
            }
            else
            {
                //Update
                DoUpdate();
                // Input is processed before the animation timers, so a click is only possible
                // after the 3-second step has set isReadyToReceiveClicks.
                HandleIntroAnimations();
            }
        }
    }
    
    /// <summary>
    /// Polls the left mouse button only in the click window. It stores the current state before
    /// DoClick and rolls it into mouseDownLastFrame afterwards, so DoClick sees a single edge.
    /// </summary>
    private void DoUpdate()
    {
        //If we're ready to receive clicks
        if (isReadyToReceiveClicks && !ClickReceived)
        {
            mouseDownThisFrame = Input.GetMouseButton(0);
            DoClick();
            // Must come after DoClick, or the release edge would never be seen.
            mouseDownLastFrame = mouseDownThisFrame;
        }
    }
    
    //------------
    //  MOUSE EVENTS HANDLER
    //------------
    public void DoClick()
    {
        //Get Mouse Position
        float mouseX = Input.mousePosition.x;
        // Input.mousePosition counts y from the bottom; flipping it matches the top-left origin of
        // the sprite rects.
        float mouseY = Screen.height - Input.mousePosition.y;
        
        // A press edge records where the gesture began.
        if (!mouseDownLastFrame && mouseDownThisFrame)
        {
            mouseDown = new Vector2(mouseX, mouseY);
        }
        // A release edge ends the gesture. Buttons are tested in the order reload, main menu,
        // continue, and at most one starts.
        if (mouseDownLastFrame && !mouseDownThisFrame)
        {
            mouseUp = new Vector2(mouseX, mouseY);
            
            // Requires the press and the release to be inside the same button. Sliding off a
            // button before releasing cancels it.
            if (ReloadLevel.ScreenPosition.Contains(mouseDown) && ReloadLevel.ScreenPosition.Contains(mouseUp))
            {
                StartCoroutine("ReloadLevelClicked");
            }
            else if (MainMenu.ScreenPosition.Contains(mouseDown) && MainMenu.ScreenPosition.Contains(mouseUp))
            {
                StartCoroutine("MainMenuClicked");
            }
            else if (Continue.ScreenPosition.Contains(mouseDown) && Continue.ScreenPosition.Contains(mouseUp))
            {
                StartCoroutine("ContinueClicked");
            }
            
            //Rotate thy body
            if (mouseUp.x - mouseDown.x > 100 * GUIAtlas.AspectMod.x)
            {
                // The swipe test runs whether or not a button fired. A move of more than 100 ×
                // aspectX right spins right, and the same distance left spins left; shorter moves
                // do neither.
                IntroScript.SpinRight();
            }
            else if (mouseDown.x - mouseUp.x > 100 * GUIAtlas.AspectMod.x)
            {
                IntroScript.SpinLeft();
            }
        }
    }
    
    /// <summary>
    /// Starts the tally by name so it can restart itself for each increment.
    /// </summary>
    private void ActivateUpdateCrystalText()
    {
        StartCoroutine("UpdateCrystalText");
    }
    
    /// <summary>
    /// Counts the tally up one step at a time. It shows the current value, waits 0.02 s, then
    /// starts a fresh copy if the count is still below the collected total. With 3 collected it
    /// shows 0, 1, 2 and 3 over about 0.08 s and then stops; with 0 collected it shows "0/total"
    /// once.
    /// </summary>
    IEnumerator UpdateCrystalText()
    {
        CrystalText.SetText(CrystalCount + "/" + CritterEscape.BonusTacosTotal);
        yield return new WaitForSeconds(0.02f);
        
        if (CrystalCount < CritterEscape.BonusTacosCollected)
        {
            CrystalCount ++;
            ActivateUpdateCrystalText();
        }
    }
    
    /// <summary>
    /// Reload path: blocks further clicks, plays the intro's reload reaction, a thump on the button
    /// and the retry sound, then waits 2 seconds before raising the flag.
    /// </summary>
    IEnumerator ReloadLevelClicked()
    {
        // Set at once, before the wait, so DoUpdate stops polling in the same frame the click is
        // accepted.
        ClickReceived = true;
        IntroScript.PlayReload();
        
        //Run Animation, wait for 2 seconds, then reload the level
        SelrolinGUIInterpolation.InterpolateGUI(ReloadLevel, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP, new Vector3(1,0,0), new Vector3(1,0,0), 2);
        CritterEscape.PlaySound(CritterEscape.InterLevelControl.sRetry, Vector3.zero);
        yield return new WaitForSeconds(2);
        // Raising the flag and building the overlay happen without a yield between them, so the
        // overlay exists before CoroutineUpdate's next pass starts the reload.
        isLoadingSameLevel = true;
        
        SetupLoadingScreen();
    }
    
    /// <summary>
    /// Same sequence as the reload path, with the next-level reaction and sound, ending in
    /// isLoadingNextLevel.
    /// </summary>
    IEnumerator ContinueClicked()
    {
        ClickReceived = true;
        IntroScript.PlayNext();
        
        SelrolinGUIInterpolation.InterpolateGUI(Continue, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP, new Vector3(1,0,0), new Vector3(1,0,0), 2);
        CritterEscape.PlaySound(CritterEscape.InterLevelControl.sNext, Vector3.zero);
        yield return new WaitForSeconds(2);
        isLoadingNextLevel = true;
        
        SetupLoadingScreen();
    }
    
    /// <summary>
    /// Same sequence again, ending in isLoadingMain. CoroutineUpdate then sends chapter 0 to the
    /// chapter select and any other chapter to the level select.
    /// </summary>
    IEnumerator MainMenuClicked()
    {
        ClickReceived = true;
        IntroScript.PlayMain();
        
        SelrolinGUIInterpolation.InterpolateGUI(MainMenu, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP, new Vector3(1,0,0), new Vector3(1,0,0), 2);
        CritterEscape.PlaySound(CritterEscape.InterLevelControl.sMain, Vector3.zero);
        yield return new WaitForSeconds(2);
        isLoadingMain = true;
        
        SetupLoadingScreen();
    }
    
    /// <summary>
    /// Creates a dimming background and a centred "loading" text on the tally layer. Each call adds
    /// two new sprites rather than reusing earlier ones.
    /// </summary>
    public void SetupLoadingScreen()
    {
        float screenX = Screen.width;
        float screenY = Screen.height;
        float centerX = screenX * 0.5f;
        float centerY = screenY * 0.5f;
        float aspectX = GUIAtlas.AspectMod.x;
        float aspectY = GUIAtlas.AspectMod.y;
        
        // Pushed after every Setup sprite, so, assuming layer order follows push order, it draws
        // over the whole tally screen.
        LoadingBG = new Sprite(mLoadingGraphicsAtlas);
        SpriteCollection.PushBack(mLoadingLayer, LoadingBG);
        LoadingBG.TexturePosition = new Rect(GUIAtlas.LoadingGraphicsAtlas_GRAPHIC_BlackSpace);
        LoadingBG.Alpha = 0;
        
        Loading = new Sprite(mLoadingTextAtlas);
        SpriteCollection.PushBack(mLoadingLayer, Loading);
        Loading.TexturePosition = new Rect(GUIAtlas.LoadingTextAtlas_TEXT_WhiteStrokedLoading);
        Loading.Alpha = 0;
        
        // The background covers the full screen. The text is centred by subtracting half its
        // aspect-scaled size from the centre.
        LoadingBG.ScreenPosition = new Rect (0, 0, screenX, screenY);
        Loading.ScreenPosition = new Rect(centerX - Loading.TexturePosition.width * aspectX * 0.5f, centerY - Loading.TexturePosition.height * aspectY * 0.5f, Loading.TexturePosition.width * aspectX, Loading.TexturePosition.height * aspectY);
        
        // Shown at once with no fade: 85% black behind fully opaque text.
        LoadingBG.Alpha = 0.85f;
        Loading.Alpha = 1;
    }
    
    /// <summary>
    /// Drives the entrance sequence from real time since the first call. Each step fires once, when
    /// its threshold is passed and its flag is still false. A long frame that crosses several
    /// thresholds fires all of them in the same call.
    /// </summary>
    public void HandleIntroAnimations()
    {
        // realtimeSinceStartup is unaffected by Time.timeScale, so the sequence runs even when
        // game time is paused or scaled.
        if (startTime == 0)
            startTime = Time.realtimeSinceStartup;
        
        float timeDifference = Time.realtimeSinceStartup - startTime;
        
        // At 0.1 s, the frame pieces slide in from off screen over 0.2 s.
        if (timeDifference > 0.1f && !a1)
        {
            a1 = true;
            // The interpolation runs from a zero offset to the full travel distance set up in
            // Redraw.
            SelrolinGUIInterpolation.InterpolateGUI(BGTopStretch, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(0, (GUIAtlas.LoadingTextAtlas_GRAPHIC_FrameTop.height + 40) * GUIAtlas.AspectMod.y,0), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(BGBottomStretch, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(0, -(GUIAtlas.LoadingTextAtlas_GRAPHIC_FrameBottom.height + 30) * GUIAtlas.AspectMod.y,0), 0.2f);
            
            SelrolinGUIInterpolation.InterpolateGUI(BGTop, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(0, (GUIAtlas.LoadingTextAtlas_GRAPHIC_FrameTop.height + 40) * GUIAtlas.AspectMod.y, 0), 0.2f);
            SelrolinGUIInterpolation.InterpolateGUI(BGBottom, SelrolinGUIInterpolation.ModTypes.POSITION, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(0, (GUIAtlas.LoadingTextAtlas_GRAPHIC_FrameBottom.height + 30) * -(GUIAtlas.AspectMod.y),0), 0.2f);

        }
        
        // At 0.3 s, the panel and illustration fade to full opacity while the covers fade only to
        // 0.3.
        if (timeDifference > 0.3f && !a2)
        {
            a2 = true;
            
            MainPanel.AnimateAlpha(1, 0.3f, SelrolinGUIInterpolation.InterpolationTypes.EASEIN);
            
            SelrolinGUIInterpolation.InterpolateGUI(PanelCoverBL, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0,0,0), new Vector3(0.3f,0,0), 0.3f);
            SelrolinGUIInterpolation.InterpolateGUI(PanelCoverBC, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0,0,0), new Vector3(0.3f,0,0), 0.3f);
            SelrolinGUIInterpolation.InterpolateGUI(PanelCoverBR, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0,0,0), new Vector3(0.3f,0,0), 0.3f);
            SelrolinGUIInterpolation.InterpolateGUI(PanelCoverBD, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0,0,0), new Vector3(0.3f,0,0), 0.3f);
            SelrolinGUIInterpolation.InterpolateGUI(PanelCoverLD, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0,0,0), new Vector3(0.3f,0,0), 0.3f);
            
            SelrolinGUIInterpolation.InterpolateGUI(Illustration, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(0,0,0), new Vector3(1,0,0), 0.3f);
        }
        
        //Level Text
        if (timeDifference > 0.5f && !a6)
        {
            // At 0.5 s, the level label fades in.
            a6 = true;
            LevelText.AnimateAlpha(1, 0.3f, SelrolinGUIInterpolation.InterpolationTypes.EASEIN);
        }
        
        //Crystals
        if (timeDifference > 0.6f && !a3)
        {
            // At 0.6 s, the crystal icon pops in elastically and the tally count-up starts.
            a3 = true;
            SelrolinGUIInterpolation.InterpolateGUI(CrystalImage, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.ELASTIC, new Vector3(0, 0, 0), new Vector3(1, 0, 0), 1.5f);
            ActivateUpdateCrystalText();
        }
        
        // The buttons grow from scale 0 to 1 at 1.0, 1.1 and 1.2 s: reload first, then main menu,
        // then continue.
        if (timeDifference > 1 && !a9)
        {
            a9 = true;
            SelrolinGUIInterpolation.InterpolateGUI(ReloadLevel, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.ELASTIC, new Vector3(0, 0, 0), new Vector3(1, 0, 0), 1.5f);
        }
        
        if (timeDifference > 1.1f && !a10)
        {
            a10 = true;
            SelrolinGUIInterpolation.InterpolateGUI(MainMenu, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.ELASTIC, new Vector3(0, 0, 0), new Vector3(1, 0, 0), 1.5f);
        }
        
        if (timeDifference > 1.2f && !a11)
        {
            a11 = true;
            SelrolinGUIInterpolation.InterpolateGUI(Continue, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.ELASTIC, new Vector3(0, 0, 0), new Vector3(1, 0, 0), 1.5f);
        }
        
        if (timeDifference > 1.8f && !a4)
        {
            a4 = true;
            // At 1.8 s, the heading shrinks from ten times its size to normal over 0.2 s.
            SelrolinGUIInterpolation.InterpolateGUI(Phrase, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(10, 0, 0), new Vector3(1, 0, 0), 0.2f);
        }
        
        if (timeDifference > 3 && !a12)
        {
            a12 = true;
            // At 3 s, after every animation has started, DoUpdate begins polling the mouse.
            isReadyToReceiveClicks = true;
        }
    }
}

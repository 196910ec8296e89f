/*
 * Runs the in-app crystal store screen. Setup builds every sprite and label on one sprite layer,
 * Redraw and UpdateIcons lay them out, and a coroutine started in Awake calls DoUpdate each frame
 * to read input and ease a horizontal carousel of four listings. The carousel position is one
 * shared static offset, TouchX: DoClick moves it while dragging, and DoUpdate snaps it to the
 * nearest multiple of Screen.width times dMod. A tap on the centred listing starts PurchaseItem,
 * whose callbacks credit crystals, refresh the counter and open a dialogue drawn in OnGUI. Setup
 * must run before any layout or input method, because they all dereference the static sprites it
 * creates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoreMenu : MonoBehaviour
{
    public static Sprite BG;
    public static Sprite ButtonBack;
    public static Sprite TitleStore;
    public static Sprite TitleCritter;
    public static Sprite TitleEscape;
    public static Sprite Loading;
    public static Sprite LoadingBG;
    public static Sprite LuminContainer;
    public static Sprite MobaCoinStore;
    public static TextLabel CurrencyCounter;
    public static TextLabel MobaCointer;
    public static Sprite HelpText;
    public static Dictionary<int, TextLabel> Prices;
    public static Dictionary<int, Sprite> Containers;
    public static Dictionary<int, Sprite> PriceContainers;
    public static StoreMenu StoreMenuInstance;
    /// <summary>
    /// Number of listings; it sizes the loops in Setup and UpdateIcons and the drag limits in
    /// DoClick, so the dictionaries always hold keys 0 to TotalPages-1.
    /// </summary>
    public static int TotalPages = 4;
    /// <summary>
    /// Index of the listing nearest the centre, recomputed from TouchX each frame; DoClick rounds
    /// it to pick which container a tap may purchase.
    /// </summary>
    public static float activePage = 0;

    /// <summary>
    /// Fraction of the screen width between neighbouring listings. At a width of 1000 the page
    /// stride is 450 pixels.
    /// </summary>
    public static float dMod = 0.45f;
    /// <summary>
    /// Horizontal scroll offset in pixels. At 0 listing 0 is centred, and at -k times the stride
    /// listing k is centred, so the value stays at or below zero except for a drag overshoot.
    /// </summary>
    public static float TouchX = 0;
    /// <summary>
    /// Sign of the last drag step: 1 when the finger moved left (TouchX decreasing), -1 when it
    /// moved right. DoUpdate uses it to choose which page to snap toward.
    /// </summary>
    public static float TouchXAccel = 0;
    /// <summary>
    /// Snap distance from the previous frame; when it is unchanged and nothing is held, DoUpdate
    /// skips the relayout.
    /// </summary>
    public static float lastDistance = 0;
    public static bool Holding = false;
    /// <summary>
    /// Seconds the pointer has been held. A drag only starts above 0.05, and a release only counts
    /// as a tap below 1.
    /// </summary>
    public static float HoldCounter = 0;
    public static float LastHoldTime = 0;

    /// <summary>
    /// The single layer Setup creates; ShowPurchaseDialogue adds its dimming overlay to this same
    /// layer later.
    /// </summary>
    public static int mLoadingLayer = 0;
    /// <summary>
    /// True while the dim overlay or a purchase is pending; it blocks dragging and listing taps in
    /// DoClick.
    /// </summary>
    public static bool ShowingErrorPanel;
    /// <summary>
    /// When true, DoUpdate skips DoClick entirely; each purchase callback clears it.
    /// </summary>
    public static bool IsMakingPurchase;
    protected bool a1 = false;
    protected bool a2 = false;
    protected bool a3 = false;
    protected bool showingHelp = false;
    protected float startTime;

    /// <summary>
    /// When true, neither a tap on the dialogue button nor AlertButtonCanceled closes the dialogue;
    /// it is set from ShowPurchaseDialogue's notSkippable argument.
    /// </summary>
    public static bool CannotSkipDialogue;
    /// <summary>
    /// Set by Setup so that Close can report how long the store was open.
    /// </summary>
    public static float TimeStarted;

    /// <summary>
    /// Builds the whole screen from scratch and returns the new layer index. It first removes all
    /// existing sprite layers, then loads the store background and three atlases whose paths
    /// include the current language. Each sprite is appended to the one layer before its texture
    /// region is set. It also creates one container, price panel and price label per listing, keyed
    /// 0 to TotalPages-1, and finally places the carousel and lays everything out.
    /// </summary>
    public static int Setup()
    {
        SpriteCollection.RemoveLayers();

        Material baseMat = Resources.Load("GUI/Materials/Backgrounds/mStoreBG") as Material;

        // Kept in a static field rather than a local, because ShowPurchaseDialogue builds its
        // overlay sprite from this atlas after Setup has returned.
        mTitleAtlas = Resources.Load("GUI/Materials/"+CritterEscape.CurrentLanguage+"/mTitleAtlas_"+CritterEscape.CurrentLanguage) as Material;
        Material mAboutAtlas = Resources.Load("GUI/Materials/" + CritterEscape.CurrentLanguage + "/mAboutAtlas_" + CritterEscape.CurrentLanguage) as Material;
        Material mMenuAtlas = Resources.Load("GUI/Materials/" + CritterEscape.CurrentLanguage + "/mStoreAtlas_" + CritterEscape.CurrentLanguage) as Material;

        int layer = SpriteCollection.AddLayer();
        mLoadingLayer = layer;
        // Clears any dialogue or purchase state left over from a previous visit, because these
        // flags are static.
        ShowingErrorPanel = false;
        IsMakingPurchase = false;


        BG = new Sprite(baseMat);
        SpriteCollection.PushBack(layer, BG);
        BG.TexturePosition = new Rect(0, 0, 1024, 1024);

        TitleStore = new Sprite(mTitleAtlas);
        SpriteCollection.PushBack(layer, TitleStore);
        TitleStore.TexturePosition = new Rect(GUIAtlas.TitleAtlas_TEXT_Store);

        TitleCritter = new Sprite(mTitleAtlas);
        SpriteCollection.PushBack(layer, TitleCritter);
        TitleCritter.TexturePosition = new Rect(GUIAtlas.TitleAtlas_TEXT_CritterTitle);

        TitleEscape = new Sprite(mTitleAtlas);
        SpriteCollection.PushBack(layer, TitleEscape);
        TitleEscape.TexturePosition = new Rect(GUIAtlas.TitleAtlas_TEXT_EscapeTitle);

        LuminContainer = new Sprite(mAboutAtlas);
        SpriteCollection.PushBack(layer, LuminContainer);
        LuminContainer.TexturePosition = GUIAtlas.AboutAtlas_GRAPHIC_CrystalBGPanel;

        CurrencyCounter = new TextLabel(layer, mTitleAtlas, GUIAtlas.TitleAtlas_NUMBERS_Teal);
        // The counter text is the crystal count prefixed with "P"; UpdateCurrencyCounter rebuilds
        // it the same way.
        CurrencyCounter.SetText("P"+CritterEscape.PlayerCrystals.ToString());

        Containers = new Dictionary<int, Sprite>();
        PriceContainers = new Dictionary<int, Sprite>();
        Prices = new Dictionary<int, TextLabel>();

        for(int i = 0; i < TotalPages; i++)
        {
            Sprite cont = new Sprite(mMenuAtlas);
            SpriteCollection.PushBack(layer, cont);
            // Index 0 and any index not listed fall to the default art. Indexes 1 to 3 get the 25,
            // 100 and 500 graphics in ascending order.
            switch(i)
                {
                case 3:
                    cont.TexturePosition = new Rect(GUIAtlas.StoreAtlas_GRAPHIC_StoreButton500);
                    break;
                case 2:
                    cont.TexturePosition = new Rect(GUIAtlas.StoreAtlas_GRAPHIC_StoreButton100);
                    break;
                case 1:
                    cont.TexturePosition = new Rect(GUIAtlas.StoreAtlas_GRAPHIC_StoreButton25);
                    break;
                default:
                    cont.TexturePosition = new Rect(GUIAtlas.StoreAtlas_GRAPHIC_StoreButton10);
                    break;
                }
            Containers.Add(i, cont);

            Sprite priceCont = new Sprite(mAboutAtlas);
            SpriteCollection.PushBack(layer, priceCont);
            priceCont.TexturePosition = new Rect(GUIAtlas.AboutAtlas_GRAPHIC_CrystalBGPanel);
            // Price panels are drawn 30% larger than the same graphic used for LuminContainer.
            priceCont.Scale = 1.3f;
            PriceContainers.Add(i, priceCont);

            TextLabel text = new TextLabel(layer, mTitleAtlas, GUIAtlas.TitleAtlas_NUMBERS_BlueGradient);
            text.Kerning = -2;
            // Price lookups are 1-based, so dictionary key i shows the price of listing i+1.
            text.SetText(StoreMenu.GetPriceForListing(i+1));
            Prices.Add(i, text);
        }

        ButtonBack = new Sprite(mTitleAtlas);
        SpriteCollection.PushBack(layer, ButtonBack);
        ButtonBack.TexturePosition = new Rect(GUIAtlas.TitleAtlas_GRAPHIC_BackButton);

        HelpText = new Sprite(mTitleAtlas);
        SpriteCollection.PushBack(layer, HelpText);
        HelpText.TexturePosition = new Rect(GUIAtlas.TitleAtlas_TEXT_TheseCrystalsFromPauseMenu);


        TimeStarted = Time.time;
        // Starts one stride to the left, which centres listing 1. At width 1000, TouchX is -450
        // and the offset for i = 1 in UpdateIcons becomes 0. The next DoUpdate recomputes
        // activePage as round(450/450) = 1.
        TouchX = -Screen.width * dMod; // snap to center
        activePage = Mathf.Round(Mathf.Abs(TouchX) / Screen.width);
        Holding = false;
        Redraw(Screen.width, Screen.height);

        return layer;
    }

    /// <summary>
    /// Places the static, non-scrolling elements in pixel coordinates with y growing downward,
    /// scaling each texture size by GUIAtlas.AspectMod. LuminContainer is centred horizontally and
    /// sits 20 scaled units above the bottom edge. The back button is centred 65 scaled units in
    /// from the lower-left corner, and the two title words sit 20 units either side of the middle.
    /// It then calls UpdateIcons and UpdateCurrencyCounter so the carousel and counter match the
    /// new size.
    /// </summary>
    public static void Redraw(int screenWidth, int screenHeight)
    {
        float w = screenWidth;
        float h = screenHeight;
        float xmid = w * 0.5f;

        float aspectModX = GUIAtlas.AspectMod.x;
        float aspectModY = GUIAtlas.AspectMod.y;

        BG.ScreenPosition = new Rect(0, 0, screenWidth, screenHeight);

        LuminContainer.ScreenPosition = new Rect(xmid - LuminContainer.TexturePosition.width*0.5f*aspectModX, h - (LuminContainer.TexturePosition.height + 20) * aspectModY,
                                             LuminContainer.TexturePosition.width * aspectModX, LuminContainer.TexturePosition.height * aspectModY);

        ButtonBack.ScreenPosition = new Rect((65 - ButtonBack.TexturePosition.width * 0.5f) * aspectModX, h - (65 + ButtonBack.TexturePosition.height * 0.5f) * aspectModY,
                                             ButtonBack.TexturePosition.width * aspectModX, ButtonBack.TexturePosition.height * aspectModY);

        TitleCritter.ScreenPosition = new Rect(xmid - (TitleCritter.TexturePosition.width + 20) * aspectModX, 25 * aspectModY,
                                             TitleCritter.TexturePosition.width * aspectModX, TitleCritter.TexturePosition.height * aspectModY);

        TitleEscape.ScreenPosition = new Rect(xmid + (20) * aspectModX, 25 * aspectModY,
                                             TitleEscape.TexturePosition.width * aspectModX, TitleEscape.TexturePosition.height * aspectModY);

        TitleStore.ScreenPosition = new Rect(xmid + (280) * aspectModX, (10) * aspectModY,
                                             TitleStore.TexturePosition.width * aspectModX, TitleStore.TexturePosition.height * aspectModY);

        // Reset here and recomputed by UpdateIcons, which runs next.
        buttonRect = new Rect(0,0,0,0);

        HelpText.ScreenPosition = new Rect(xmid - HelpText.TexturePosition.width * 0.5f * aspectModX, (150) * aspectModY,
                                              HelpText.TexturePosition.width * aspectModX, HelpText.TexturePosition.height * aspectModY);

        UpdateIcons();
        UpdateCurrencyCounter();
    }

    /// <summary>
    /// Lays out the carousel from TouchX and also recomputes the alert window rectangles. Listing i
    /// is shifted by TouchX plus i strides, so only the listing with a shift near zero sits
    /// centred. Its opacity falls by 1.5 for each screen width of shift.
    /// </summary>
    public static void UpdateIcons()
    {
        float w = Screen.width;
        float dx = w * dMod;
        float h = Screen.height;
        float xmid = w * 0.5f;
        float windowWidth = w / 3;
        float windowHeight = h * 0.5f;

        float aspectModX = GUIAtlas.AspectMod.x;
        float aspectModY = GUIAtlas.AspectMod.y;

        // The alert window is a third of the screen wide, centred, starting at 3/8 of the height
        // and a quarter of the height tall. At 1000x800 it is (333, 300, 333, 200), with the
        // button at (417, 450, 167, 40) and the label at (367, 350, 267, 150).
        windowRect = new Rect(xmid - windowWidth*0.5f, windowHeight - windowHeight * 0.25f, windowWidth, windowHeight * 0.5f);
        buttonRect = new Rect(windowRect.width * 0.5f - windowRect.width * 0.25f + windowRect.x, windowRect.height - windowRect.height * 0.20f - 10f + windowRect.y,
                               windowRect.width * 0.5f, windowRect.height * 0.20f);
        labelRect = new Rect(windowRect.x + windowRect.width * 0.1f, windowRect.y + 50, windowRect.width * 0.8f, windowRect.height - 10f - buttonRect.height);

        for(int i = 0; i < TotalPages; i++)
        {
            float shift = TouchX + dx*i;
            // The price label is centred on the page and pushed down by 200 scaled units; the zero
            // width and height let SetPosition size the label itself.
            Prices[i].SetPosition(new Rect(shift + xmid - Prices[i].TotalWidth*0.5f*aspectModX, (h*0.5f) - ((Prices[i].TotalHeight * 0.5f) - 200) * aspectModY, 0, 0));
            Containers[i].ScreenPosition = new Rect(shift + xmid - Containers[i].TexturePosition.width * aspectModX * 0.5f, h * 0.5f - ((Containers[i].TexturePosition.height - 75) * aspectModY * 0.5f), Containers[i].TexturePosition.width * aspectModX, Containers[i].TexturePosition.height * aspectModY);
            // The price panel sits below the container, offset by half of 400 scaled units.
            PriceContainers[i].ScreenPosition = new Rect(shift + xmid - PriceContainers[i].TexturePosition.width * aspectModX * 0.5f, h * 0.5f - ((PriceContainers[i].TexturePosition.height - 400) * aspectModY * 0.5f), PriceContainers[i].TexturePosition.width * aspectModX, PriceContainers[i].TexturePosition.height * aspectModY);

            // Fade placement and alpha of pages not in focus
            float alpha = 1.0f - Mathf.Abs(shift / Screen.width) * 1.5f;
            float toAlpha = alpha;
            if (alpha < 0.2f) alpha = 0.2f;
            Prices[i].SetAlpha(toAlpha);
            Containers[i].Alpha = alpha;
            PriceContainers[i].Alpha = alpha;
        }
    }


    /// <summary>
    /// Rewrites the counter text from the current crystal count and re-centres it, because the
    /// width changes with the number of digits. It is placed 27 scaled units above its own height
    /// from the bottom.
    /// </summary>
    public static void UpdateCurrencyCounter()
    {
        CurrencyCounter.SetText("P" + CritterEscape.PlayerCrystals.ToString());
        CurrencyCounter.SetPosition(new Rect(Screen.width * 0.5f - CurrencyCounter.TotalWidth * 0.5f * GUIAtlas.AspectMod.x, Screen.height - (CurrencyCounter.TotalHeight + 27) * GUIAtlas.AspectMod.y,0,0));
    }

    /// <summary>
    /// Drops the overlay reference, removes every sprite layer, and reports the seconds elapsed
    /// since Setup as an analytics event.
    /// </summary>
    public static void Close()
    {
        LoadingBG = null;
        SpriteCollection.RemoveLayers();
        CritterEscape.TrackEvent("Time Logged In Store", Time.time - TimeStarted, true);
        Debug.Log("StoreMenu was closed");
    }

    /// <summary>
    /// Puts the carousel back on listing 0 with no offset. Unlike Setup, it does not relayout the
    /// sprites.
    /// </summary>
    public static void ResetPositions()
    {
        activePage = 0;
        TouchX = 0;
    }

    /// <summary>
    /// Press position of the current gesture, in GUI coordinates with the origin at top-left.
    /// </summary>
    protected Vector2 mouseDown;
    protected Vector2 mouseUp;
    /// <summary>
    /// Pointer position from the previous frame; DoClick subtracts it to get the per-frame drag
    /// step.
    /// </summary>
    protected Vector2 mouseHold;
    protected bool mouseDownLastFrame = false;
    protected bool mouseDownThisFrame = false;
    public static bool ReturnToPauseMenu = false;
	public static bool ReturnToCustomizationMenu = false;

    private static Material mTitleAtlas;

    /// <summary>
    /// Registers the instance and starts the per-frame loop. lastTime is seeded so that the first
    /// snap step in DoUpdate uses a short elapsed time instead of the whole time since startup.
    /// </summary>
    void Awake()
    {
        StoreMenuInstance = this;
        startTime = 0;
        StartCoroutine(CoroutineUpdate());
        lastTime = Time.realtimeSinceStartup;
    }

    // Use this for initialization
    void Start()
    {
    }

    void OnDestroy()
    {
        Debug.Log("StoreMenu Instance was destroyed");
    }

    /// <summary>
    /// Static gate for the counter animation. The purchase handlers only animate when it is already
    /// true and then set it true, so the first purchase after load does not animate and later ones
    /// do.
    /// </summary>
    public static bool AnimateCurrency = false;
    protected float lastTime;
    /// <summary>
    /// Scales the counter to 2 and fades it to 0 over 0.5 seconds, then waits 0.6 seconds of real
    /// time before restoring scale 1 and full opacity. It clears AnimateCurrency synchronously
    /// before its first yield, so the handler that started it sets the flag back to true right
    /// after.
    /// </summary>
    IEnumerator AnimateCurrencyCounter()
    {
        AnimateCurrency = false;
        CurrencyCounter.AnimateScale(2.0f, 0.5f, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT);
        CurrencyCounter.AnimateAlpha(0.0f, 0.5f, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT);
        float start = Time.realtimeSinceStartup;
        float dif = Time.realtimeSinceStartup - start;
        while (dif < 0.5f + 0.1f) // time required to execute the fade/scale duration (0.5), plus any leniency (0.1)
        {
            dif = Time.realtimeSinceStartup - start;
            yield return null;
        }
        CurrencyCounter.SetScale(1);
        CurrencyCounter.SetAlpha(1);
    }

    /// <summary>
    /// Shows a skippable failure dialogue and releases the purchase lock. The error text is not
    /// displayed.
    /// </summary>
    public void OnPurchaseCancelled(string error)
    {
        ShowPurchaseDialogue("Sorry...", "Purchase cancelled");
        IsMakingPurchase = false;
        CannotSkipDialogue = false;
    }

    public void OnPurchaseFailed(string error)
    {
        ShowPurchaseDialogue("Sorry...", "Purchase failed");
        IsMakingPurchase = false;
        CannotSkipDialogue = false;
    }

    /// <summary>
    /// Logs and tracks the product, shows a confirmation dialogue, and adds the crystal amount
    /// matching the product id to PlayerCrystalsPurchased. An unknown id adds 0. It then refreshes
    /// the counter, possibly animates it, and releases the purchase lock and the unskippable flag.
    /// </summary>
    public void OnPurchaseSucceeded(string productIdentifier, int quantity)
    {
        Debug.Log("Purchased productId: " + productIdentifier + "    quantity: " + quantity);

        CritterEscape.TrackEvent("Purchased[iOS - Crystal]: " + productIdentifier, true);
        CritterEscape.TrackEvent("Purchased: " + productIdentifier, true);

        ShowPurchaseDialogue("Congratulations!", "You have purchased " + StoreMenu.GetNameForListing(productIdentifier));

        int amount = 0;
        switch (productIdentifier)
        {
            case "200crystals":
                amount = 200;
                break;
            case "500crystals":
                amount = 500;
                break;
            case "2000crystals":
                amount = 2000;
                break;
            case "5000crystals":
                amount = 5000;
                break;
            default:
                break;
        }

        CritterEscape.PlayerCrystalsPurchased += amount;

        UpdateCurrencyCounter();
        if (AnimateCurrency) {
            StartCoroutine("AnimateCurrencyCounter");
        }
        AnimateCurrency = true;

        IsMakingPurchase = false;
        CannotSkipDialogue = false;
    }

    /// <summary>
    /// Performs the same crediting and dialogue steps as OnPurchaseSucceeded, but takes a receipt
    /// argument, which it does not use.
    /// </summary>
    public void OnPurchaseCompleted(string productIdentifier, string receipt, int quantity)
    {
        Debug.Log("Purchase completed    productId: " + productIdentifier + "    quantity: " + quantity);

        CritterEscape.TrackEvent("Purchased[iOS - Crystal]: " + productIdentifier, true);
        CritterEscape.TrackEvent("Purchased: " + productIdentifier, true);

        ShowPurchaseDialogue("Congratulations", "You have purchased " + StoreMenu.GetNameForListing(productIdentifier));

        int amount = 0;
        switch (productIdentifier)
        {
            case "200crystals":
                amount = 200;
                break;
            case "500crystals":
                amount = 500;
                break;
            case "2000crystals":
                amount = 2000;
                break;
            case "5000crystals":
                amount = 5000;
                break;
            default:
                break;
        }

        CritterEscape.PlayerCrystalsPurchased += amount;

        UpdateCurrencyCounter();
        if (AnimateCurrency) {
            StartCoroutine("AnimateCurrencyCounter");
        }
        AnimateCurrency = true;

        IsMakingPurchase = false;
        CannotSkipDialogue = false;
    }

    // ============================= ALERT VIEW ========================================= //

    private static bool confirmationWindow = false;
    /// <summary>
    /// Window, button and label rectangles for the alert; UpdateIcons sets them, and OnGUI
    /// recomputes buttonRect each GUI pass.
    /// </summary>
    private static Rect windowRect;
    private static Rect buttonRect;
    private static Rect labelRect;
    private static string labelText;
    private static string windowText;
    /// <summary>
    /// Records whether the dialogue was already open when the current press began. This stops a
    /// press that opened nothing from closing it, and stops a press that started on the dialogue
    /// from buying.
    /// </summary>
    private static bool windowWasOpen = false;

    /// <summary>
    /// Closes the dialogue only if it may be skipped and both the press and the release fall inside
    /// the Okay button. The window ID is ignored. Zeroing buttonRect stops a later release from
    /// matching it again.
    /// </summary>
    void AlertButtonClicked(int windowID)
    {
        if (!CannotSkipDialogue && confirmationWindow && buttonRect.Contains(mouseDown) && buttonRect.Contains(mouseUp) && windowWasOpen)
        {
            ShowingErrorPanel = false;
            confirmationWindow = false;
            if (LoadingBG != null) LoadingBG.Alpha = 0;
            buttonRect = new Rect(0, 0, 0, 0);
        }
    }

    /// <summary>
    /// Hides the overlay without touching confirmationWindow, so any text window stays open.
    /// </summary>
    void AlertButtonCanceled()
    {
        if (!CannotSkipDialogue)
        {
            ShowingErrorPanel = false;
            if (LoadingBG != null) LoadingBG.Alpha = 0;
        }
    }

    public static void ShowPurchaseDialogue(string title, string msg)
    {
        // Skippable by default, so a tap on Okay can dismiss it.
        ShowPurchaseDialogue(title, msg, false); // default is to be skippable
    }

    /// <summary>
    /// A "Processing" title only dims the screen: it sets no text and opens no window, which suits
    /// a wait state. Any previous overlay sprite is removed before a new one is appended to the
    /// loading layer, so repeated calls leave just one overlay at 85% black.
    /// </summary>
    public static void ShowPurchaseDialogue(string title, string msg, bool notSkippable)
    {
        if (title != "Processing")
        {
            labelText = msg;
            windowText = title;
            confirmationWindow = true;
        }
        ShowingErrorPanel = true;
        CannotSkipDialogue = notSkippable;
        if (LoadingBG != null) SpriteCollection.Remove(mLoadingLayer, LoadingBG);
        LoadingBG = null;
        if (LoadingBG == null)
        {
            LoadingBG = new Sprite(mTitleAtlas);
            SpriteCollection.PushBack(mLoadingLayer, LoadingBG);
        }
        LoadingBG.TexturePosition = new Rect(GUIAtlas.TitleAtlas_GRAPHIC_BlackSpace);
        LoadingBG.ScreenPosition = new Rect(0, 0, Screen.width, Screen.height);
        LoadingBG.Alpha = 0.85f;
    }

    //====================================== MAIN CORE ====================================== //

    IEnumerator CoroutineUpdate()
    {
        while(true)
        {
            yield return new WaitForEndOfFrame();
            DoUpdate();
            HandleIntroAnimations();
        }
    }

    /// <summary>
    /// Draws the alert with Unity's immediate-mode GUI while confirmationWindow is set. The window
    /// height is forced to 200 and the button rectangle is rebuilt from the window's returned
    /// position. The GUI.Button result is ignored; the click is detected in DoClick from raw
    /// pointer positions.
    /// </summary>
    void OnGUI()
    {
        //pay no attention to the muscles behind the curtain
        if (confirmationWindow)
        {
            if (GUI.skin.customStyles.Length > 0)
            {
                GUI.skin.customStyles[0].wordWrap = true;
                GUI.skin.GetStyle("Label").alignment = TextAnchor.UpperCenter;
            }
            windowRect.height = 200;
            windowRect = GUI.Window(0, windowRect, AlertButtonClicked, windowText);
            GUI.Label(labelRect, labelText);
            buttonRect = new Rect(windowRect.width * 0.5f - windowRect.width * 0.25f + windowRect.x, windowRect.height - windowRect.height * 0.20f - 10f + windowRect.y,
                                   windowRect.width * 0.5f, windowRect.height * 0.20f);
            GUI.Button(buttonRect, "Okay");
        }
    }

    /// <summary>
    /// Escape triggers the back transition and skips the rest of the frame, as does the Menu key.
    /// </summary>
    void DoUpdate()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            StartCoroutine("BackHit");
            return;
        }
        if (Input.GetKeyDown(KeyCode.Menu))
        {
            return;
        }
        mouseDownThisFrame = Input.GetMouseButton(0);
        if (!IsMakingPurchase) DoClick();
        mouseDownLastFrame = mouseDownThisFrame;

        
        // The leftover distance to the next page toward zero. At stride 450, a TouchX of -500
        // gives 50, which pulls it back to -450. A positive overshoot of 100 gives -100, which
        // pulls it to 0.
        float dist = -TouchX % (Screen.width*dMod);
        // After a leftward drag past 20% of a page, and unless already on the last page, the
        // target flips forward. At -560 the distance of 110 becomes -340, aiming at -900.
        if (dist > (Screen.width*dMod)*0.2f && TouchXAccel > 0 && TouchX > (TotalPages-1) * -(Screen.width * dMod)) dist = ((Screen.width * dMod) - dist) * -1;
        // After a rightward drag, a position past 80% of a page still snaps forward. At -850 the
        // distance of 400 becomes -50.
        if (dist > (Screen.width * dMod) * 0.8f && TouchXAccel < 0) dist = ((Screen.width * dMod) - dist) * -1;
        // Drag limits keep TouchX between 0.48 strides and -3.48 strides, so the rounded page
        // stays within 0 to 3.
        activePage = Mathf.Round(Mathf.Abs(TouchX) / (Screen.width * dMod));
        if (!Holding)
        {
            // Closes the gap in proportion to real elapsed time. At 60 frames per second each
            // frame covers about 8% of the remaining distance, and within a pixel the position
            // snaps exactly onto the page.
            TouchX += dist * (Time.realtimeSinceStartup - lastTime)*5;

            if (Mathf.Abs(dist) < 1)
                TouchX = Mathf.Round(TouchX / (Screen.width * dMod)) * (Screen.width * dMod);
        }
        if(Holding || dist != lastDistance)
            UpdateIcons();

        lastTime = Time.realtimeSinceStartup;
        lastDistance = dist;
    }

    /// <summary>
    /// Tracks one pointer in GUI coordinates (y flipped from Input.mousePosition). While held it
    /// drags the carousel, clamped to 0.48 of a stride past either end. On release, a press held
    /// under one second counts as a tap: on the back button, on the centred container to buy it, or
    /// on the dialogue's Okay button to dismiss it.
    /// </summary>
    public void DoClick()
    {
        float x = Input.mousePosition.x;
        float y = Screen.height - Input.mousePosition.y;
        if (mouseDownLastFrame && mouseDownThisFrame)
        {
            if (ShowingErrorPanel == false)
            {
                if (HoldCounter > 0.05f)
                {
                    float dx = Screen.width*dMod;
                    float distance = mouseHold.x - x;
                    TouchX -= distance;
                    if (TouchX > dx * 0.48f)
                        TouchX = dx * 0.48f;
                    if (TouchX < (TotalPages - 0.52f) * dx * -1)
                        TouchX = (TotalPages - 0.52f) * dx * -1;

                    if (distance > 0) TouchXAccel = 1;
                    if (distance < 0) TouchXAccel = -1;

                    Holding = true;
                }
                // Time since the last hold update or release is added each held frame.
                HoldCounter += Time.realtimeSinceStartup - LastHoldTime;
                LastHoldTime = Time.realtimeSinceStartup;
            }
        }
        else
        {
            HoldCounter = 0;
            Holding = false;
        }
        if (mouseDownLastFrame == false && mouseDownThisFrame == true)
        {
            mouseHold = new Vector2(x, y);
            mouseDown = new Vector2(x, y);

            if (confirmationWindow)
            {
                windowWasOpen = true;
            }
            else
            {
                windowWasOpen = false;
            }
        }

        if (mouseDownLastFrame == true && mouseDownThisFrame == false)
        {
            LastHoldTime = Time.realtimeSinceStartup;
            mouseUp = new Vector2(x, y);
            // Longer holds are treated as drags and trigger nothing on release.
            if (HoldCounter < 1)
            {
                if (ShowingErrorPanel == false && !confirmationWindow)
                {
                    if (ButtonBack.ScreenPosition.Contains(mouseDown) && ButtonBack.ScreenPosition.Contains(mouseUp))
                    {
                        StartCoroutine("BackHit");
                    }
                    else
                    {
                        // Only the centred listing can be bought. Purchase ids are 1-based, hence
                        // page + 1.
                        int page = (int)Mathf.Round(activePage);
                        if (Containers[page].ScreenPosition.Contains(mouseDown))
                        {
                            if (Containers[page].ScreenPosition.Contains(mouseUp) && !windowWasOpen)
                            {
                                ShowingErrorPanel = true;
                                StartCoroutine(PurchaseItem(page + 1));
                            }
                        }
                    }
                }
                else if (!CannotSkipDialogue && confirmationWindow && buttonRect.Contains(mouseDown) && windowWasOpen)
                {
                    AlertButtonClicked(0);
                    ShowingErrorPanel = false;

                    if (LoadingBG != null) LoadingBG.Alpha = 0;
                    buttonRect = new Rect(0, 0, 0, 0);
                }
            }
        }
        // Updated every frame so that the next drag step is measured from this frame's position.
        mouseHold = new Vector2(x, y);
    }

    /// <summary>
    /// Plays a press animation and click sound, then waits 0.4 seconds of real time, which runs
    /// even when Time.timeScale is zero. It then returns to the pause menu or customization menu if
    /// either flag was set, clearing that flag, or otherwise to the start menu.
    /// </summary>
    IEnumerator BackHit()
    {
        SelrolinGUIInterpolation.InterpolateGUI(ButtonBack, SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP, new Vector3(1f, 0, 0), new Vector3(1f, 0, 0), 2f);
        CritterEscape.PlaySound(CritterEscape.sClick, Vector3.zero);

        float start = UnityEngine.Time.realtimeSinceStartup;
        while (UnityEngine.Time.realtimeSinceStartup - start < 0.4f)
        {
            yield return null;
        }

		if(ReturnToPauseMenu)
		{
			ReturnToPauseMenu = false;
			CritterEscape.DisplayMenu("PauseMenu");
		} else if(ReturnToCustomizationMenu) {
			ReturnToCustomizationMenu = false;
			CritterEscape.DisplayMenu("CustomizationMenu");
		} else {
	        CritterEscape.DisplayMenu("StartMenu");
		}
    }

    /// <summary>
    /// Records the time of the first call and sets a1 once 0.1 seconds have passed.
    /// </summary>
    public void HandleIntroAnimations()
    {
        if (startTime == 0)
        {
            startTime = Time.realtimeSinceStartup;
        }
        float diff = Time.realtimeSinceStartup - startTime;

        if (diff > 0.1f && a1 == false)
        {
            a1 = true;
        }
    }

    /// <summary>
    /// Animates the tapped container and plays the purchase sound. It then replaces the manager's
    /// three static callbacks with handlers on this instance, overwriting any earlier ones, and
    /// requests the product for the 1-based listing. The success callback always reports a quantity
    /// of 1.
    /// </summary>
    IEnumerator PurchaseItem(int containerID)
    {
        SelrolinGUIInterpolation.InterpolateGUI(Containers[containerID - 1], SelrolinGUIInterpolation.ModTypes.SCALE, SelrolinGUIInterpolation.InterpolationTypes.SHORTTHUMP, new Vector3(1f, 0, 0), new Vector3(1f, 0, 0), 2f);
        CritterEscape.PlaySound(CritterEscape.sPurchase, Vector3.zero);

        InAppPurchaseManager.OnPurchaseSucceeded = (string id) => { OnPurchaseSucceeded(id, 1); };
        InAppPurchaseManager.OnPurchaseCancelled = (string error) => { OnPurchaseCancelled(error); };
        InAppPurchaseManager.OnPurchaseFailed = (string error) => { OnPurchaseFailed(error); };
        InAppPurchaseManager.RequestPurchase(StoreMenu.GetProductIdForListing(containerID), "", "", "", "com.torlanex.critterescape", 1);
        yield return null;
    }

    /// <summary>
    /// Listings 1 to 4 map to 200, 500, 2000 and 5000 crystals; any other id falls back to listing
    /// 1's value.
    /// </summary>
    public static string GetAmountForListing(int id)
    {
        switch (id)
        {
            case 1:
                return "200";
            case 2:
                return "500";
            case 3:
                return "2000";
            case 4:
                return "5000";
            default:
                return "200";
        }
    }

    /// <summary>
    /// Maps a product id back to a display name, and returns "item" for any id not listed.
    /// </summary>
    public static string GetNameForListing(string productId)
    {
        switch(productId)
        {
            case "200crystals":
                return "200 Crystals";
            case "500crystals":
                return "500 Crystals";
            case "2000crystals":
                return "2000 Crystals";
            case "5000crystals":
                return "5000 Crystals";
            default:
                return "item";
        }
    }

    public static string GetNameForId(int id)
    {
        switch (id)
        {
            case 1:
                return "200 Crystals";
            case 2:
                return "500 Crystals";
            case 3:
                return "2000 Crystals";
            case 4:
                return "5000 Crystals";
            default:
                return "item";
        }
    }

    public static int GetIntAmountForListing(int id)
    {
        switch (id)
        {
            case 1:
                return 200;
            case 2:
                return 500;
            case 3:
                return 2000;
            case 4:
                return 5000;
            default:
                return 200;
        }
    }

    public static string GetProductIdForListing(int id)
    {
        switch (id)
        {
            case 1:
                return "200crystals";
            case 2:
                return "500crystals";
            case 3:
                return "2000crystals";
            case 4:
                return "5000crystals";
            default:
                return "200crystals";
        }
    }

    /// <summary>
    /// Uses the 10, 25, 100 and 500 sequence of the container graphics, by listing position.
    /// Unknown ids fall back to the first.
    /// </summary>
    public static string GetMobageProductId(int id)
    {
        switch (id)
        {
            case 1:
                return "pwr10";
            case 2:
                return "pwr25";
            case 3:
                return "pwr100";
            case 4:
                return "pwr500";
            default:
                return "pwr10";
        }
    }

    /// <summary>
    /// Fixed display prices for listings 1 to 4; any other id shows "--".
    /// </summary>
    public static string GetDefaultPriceForListing(int id)
    {
        switch (id)
        {
            case 1:
                return "$0.99";
            case 2:
                return "$1.99";
            case 3:
                return "$4.99";
            case 4:
                return "$9.99";
            default:
                return "--";
        }
    }

    /// <summary>
    /// Currently returns the fixed default price; Setup calls this to fill the price labels.
    /// </summary>
    public static string GetPriceForListing(int id)
    {
        return GetDefaultPriceForListing(id);
    }
}

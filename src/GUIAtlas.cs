/*
 * Holds the source rectangle, in atlas pixels, of every GUI element, one group of public static
 * fields per atlas, each field named with its atlas as the prefix before the first underscore. A
 * screen sets one of these as a Sprite's TexturePosition and multiplies its width and height by
 * AspectMod to get the size on screen. Glyph tables come from Font and 9-slice tables from
 * NineSlice while the static fields initialise; both use only their arguments. Program.AtlasName
 * finds a sprite's field by comparing rects by value, and uses the prefix to choose between
 * atlases that share a rect, such as the two CritterTitle fields at (0, 0, 280, 120).
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Texture-atlas coordinates of every GUI element, in atlas pixels (each atlas a 2048 x 2048 sheet),
/// laid out for a 960 x 640 screen; no two rects of one atlas overlap. The art itself is a blank
/// placeholder: only these rects are real.
/// </summary>
public static class GUIAtlas
{
	// Screen size against the base resolution; the game manager sets them at start.
	public static Vector2 AspectMod = new Vector2(1, 1);
	/// <summary>
	/// Copy of AspectMod.y, set at the same time by CritterEscape.Awake; on a 1920 x 1280 screen
	/// both factors are 2.
	/// </summary>
	public static float AspectY = 1;

	// TitleAtlas: title screen, store and chapter/level select
	public static Rect TitleAtlas_TEXT_CritterTitle = new Rect(0, 0, 280, 120);
	/// <summary>
	/// Rects sit left to right with a 2-pixel gap, and a new row starts 2 pixels below the tallest
	/// rect of the last one: CritterTitle ends at 280, so EscapeTitle starts at 282; the first row
	/// is 120 high, so the second starts at y 122.
	/// </summary>
	public static Rect TitleAtlas_TEXT_EscapeTitle = new Rect(282, 0, 260, 120);
	public static Rect TitleAtlas_TEXT_PlayButton = new Rect(544, 0, 240, 110);
	public static Rect TitleAtlas_TEXT_Store = new Rect(786, 0, 170, 70);
	public static Rect TitleAtlas_TEXT_TheseCrystalsFromPauseMenu = new Rect(958, 0, 500, 60);
	public static Rect TitleAtlas_GRAPHIC_GearButton = new Rect(1460, 0, 110, 110);
	public static Rect TitleAtlas_GRAPHIC_InfoButton = new Rect(1572, 0, 100, 100);
	public static Rect TitleAtlas_GRAPHIC_MediaButton = new Rect(1674, 0, 100, 100);
	public static Rect TitleAtlas_GRAPHIC_SettingsButton = new Rect(1776, 0, 100, 100);
	public static Rect TitleAtlas_GRAPHIC_CrystalButton = new Rect(1878, 0, 100, 100);
	public static Rect TitleAtlas_GRAPHIC_BackButton = new Rect(0, 122, 100, 100);
	public static Rect TitleAtlas_GRAPHIC_RightCornerSplat = new Rect(102, 122, 200, 200);
	public static Rect TitleAtlas_GRAPHIC_AdExclamation = new Rect(304, 122, 50, 60);
	public static Rect TitleAtlas_GRAPHIC_ChapterButton = new Rect(356, 122, 140, 140);
	public static Rect TitleAtlas_GRAPHIC_LevelButton = new Rect(498, 122, 80, 80);
	public static Rect TitleAtlas_GRAPHIC_WhiteSpace = new Rect(580, 122, 32, 32);
	public static Rect TitleAtlas_GRAPHIC_BlackSpace = new Rect(614, 122, 32, 32);
	/// <summary>
	/// The 13 glyphs run from 648: the ten digits at 28 each, then '$' at 928, then '.' and '-' at
	/// 14 each, ending at 984. The Teal table starts 2 pixels later, at 986.
	/// </summary>
	public static Dictionary<char, Rect> TitleAtlas_NUMBERS_BlueGradient = Font("0123456789$.-", ".-", 648, 122, 28, 40);
	/// <summary>
	/// Eleven full-width glyphs of 28, from 986 to 1294.
	/// </summary>
	public static Dictionary<char, Rect> TitleAtlas_NUMBERS_Teal = Font("0123456789P", "", 986, 122, 28, 40);

	// AboutAtlas: about page
	public static Rect AboutAtlas_TEXT_CritterTitle = new Rect(0, 0, 280, 120);
	public static Rect AboutAtlas_TEXT_EscapeTitle = new Rect(282, 0, 260, 120);
	public static Rect AboutAtlas_TEXT_AboutHeading = new Rect(544, 0, 260, 60);
	public static Rect AboutAtlas_TEXT_ByPurchasingYouAgree = new Rect(806, 0, 460, 50);
	public static Rect AboutAtlas_TEXT_TermsOfService = new Rect(1268, 0, 440, 50);
	public static Rect AboutAtlas_TEXT_EulaButton = new Rect(1710, 0, 260, 56);
	public static Rect AboutAtlas_TEXT_PrivacyPolicyButton = new Rect(0, 122, 260, 56);
	public static Rect AboutAtlas_TEXT_TappingWillExitGame = new Rect(262, 122, 440, 40);
	public static Rect AboutAtlas_TEXT_ProducedBySelrolinStudios = new Rect(704, 122, 400, 40);
	public static Rect AboutAtlas_TEXT_Credits1 = new Rect(1106, 122, 220, 220);
	public static Rect AboutAtlas_TEXT_Credits2 = new Rect(1328, 122, 220, 220);
	public static Rect AboutAtlas_TEXT_SelrolinStudiosSmall = new Rect(1550, 122, 320, 100);
	public static Rect AboutAtlas_TEXT_DevelopedSelrolinStudiosPublishedZalrizo = new Rect(0, 344, 440, 60);
	public static Rect AboutAtlas_TEXT_PrivacyPolicy = new Rect(442, 344, 300, 36);
	public static Rect AboutAtlas_TEXT_EvroTro = new Rect(744, 344, 300, 100);
	public static Rect AboutAtlas_TEXT_CrittersWereHarmed = new Rect(1046, 344, 440, 40);
	public static Rect AboutAtlas_GRAPHIC_BackButton = new Rect(1488, 344, 100, 100);
	public static Rect AboutAtlas_GRAPHIC_CrystalBGPanel = new Rect(1590, 344, 180, 60);
	public static Rect AboutAtlas_GRAPHIC_PageDotBlack = new Rect(1772, 344, 18, 18);
	public static Rect AboutAtlas_GRAPHIC_PageDotLight = new Rect(1792, 344, 18, 18);
	/// <summary>
	/// Nine cells of 24 make a 72 x 72 block, from (1812, 344) to (1884, 416).
	/// </summary>
	public static Dictionary<string, Rect> AboutAtlas_9SLICE_Standard = NineSlice(1812, 344, 24);

	// SocialAtlas: about page, social links
	public static Rect SocialAtlas_Graphic_Critter = new Rect(0, 0, 180, 150);
	public static Rect SocialAtlas_Graphic_Facebook = new Rect(182, 0, 100, 100);
	public static Rect SocialAtlas_Graphic_Twitter = new Rect(284, 0, 100, 100);
	public static Rect SocialAtlas_Graphic_Youtube = new Rect(386, 0, 100, 100);
	public static Rect SocialAtlas_Text_BeSocial = new Rect(488, 0, 300, 60);

	// StoreAtlas: crystal store
	public static Rect StoreAtlas_GRAPHIC_StoreButton10 = new Rect(0, 0, 300, 230);
	/// <summary>
	/// Four buttons of the same 300 x 230 size, 302 apart, so they scale alike on the store screen.
	/// </summary>
	public static Rect StoreAtlas_GRAPHIC_StoreButton25 = new Rect(302, 0, 300, 230);
	public static Rect StoreAtlas_GRAPHIC_StoreButton100 = new Rect(604, 0, 300, 230);
	public static Rect StoreAtlas_GRAPHIC_StoreButton500 = new Rect(906, 0, 300, 230);

	// HUDAtlas: pause menu and in-level HUD
	public static Rect HUDAtlas_GRAPHIC_FrameTop = new Rect(0, 0, 960, 30);
	/// <summary>
	/// The top and bottom frames are 960 wide, the base screen width, so after scaling by
	/// AspectMod.x they span the whole screen.
	/// </summary>
	public static Rect HUDAtlas_GRAPHIC_FrameBottom = new Rect(962, 0, 960, 30);
	public static Rect HUDAtlas_GRAPHIC_FrameCenter = new Rect(1924, 0, 64, 64);
	public static Rect HUDAtlas_GRAPHIC_Fader = new Rect(1990, 0, 32, 32);
	public static Rect HUDAtlas_GRAPHIC_StartOverButton = new Rect(0, 66, 110, 110);
	public static Rect HUDAtlas_GRAPHIC_MuteButton = new Rect(112, 66, 110, 110);
	public static Rect HUDAtlas_GRAPHIC_UnmuteIcon = new Rect(224, 66, 80, 80);
	public static Rect HUDAtlas_GRAPHIC_MenuButton = new Rect(306, 66, 110, 110);
	public static Rect HUDAtlas_GRAPHIC_HelpButton = new Rect(418, 66, 110, 110);
	public static Rect HUDAtlas_GRAPHIC_MobageLogo = new Rect(530, 66, 110, 110);
	public static Rect HUDAtlas_GRAPHIC_UnpauseButton = new Rect(642, 66, 300, 60);
	public static Rect HUDAtlas_GRAPHIC_PauseButton = new Rect(944, 66, 80, 80);
	public static Rect HUDAtlas_GRAPHIC_CrystalBG = new Rect(1026, 66, 110, 110);
	public static Rect HUDAtlas_GRAPHIC_CrystalBGDimmed = new Rect(1138, 66, 110, 110);
	public static Rect HUDAtlas_GRAPHIC_SelectedPowerupBG = new Rect(1250, 66, 110, 110);
	public static Rect HUDAtlas_GRAPHIC_LightningBolt = new Rect(1362, 66, 70, 70);
	public static Rect HUDAtlas_GRAPHIC_LightningBoltDimmed = new Rect(1434, 66, 70, 70);
	public static Rect HUDAtlas_GRAPHIC_Ghost = new Rect(1506, 66, 70, 70);
	public static Rect HUDAtlas_GRAPHIC_Rampage = new Rect(1578, 66, 70, 70);
	public static Rect HUDAtlas_GRAPHIC_RampageDimmed = new Rect(1650, 66, 70, 70);
	public static Rect HUDAtlas_GRAPHIC_WelkHat = new Rect(1722, 66, 70, 70);
	public static Rect HUDAtlas_GRAPHIC_WelkHatDimmed = new Rect(1794, 66, 70, 70);
	public static Rect HUDAtlas_GRAPHIC_Crystal = new Rect(1866, 66, 70, 70);
	/// <summary>
	/// CritterEscape.ChallengeStarTexture holds a copy of this rect; Rect is a struct, so changing
	/// this field later does not change that copy.
	/// </summary>
	public static Rect HUDAtlas_GRAPHIC_ChallengeStar = new Rect(1938, 66, 60, 60);
	public static Rect HUDAtlas_GRAPHIC_PowerupBGPanel = new Rect(0, 178, 200, 60);
	public static Rect HUDAtlas_GRAPHIC_MobaCoinText = new Rect(202, 178, 200, 60);
	public static Rect HUDAtlas_GRAPHIC_LoadingText = new Rect(404, 178, 300, 60);
	public static Rect HUDAtlas_GRAPHIC_OutofMoneyCritter = new Rect(706, 178, 120, 120);
	public static Rect HUDAtlas_GRAPHIC_ConfirmPurchaseButton = new Rect(828, 178, 120, 70);
	public static Rect HUDAtlas_GRAPHIC_CancelPurchaseButton = new Rect(950, 178, 120, 70);
	public static Rect HUDAtlas_TEXT_BuyMoreNowButton = new Rect(1072, 178, 180, 70);
	public static Rect HUDAtlas_TEXT_YouAreOutOfCrystals = new Rect(1254, 178, 480, 60);
	public static Rect HUDAtlas_TEXT_NeedMoreCrystals = new Rect(0, 300, 480, 60);
	public static Rect HUDAtlas_TEXT_UseThisCrystal = new Rect(482, 300, 440, 60);
	/// <summary>
	/// The six tooltips share one 420 x 110 size, so any of them fits the same screen position.
	/// </summary>
	public static Rect HUDAtlas_GRAPHIC_TooltipMove = new Rect(924, 300, 420, 110);
	public static Rect HUDAtlas_GRAPHIC_TooltipSneak = new Rect(1346, 300, 420, 110);
	public static Rect HUDAtlas_GRAPHIC_TooltipPickup = new Rect(0, 412, 420, 110);
	public static Rect HUDAtlas_GRAPHIC_TooltipSwitch = new Rect(422, 412, 420, 110);
	public static Rect HUDAtlas_GRAPHIC_TooltipRescue = new Rect(844, 412, 420, 110);
	public static Rect HUDAtlas_GRAPHIC_TooltipEscape = new Rect(1266, 412, 420, 110);
	/// <summary>
	/// The challenge names and goals below are text images; only their rects differ, and each goal
	/// line is 50 high.
	/// </summary>
	public static Rect HUDAtlas_TEXT_Challenge = new Rect(1688, 412, 240, 60);
	public static Rect HUDAtlas_TEXT_Training = new Rect(0, 524, 230, 60);
	public static Rect HUDAtlas_TEXT_Sneaky = new Rect(232, 524, 200, 60);
	public static Rect HUDAtlas_TEXT_Showoff = new Rect(434, 524, 220, 60);
	public static Rect HUDAtlas_TEXT_Speedy = new Rect(656, 524, 200, 60);
	public static Rect HUDAtlas_TEXT_Risky = new Rect(858, 524, 170, 60);
	public static Rect HUDAtlas_TEXT_Heroic = new Rect(1030, 524, 190, 60);
	public static Rect HUDAtlas_TEXT_Bonus = new Rect(1222, 524, 170, 60);
	public static Rect HUDAtlas_TEXT_Butterflies = new Rect(1394, 524, 260, 60);
	public static Rect HUDAtlas_TEXT_Clobber = new Rect(1656, 524, 210, 60);
	public static Rect HUDAtlas_TEXT_Greedy = new Rect(0, 586, 200, 60);
	public static Rect HUDAtlas_TEXT_Clever = new Rect(202, 586, 190, 60);
	public static Rect HUDAtlas_TEXT_EscapeWithoutBeingDetected = new Rect(394, 586, 600, 50);
	public static Rect HUDAtlas_TEXT_AlertAllCaptorsAndEscape = new Rect(996, 586, 560, 50);
	public static Rect HUDAtlas_TEXT_EscapeBeforeTheTimerExpires = new Rect(0, 648, 600, 50);
	public static Rect HUDAtlas_TEXT_EscapeWithoutUsingAnyItems = new Rect(602, 648, 600, 50);
	public static Rect HUDAtlas_TEXT_RescueAllCrittersAndEscape = new Rect(1204, 648, 580, 50);
	public static Rect HUDAtlas_TEXT_Collect_All_The_Crystals = new Rect(0, 700, 500, 50);
	public static Rect HUDAtlas_TEXT_Collect_The_Butterflies = new Rect(502, 700, 480, 50);
	public static Rect HUDAtlas_TEXT_KnockOutAllCaptorsAndEscape = new Rect(984, 700, 620, 50);
	public static Rect HUDAtlas_TEXT_CollectAllItemsAndEscape = new Rect(0, 752, 540, 50);
	/// <summary>
	/// '-' is narrow, so the table is 11 x 20 + 10 = 230 wide, from 542 to 772; Yellow starts at
	/// 774.
	/// </summary>
	public static Dictionary<char, Rect> HUDAtlas_NUMBERS_WhiteSmall = Font("0123456789p-", "-", 542, 752, 20, 26);
	/// <summary>
	/// ' ' and '-' are 15 wide, so the table is 12 x 30 + 2 x 15 = 390 wide, ending at 1164, two
	/// pixels before the 9-slice at 1166.
	/// </summary>
	public static Dictionary<char, Rect> HUDAtlas_NUMBERS_Yellow = Font("0123456789BT -", " -", 774, 752, 30, 48);
	public static Dictionary<string, Rect> HUDAtlas_9SLICE_Standard = NineSlice(1166, 752, 24);

	// HelpAtlas: help screen (its frame heights also place the pause menu frame)
	public static Rect HelpAtlas_GRAPHIC_FrameTop = new Rect(0, 0, 960, 30);
	public static Rect HelpAtlas_GRAPHIC_FrameBottom = new Rect(962, 0, 960, 30);
	public static Rect HelpAtlas_GRAPHIC_HelpPage = new Rect(0, 32, 880, 400);
	public static Rect HelpAtlas_GRAPHIC_BackButton = new Rect(882, 32, 100, 100);

	// CustomizationAtlas: customization menu and the pause menu's customize button
	public static Rect CustomizationAtlas_GRAPHIC_CustomizeBG = new Rect(0, 0, 160, 160);
	public static Rect CustomizationAtlas_TEXT_SmallCustomize = new Rect(162, 0, 150, 30);
	public static Rect CustomizationAtlas_GRAPHIC_BackButton = new Rect(314, 0, 100, 100);
	/// <summary>
	/// The 13 illustrations are 110 x 110 and 112 apart, from 416 to 1870.
	/// CustomizationMenu.HatIllustrations pairs each one with a hat by position, so the order of
	/// that array, not of these fields, decides which hat a button wears. Redraw spaces the buttons
	/// 130 base units apart, which leaves 20 between them, and centres the 160 x 160 CustomizeBG on
	/// the worn one, so 25 units of backdrop show on each side.
	/// </summary>
	public static Rect CustomizationAtlas_GRAPHIC_HelmetIllus = new Rect(416, 0, 110, 110);
	public static Rect CustomizationAtlas_GRAPHIC_JesterIllus = new Rect(528, 0, 110, 110);
	public static Rect CustomizationAtlas_GRAPHIC_CowboyIllus = new Rect(640, 0, 110, 110);
	public static Rect CustomizationAtlas_GRAPHIC_FiremanIllus = new Rect(752, 0, 110, 110);
	public static Rect CustomizationAtlas_GRAPHIC_FruitBasketIllus = new Rect(864, 0, 110, 110);
	public static Rect CustomizationAtlas_GRAPHIC_HazmatIllus = new Rect(976, 0, 110, 110);
	public static Rect CustomizationAtlas_GRAPHIC_McCritterIllus = new Rect(1088, 0, 110, 110);
	public static Rect CustomizationAtlas_GRAPHIC_KilowattIllus = new Rect(1200, 0, 110, 110);
	public static Rect CustomizationAtlas_GRAPHIC_ScientistIllus = new Rect(1312, 0, 110, 110);
	public static Rect CustomizationAtlas_GRAPHIC_NinjaIllus = new Rect(1424, 0, 110, 110);
	public static Rect CustomizationAtlas_GRAPHIC_TopHatIllus = new Rect(1536, 0, 110, 110);
	public static Rect CustomizationAtlas_GRAPHIC_VikingHelmetIllus = new Rect(1648, 0, 110, 110);
	public static Rect CustomizationAtlas_GRAPHIC_HermesIllus = new Rect(1760, 0, 110, 110);

	// LoadingTextAtlas: bonus tally and loading texts
	public static Rect LoadingTextAtlas_GRAPHIC_FrameTop = new Rect(0, 0, 960, 40);
	/// <summary>
	/// These frames are 40 high, taller than the 30 of the HUD and help frames.
	/// </summary>
	public static Rect LoadingTextAtlas_GRAPHIC_FrameBottom = new Rect(962, 0, 960, 40);
	public static Rect LoadingTextAtlas_GRAPHIC_FrameCenter = new Rect(1924, 0, 64, 64);
	public static Rect LoadingTextAtlas_TEXT_OrangeHeadingExcellent = new Rect(0, 66, 340, 80);
	public static Rect LoadingTextAtlas_TEXT_OrangeHeadingGreat = new Rect(342, 66, 260, 80);
	public static Rect LoadingTextAtlas_TEXT_OrangeHeadingGood = new Rect(604, 66, 240, 80);
	public static Rect LoadingTextAtlas_TEXT_WhiteStrokedLoading = new Rect(846, 66, 300, 70);
	/// <summary>
	/// '/' is half width, 15, so the table spans 10 x 30 + 15 = 315, from 1148 to 1463; the
	/// level-number table starts at 1465.
	/// </summary>
	public static Dictionary<char, Rect> LoadingTextAtlas_NUMBERS_WhiteStroked = Font("0123456789/", "/", 1148, 66, 30, 44);
	/// <summary>
	/// ' ' and '-' are 16 wide, so this table spans 12 x 32 + 2 x 16 = 416 and ends at 1881.
	/// </summary>
	public static Dictionary<char, Rect> LoadingTextAtlas_NUMBERS_YellowLevelNumber = Font("0123456789BT -", " -", 1465, 66, 32, 50);

	// LoadingGraphicsAtlas: bonus tally graphics (one atlas for every language)
	public static Rect LoadingGraphicsAtlas_GRAPHIC_BonusTallyIllustration = new Rect(0, 0, 280, 160);
	public static Rect LoadingGraphicsAtlas_GRAPHIC_TallyCrystal = new Rect(282, 0, 60, 60);
	public static Rect LoadingGraphicsAtlas_GRAPHIC_MenuButton = new Rect(344, 0, 110, 100);
	public static Rect LoadingGraphicsAtlas_GRAPHIC_StartOverButton = new Rect(456, 0, 110, 100);
	public static Rect LoadingGraphicsAtlas_GRAPHIC_ContinueButton = new Rect(568, 0, 110, 100);
	public static Rect LoadingGraphicsAtlas_GRAPHIC_BlackSpace = new Rect(680, 0, 32, 32);
	/// <summary>
	/// Each 9-slice spans 72 pixels, 714 to 786, and the dark one starts 2 pixels later at 788.
	/// </summary>
	public static Dictionary<string, Rect> LoadingGraphicsAtlas_9SLICE_Standard = NineSlice(714, 0, 24);
	/// <summary>
	/// The dark 9-slice matches the standard one in cell size and keys, so a frame can switch
	/// between them by changing the table alone.
	/// </summary>
	public static Dictionary<string, Rect> LoadingGraphicsAtlas_9SLICE_Dark = NineSlice(788, 0, 24);

	/// <summary>
	/// A bitmap font: the glyphs of chars side by side from (x, y), each width x height; those
	/// listed in narrow are half as wide.
	/// </summary>
	private static Dictionary<char, Rect> Font(string chars, string narrow, float x, float y, float width, float height)
	{
		// Keys are chars. A char repeated in chars overwrites its earlier entry, but x still
		// advances past both glyphs.
		Dictionary<char, Rect> table = new Dictionary<char, Rect>();
		foreach(char c in chars)
		{
			// An empty narrow string gives every glyph the full width, as in the Teal table.
			float glyphWidth = narrow.IndexOf(c) >= 0 ? width * 0.5f : width;
			table[c] = new Rect(x, y, glyphWidth, height);
			// Glyphs touch, with no gap, unlike the 2-pixel gap between separate rects, so the
			// table is as wide as the sum of its glyph widths.
			x += glyphWidth;
		}
		return table;
	}
	
	/// <summary>
	/// A 9-slice table: a 3 x 3 grid of size x size cells from (x, y), keyed TL TC TR / CL CC CR / BL BC BR.
	/// </summary>
	private static Dictionary<string, Rect> NineSlice(float x, float y, float size)
	{
		// Keys are in row-major order, so the index of a key fixes its cell in the loop below.
		string[] keys = { "TL", "TC", "TR", "CL", "CC", "CR", "BL", "BC", "BR" };
		Dictionary<string, Rect> table = new Dictionary<string, Rect>();
		for(int i = 0; i < keys.Length; i++)
		{
			// i % 3 picks the column and i / 3 the row: "CR" is i = 5, so column 2 and row 1,
			// giving (x + 2 x size, y + size), or (x + 48, y + 24) for a size of 24.
			table[keys[i]] = new Rect(x + (i % 3) * size, y + (i / 3) * size, size, size);
		}
		return table;
	}
}

/*
 * Extends the level HUD with a single tooltip sprite for the prologue. Setup builds the pause
 * button through HUD.Setup, then adds an invisible tooltip on the same layer. ActivateTooltip
 * swaps in the atlas rect for a known id, re-centres the tooltip and fades it in over 0.3 seconds.
 * DisableActiveTooltip fades it out from its current alpha. These static methods hide HUD's rather
 * than override them, so callers must name this class to get the tooltip.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The HUD of the prologue chapter: the pause button of the HUD plus one tooltip, shown by id from
/// the table below (PrologueTooltipTriggerScript hands the ids in). An id the table lacks shows
/// nothing.
/// </summary>
public class PrologueHUD : HUD
{
	public static readonly Dictionary<int, Rect> Tooltips = new Dictionary<int, Rect>
	{
		{ 1, GUIAtlas.HUDAtlas_GRAPHIC_TooltipMove },
		{ 2, GUIAtlas.HUDAtlas_GRAPHIC_TooltipSneak },
		{ 3, GUIAtlas.HUDAtlas_GRAPHIC_TooltipPickup },
		{ 4, GUIAtlas.HUDAtlas_GRAPHIC_TooltipSwitch },
		{ 5, GUIAtlas.HUDAtlas_GRAPHIC_TooltipRescue },
		{ 6, GUIAtlas.HUDAtlas_GRAPHIC_TooltipEscape },
	};
	
	public static Sprite Tooltip;
	
	public static new int Setup()
	{
		int layer = HUD.Setup();
		// The tooltip reuses the button's material, so every rect in Tooltips must lie in the same
		// HUD atlas.
		Tooltip = new Sprite(PauseButton.Material);
		Tooltip.Alpha = 0;
		SpriteCollection.PushBack(layer, Tooltip);
		Redraw(Screen.width, Screen.height);
		return layer;
	}
	
	public static new void Redraw(int screenWidth, int screenHeight)
	{
		HUD.Redraw(screenWidth, screenHeight);
		// This check skips the tooltip when Redraw runs before Setup or after Close.
		if(Tooltip != null)
		{
			Tooltip.ScreenPosition = new Rect((screenWidth - Tooltip.TexturePosition.width * GUIAtlas.AspectMod.x) * 0.5f, screenHeight - (Tooltip.TexturePosition.height + 20) * GUIAtlas.AspectMod.y,
				Tooltip.TexturePosition.width * GUIAtlas.AspectMod.x, Tooltip.TexturePosition.height * GUIAtlas.AspectMod.y);
		}
	}
	
	public static new void Close()
	{
		HUD.Close();
		Tooltip = null;
	}
	
	public static void ActivateTooltip(int id)
	{
		Rect rect;
		if(Tooltip != null && Tooltips.TryGetValue(id, out rect))
		{
			Tooltip.TexturePosition = rect;
			Redraw(Screen.width, Screen.height);
			// The fade always starts from alpha 0, even if a tooltip is already showing.
			SelrolinGUIInterpolation.InterpolateGUI(Tooltip, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEOUT, new Vector3(0, 0, 0), new Vector3(1, 0, 0), 0.3f);
		}
	}
	
	public static void DisableActiveTooltip()
	{
		if(Tooltip != null)
		{
			SelrolinGUIInterpolation.InterpolateGUI(Tooltip, SelrolinGUIInterpolation.ModTypes.ALPHA, SelrolinGUIInterpolation.InterpolationTypes.EASEIN, new Vector3(Tooltip.Alpha, 0, 0), new Vector3(0, 0, 0), 0.3f);
		}
	}
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A stretchable frame built from a 9-slice table (TL TC TR CL CC CR BL BC BR): the corners keep
/// their atlas size (scaled by GUIAtlas.AspectMod), the edges and centre stretch to fill.
/// </summary>
public class GUIPanel
{
	private static readonly string[] Keys = { "TL", "TC", "TR", "CL", "CC", "CR", "BL", "BC", "BR" };
	
	private Dictionary<string, Sprite> slices = new Dictionary<string, Sprite>();
	private Vector2 size;
	private Vector2 centre;
	
	public GUIPanel(int layer, Material material, Dictionary<string, Rect> nineSlice)
	{
		foreach(string key in Keys)
		{
			Sprite slice = new Sprite(material);
			slice.TexturePosition = nineSlice[key];
			SpriteCollection.PushBack(layer, slice);
			slices[key] = slice;
		}
	}
	
	/// <summary>
	/// Width and height of the whole panel in screen pixels.
	/// </summary>
	public void SetSize(Vector2 newSize)
	{
		size = newSize;
		Layout();
	}
	
	/// <summary>
	/// Places the panel's centre.
	/// </summary>
	public void SetPosition(Vector2 newCentre)
	{
		centre = newCentre;
		Layout();
	}
	
	public void SetAlpha(float alpha)
	{
		foreach(Sprite slice in slices.Values)
		{
			slice.Alpha = alpha;
		}
	}
	
	public void AnimateAlpha(float to, float seconds, SelrolinGUIInterpolation.InterpolationTypes type)
	{
		foreach(Sprite slice in slices.Values)
		{
			SelrolinGUIInterpolation.InterpolateGUI(slice, SelrolinGUIInterpolation.ModTypes.ALPHA, type, new Vector3(slice.Alpha, 0, 0), new Vector3(to, 0, 0), seconds);
		}
	}
	
	private void Layout()
	{
		float left = slices["TL"].TexturePosition.width * GUIAtlas.AspectMod.x;
		float right = slices["TR"].TexturePosition.width * GUIAtlas.AspectMod.x;
		float top = slices["TL"].TexturePosition.height * GUIAtlas.AspectMod.y;
		float bottom = slices["BL"].TexturePosition.height * GUIAtlas.AspectMod.y;
		float[] xs = { centre.x - size.x * 0.5f, centre.x - size.x * 0.5f + left, centre.x + size.x * 0.5f - right };
		float[] ys = { centre.y - size.y * 0.5f, centre.y - size.y * 0.5f + top, centre.y + size.y * 0.5f - bottom };
		float[] widths = { left, Mathf.Max(0, size.x - left - right), right };
		float[] heights = { top, Mathf.Max(0, size.y - top - bottom), bottom };
		for(int i = 0; i < Keys.Length; i++)
		{
			slices[Keys[i]].ScreenPosition = new Rect(xs[i % 3], ys[i / 3], widths[i % 3], heights[i / 3]);
		}
	}
}

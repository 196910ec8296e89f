using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A line of text drawn from a bitmap font: one sprite per glyph on the label's layer. Sizes are
/// in atlas pixels; on screen each glyph is scaled by GUIAtlas.AspectMod and the label's scale.
/// Characters the font lacks are skipped.
/// </summary>
public class TextLabel
{
	public float Kerning = 0;
	public string Text = "";
	
	private int layer;
	private Material material;
	private Dictionary<char, Rect> font;
	private List<Sprite> glyphs = new List<Sprite>();
	private Rect position;
	private float alpha = 1;
	private float scale = 1;
	
	public TextLabel(int layer, Material material, Dictionary<char, Rect> font)
	{
		this.layer = layer;
		this.material = material;
		this.font = font;
		SpriteCollection.AddLabel(this);
	}
	
	public float TotalWidth
	{
		get
		{
			float width = 0;
			foreach(Sprite glyph in glyphs)
			{
				width += glyph.TexturePosition.width;
			}
			return glyphs.Count > 1 ? width + Kerning * (glyphs.Count - 1) : width;
		}
	}
	
	public float TotalHeight
	{
		get
		{
			float height = 0;
			foreach(Sprite glyph in glyphs)
			{
				height = Mathf.Max(height, glyph.TexturePosition.height);
			}
			return height;
		}
	}
	
	public void SetText(string text)
	{
		foreach(Sprite glyph in glyphs)
		{
			SpriteCollection.Remove(layer, glyph);
		}
		glyphs.Clear();
		Text = text;
		foreach(char c in text)
		{
			Rect rect;
			if(font.TryGetValue(c, out rect))
			{
				Sprite glyph = new Sprite(material);
				glyph.TexturePosition = rect;
				glyph.Alpha = alpha;
				glyph.Scale = scale;
				SpriteCollection.PushBack(layer, glyph);
				glyphs.Add(glyph);
			}
		}
		Layout();
	}
	
	/// <summary>
	/// Places the label with its top-left corner at the rect's x and y.
	/// </summary>
	public void SetPosition(Rect rect)
	{
		position = rect;
		Layout();
	}
	
	public void SetAlpha(float value)
	{
		alpha = value;
		foreach(Sprite glyph in glyphs)
		{
			glyph.Alpha = value;
		}
	}
	
	public void SetScale(float value)
	{
		scale = value;
		foreach(Sprite glyph in glyphs)
		{
			glyph.Scale = value;
		}
	}
	
	public void AnimateAlpha(float to, float seconds, SelrolinGUIInterpolation.InterpolationTypes type)
	{
		foreach(Sprite glyph in glyphs)
		{
			SelrolinGUIInterpolation.InterpolateGUI(glyph, SelrolinGUIInterpolation.ModTypes.ALPHA, type, new Vector3(glyph.Alpha, 0, 0), new Vector3(to, 0, 0), seconds);
		}
		alpha = to;
	}
	
	public void AnimateScale(float to, float seconds, SelrolinGUIInterpolation.InterpolationTypes type)
	{
		foreach(Sprite glyph in glyphs)
		{
			SelrolinGUIInterpolation.InterpolateGUI(glyph, SelrolinGUIInterpolation.ModTypes.SCALE, type, new Vector3(glyph.Scale, 0, 0), new Vector3(to, 0, 0), seconds);
		}
		scale = to;
	}
	
	private void Layout()
	{
		float x = position.x;
		foreach(Sprite glyph in glyphs)
		{
			glyph.ScreenPosition = new Rect(x, position.y, glyph.TexturePosition.width * GUIAtlas.AspectMod.x, glyph.TexturePosition.height * GUIAtlas.AspectMod.y);
			x += (glyph.TexturePosition.width + Kerning) * GUIAtlas.AspectMod.x;
		}
	}
}

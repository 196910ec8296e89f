using System.Collections.Generic;
using System.Collections.ObjectModel;

/// <summary>
/// The GUI's draw list: ordered layers of sprites, drawn first layer first. Screens add a layer in
/// Setup and the game manager removes all layers when the screen changes.
/// </summary>
public static class SpriteCollection
{
	private static List<List<Sprite>> layers = new List<List<Sprite>>();
	private static List<TextLabel> labels = new List<TextLabel>();
	
	/// <summary>
	/// Read-only view of the layers, for printing the screen.
	/// </summary>
	public static ReadOnlyCollection<List<Sprite>> Layers
	{
		get { return layers.AsReadOnly(); }
	}
	
	/// <summary>
	/// The text labels built on the current layers.
	/// </summary>
	public static ReadOnlyCollection<TextLabel> Labels
	{
		get { return labels.AsReadOnly(); }
	}
	
	public static int AddLayer()
	{
		layers.Add(new List<Sprite>());
		return layers.Count - 1;
	}
	
	public static void PushBack(int layer, Sprite sprite)
	{
		layers[layer].Add(sprite);
	}
	
	public static void Remove(int layer, Sprite sprite)
	{
		if(layer < layers.Count)
		{
			layers[layer].Remove(sprite);
		}
	}
	
	public static void AddLabel(TextLabel label)
	{
		labels.Add(label);
	}
	
	public static void RemoveLayers()
	{
		layers.Clear();
		labels.Clear();
	}
}

using UnityEngine;

// SKELETON
public class ChapterSelect : MonoBehaviour
{
	public static int Setup() { return SpriteCollection.AddLayer(); }
	public static void Redraw(int screenWidth, int screenHeight) { }
	public static void Close() { }
}

using UnityEngine;

// SKELETON
public class HelpScreen : MonoBehaviour
{
	public static bool IsFirstPlay = true;
	public static int Setup() { return SpriteCollection.AddLayer(); }
	public static void Redraw(int screenWidth, int screenHeight) { }
	public static void Close() { }
}

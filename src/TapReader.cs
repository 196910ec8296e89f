using UnityEngine;

/// <summary>
/// Reads the taps of the screens written for this build: call Released once a frame, then
/// Tapped tells whether the press and its release both fell inside a button's rect.
/// </summary>
public class TapReader
{
	private Vector2 mouseDown;
	private Vector2 mouseUp;
	private bool mouseDownLastFrame;
	
	/// <summary>
	/// Reads this frame's mouse button; true on the frame a press is released.
	/// </summary>
	public bool Released()
	{
		bool mouseDownThisFrame = Input.GetMouseButton(0);
		bool released = mouseDownLastFrame && !mouseDownThisFrame;
		mouseUp = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
		if(!mouseDownLastFrame && mouseDownThisFrame)
		{
			mouseDown = mouseUp;
		}
		mouseDownLastFrame = mouseDownThisFrame;
		return released;
	}
	
	public bool Tapped(Sprite button)
	{
		return button.ScreenPosition.Contains(mouseDown) && button.ScreenPosition.Contains(mouseUp);
	}
}

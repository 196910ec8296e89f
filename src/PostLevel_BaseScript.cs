using UnityEngine;

/// <summary>
/// Sits on the tally's intro model (the Intros/PostLevel_* prefabs, beside its Animation): plays
/// the clip for each moment of the tally and turns the model a quarter turn for each swipe.
/// </summary>
public class PostLevel_BaseScript : MonoBehaviour
{
	public void PlayIntro()
	{
		animation.Play("intro");
	}
	
	public void PlayReload()
	{
		animation.Play("reload");
	}
	
	public void PlayNext()
	{
		animation.Play("next");
	}
	
	public void PlayMain()
	{
		animation.Play("main");
	}
	
	/// <summary>
	/// Turns the model to its right: clockwise seen from above.
	/// </summary>
	public void SpinRight()
	{
		transform.Rotate(Vector3.up * 90);
	}
	
	public void SpinLeft()
	{
		transform.Rotate(Vector3.up * -90);
	}
}

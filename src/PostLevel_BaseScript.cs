using UnityEngine;

// SKELETON
public class PostLevel_BaseScript : MonoBehaviour
{
	public void PlayIntro() { }
	public void PlayReload() { }
	public void PlayNext() { }
	public void PlayMain() { }
	public void SpinRight() { }
	public void SpinLeft() { }
}

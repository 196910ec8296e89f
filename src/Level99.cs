using UnityEngine;
public class Level99 : MonoBehaviour 
{
	/// <summary>
	/// Each hook writes one console line with the level name given in its string.
	/// </summary>
	public void OnLevelLoad()
	{
		print("Level117 Loaded");
	}
	
	public void OnLevelStart()
	{
		print("Level117 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level117 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level117 Completed");
	}
}

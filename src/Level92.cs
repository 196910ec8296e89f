using UnityEngine;
public class Level92 : MonoBehaviour 
{
	/// <summary>
	/// Each hook writes one console line with the level name given in its string.
	/// </summary>
	public void OnLevelLoad()
	{
		print("Level119 Loaded");
	}
	
	public void OnLevelStart()
	{
		print("Level119 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level119 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level119 Completed");
	}
}

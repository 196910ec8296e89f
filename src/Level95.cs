/*
 * Level hooks for load, start, failure and completion that each just print a message.
 */
using UnityEngine;
public class Level95 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
		print("Level95 Loaded");
	}
	
	public void OnLevelStart()
	{
		print("Level95 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level95 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level95 Completed");
	}
}

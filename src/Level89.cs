/*
 * Level hooks for load, start, failure and completion that each just print a message.
 */
using UnityEngine;
public class Level89 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
		print("Level89 Loaded");
	}
	
	public void OnLevelStart()
	{
		print("Level89 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level89 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level89 Completed");
	}
}

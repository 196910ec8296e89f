/*
 * Level hooks for load, start, failure and completion that each just print a message.
 */
using UnityEngine;
public class Level98 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
		print("Level98 Loaded");
	}
	
	public void OnLevelStart()
	{
		print("Level98 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level98 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level98 Completed");
	}
}

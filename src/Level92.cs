/*
 * Level hooks for load, start, failure and completion that each just print a message.
 */
using UnityEngine;
public class Level92 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
		print("Level92 Loaded");
	}
	
	public void OnLevelStart()
	{
		print("Level92 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level92 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level92 Completed");
	}
}

/*
 * Level hooks for load, start, failure and completion that each just print a message.
 */
using UnityEngine;
public class Level97 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
		print("Level97 Loaded");
	}
	
	public void OnLevelStart()
	{
		print("Level97 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level97 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level97 Completed");
	}
}

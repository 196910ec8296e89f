/*
 * Level hooks for load, start, failure and completion that each just print a message.
 */
using UnityEngine;
public class Level96 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
		print("Level96 Loaded");
	}
	
	public void OnLevelStart()
	{
		print("Level96 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level96 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level96 Completed");
	}
}

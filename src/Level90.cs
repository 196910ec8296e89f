/*
 * Level hooks for load, start, failure and completion that each just print a message.
 */
using UnityEngine;
public class Level90 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
		print("Level90 Loaded");
	}
	
	public void OnLevelStart()
	{
		print("Level90 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level90 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level90 Completed");
	}
}

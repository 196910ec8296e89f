/*
 * Level hooks for load, start, failure and completion that each just print a message.
 */
using UnityEngine;
public class Level99 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
		print("Level99 Loaded");
	}
	
	public void OnLevelStart()
	{
		print("Level99 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level99 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level99 Completed");
	}
}

/*
 * Level hooks for load, start, failure and completion that each just print a message.
 */
using UnityEngine;
public class Level91 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
		print("Level91 Loaded");
	}
	
	public void OnLevelStart()
	{
		print("Level91 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level91 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level91 Completed");
	}
}

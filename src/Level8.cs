/*
 * Level hooks that log start, failure and completion through print; the load hook does nothing.
 */
using UnityEngine;

/****

PROLOGUE LEVEL 8 SCRIPT

*****/


public class Level8 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
	}
	
	public void OnLevelStart()
	{
		print("Level8 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level8 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level8 Completed");
	}
}

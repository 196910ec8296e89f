/*
 * Level hooks that log start, failure and completion through print; the load hook does nothing.
 */
using UnityEngine;

/****

PROLOGUE LEVEL 9 SCRIPT

*****/


public class Level9 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
	}
	
	public void OnLevelStart()
	{
		print("Level9 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level9 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level9 Completed");
	}
}

/*
 * Four level hooks, for load, start, failure and completion, each only printing its matching
 * message.
 */
using UnityEngine;

/****

PROLOGUE LEVEL 80 SCRIPT

*****/


public class Level80 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
		print("Level80 Loaded");
	}
	
	public void OnLevelStart()
	{
		print("Level80 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level80 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level80 Completed");
	}
}

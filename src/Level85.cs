/*
 * Four level hooks, for load, start, failure and completion, each only printing its matching
 * message.
 */
using UnityEngine;

/****

PROLOGUE LEVEL 85 SCRIPT

*****/


public class Level85 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
		print("Level85 Loaded");
	}
	
	public void OnLevelStart()
	{
		print("Level85 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level85 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level85 Completed");
	}
}

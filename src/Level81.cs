/*
 * Four level hooks, for load, start, failure and completion, each only printing its matching
 * message.
 */
using UnityEngine;

/****

PROLOGUE LEVEL 81 SCRIPT

*****/


public class Level81 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
		print("Level81 Loaded");
	}
	
	public void OnLevelStart()
	{
		print("Level81 Started");
	}
	
	public void OnLevelFailed()
	{
		print("Level81 Failed");
	}
	
	public void OnLevelComplete()
	{
		print("Level81 Completed");
	}
}

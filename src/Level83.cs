/*
 * Four level hooks with empty bodies; calling any of them does nothing.
 */
using UnityEngine;

/****

PROLOGUE LEVEL 83 SCRIPT

*****/


public class Level83 : MonoBehaviour 
{
	public void OnLevelLoad()
	{
	}
	
	public void OnLevelStart()
	{
	}
	
	public void OnLevelFailed()
	{
	}
	
	public void OnLevelComplete()
	{
	}
}

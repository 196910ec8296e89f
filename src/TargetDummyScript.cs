/*
 * Makes a dummy react when the player is in HulkMode and close enough: it plays a hit sound and an
 * animation and triggers the player's attack on it. The check runs at Start and repeats every 0.35
 * seconds, and it is skipped for 1.6 seconds after each hit.
 */
using UnityEngine;
using System.Collections;

/****

TARGET DUMMY SCRIPT

*****/


public class TargetDummyScript : MonoBehaviour
{
	public AudioClip sWhack;
	
	private Transform CachedTransform;
	bool IsReady = false;
	
	void Start()
	{
		sWhack = Resources.Load("Game Sounds/ce_dummy_hit") as AudioClip;
		IsReady = true;
		CachedTransform = transform;
		CheckForImpact();
	}
	
	void CheckForImpact()
	{
		if (IsReady && CritterEscape.Player != null)
		{
			float SqrDist = (CachedTransform.position - 
					CritterEscape.Player.CachedTransform.position).sqrMagnitude;
			// AttackRange is compared to the squared distance, so a range of 4 reaches 2 units.
			if (CritterEscape.Player.HulkMode && SqrDist <= CritterEscape.Player.AttackRange)
			{
				IsReady = false;
				CritterEscape.PlaySound(sWhack, Vector3.zero);
				CritterEscape.Player.HulkAttack(CachedTransform);
				animation.Play("Take 001");
				StartCoroutine("CooldownTimer");
			}
		}
		
		StartCoroutine("CheckForImpactLoop");
	}
	
	
	IEnumerator CheckForImpactLoop()
	{
		yield return new WaitForSeconds(0.35f);
		CheckForImpact();
	}
	
	IEnumerator CooldownTimer()
	{
		yield return new WaitForSeconds(1.6f);
		IsReady = true;
	}
}

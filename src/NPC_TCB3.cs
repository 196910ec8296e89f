/*
 * A spinning scanner enemy on faction Team2 that turns 80 degrees per second and zaps any Team1
 * character found in a 60-degree cone ahead of it. OnAITick finds the nearest Team1 unit and
 * checks line of sight to its mid-height, then range, then facing. PerformAttack then starts
 * AttackRoutine, which fires a laser effect, records the defeat, and either catches the player or
 * kills a caged critter. ScannerRenderer is shared state: it is hidden while RadarDisabled or for
 * two seconds after an attack.
 */
using UnityEngine;
using System.Collections;

public class NPC_TCB3 : CEEnemy {

	[HideInInspector]
	public CECharacter Target;
	
	// these stats are self-explanitory
	public bool RadarDisabled;
	public bool RotatesClockwise = true;
	public GameObject LaserBlastPrefab;
	public GameObject Scanner;
	public Transform ScannerAxis;
	public Renderer ScannerRenderer;
	

	public override void OnInitialized(){
		base.OnInitialized();
		// necesarry AI values
		PathingEnabled = false;
		SetFaction("Team2");
		//actives ai (search for players) ever 0.2 seconds
		ActivateAI(0.2f);

		AlwaysPathfind = true;
		RotatesTowardDestination = false;
		// A radar that starts disabled stays hidden until OnDestinationReached first runs.
		if (RadarDisabled)
		{ ScannerRenderer.enabled = false;}

		IgnoreSleepTimer = true;
		RoamToCurrentWaypoint();
		
	}
	
	public override void OnWaypointReached(){
		base.OnWaypointReached();
	}
	
	public override void OnDestinationReached(){
		base.OnDestinationReached();
		// This runs once: the first arrival turns the scanner on, and afterwards RadarDisabled
		// stays false.
		if(RadarDisabled)
		{
			RadarDisabled = false;
			ScannerRenderer.enabled = true;
		}
		RoamToNextWaypoint();
	}
	
	
	public override void OnAITick(){
		base.OnAITick();
		if(!Encumbered() && CritterEscape.GameplayActive){
			float viewdist = ViewDistance;
			// An alarm adds 1000 units to the search radius, while stealth or disguise sets it to
			// zero.
			if(CritterEscape.Alarmed){viewdist+=1000;}
			if(CritterEscape.Player.StealthMode || CritterEscape.Player.DisguiseMode){viewdist=0;}
			REUnit _Target = GetNearestUnit("Team1",viewdist);
			CECharacter NewCharacter = null;
			if(_Target != null){NewCharacter = _Target.gameObject.GetComponent<CECharacter>();}
			if(NewCharacter != null){
				// raise the target point by half their height
				Vector3 trgtPoint = NewCharacter.CachedTransform.position;
				trgtPoint.y += NewCharacter.CachedTransform.collider.bounds.size.y * 0.5f;
				// send a raycast to our target
				if(!CheckLineOfSightFromRegistration(trgtPoint)){
					// the wall check succeeded, see if we're close enough to attack
					float sqrDist = (CachedTransform.position - NewCharacter.CachedTransform.position).sqrMagnitude;
					// Range is checked against the base ViewDistance, so the alarm bonus widens
					// only the search, not the attack range.
					if(sqrDist <= ViewDistance * ViewDistance){
						Vector3 targetDir = CachedTransform.position - NewCharacter.CachedTransform.position;
						// targetDir points from the target back to this enemy. A target dead ahead
						// gives an Angle of 180 and an angle of 0. A target 45 degrees off forward
						// gives 135 and -45, which fails the 30-degree test.
						float angle = Vector3.Angle(CachedTransform.forward,targetDir) - 180;	
						if(Mathf.Abs(angle) < 30){
							// HasSeenPlayer limits this enemy to adding one to TimesSeenByEnemies.
							if(!HasSeenPlayer){HasSeenPlayer = true;CritterEscape.TimesSeenByEnemies++;}
							PerformAttack(NewCharacter);
						}
					}
				}
			}else{
				if(AtDestination){
					RoamToNextWaypoint();
				}else{
					RoamToCurrentWaypoint();
					
				}
			}
		}
	}
	
	
	
	public void PerformAttack(CECharacter target){
		if(!target.HasDied){
			StartCoroutine(AttackRoutine(target));
		}
	}
	
	IEnumerator AttackRoutine(CECharacter target){
		
		
		if(target != null){
			this.ActionDelay(2);	
			CritterEscape.PlaySound(sAlerted,Vector3.zero);
		    GameObject fx = (GameObject)Instantiate(pAlerted, CachedTransform.position + (Vector3.up * CachedCollider.bounds.size.y), Quaternion.identity);
			fx.transform.parent = CachedTransform;
            GameObject laserBlast = (GameObject)Instantiate(LaserBlastPrefab);

			// The blast spawns 3.8 units above the pivot, and LaserBlast receives the target's
			// transform.
			laserBlast.transform.position = CachedTransform.position + new Vector3 (0, 3.8f, 0);
			
			laserBlast.GetComponent<LaserBlast>().Target = target.CachedTransform;
			ScannerRenderer.enabled = false;
			if(target.gameObject == CritterEscape.Player.gameObject){
				CritterEscape.TrackEvent("Total Times Defeated", true);
				CritterEscape.TrackEvent("Total Times Defeated by TCB3", true);
				// The += inside the call increments the stored count first, and the new total goes
				// to the achievement check.
				AchievementsManager.CheckForAchievement ("KOdByTCB", CritterEscape.KOdByTCB += 1);
				
				// With MightyMuckActive the player still counts as defeated but is not caught.
				if (!CritterEscape.Player.MightyMuckActive) {
					CritterEscape.Player.SetCaught(CachedTransform);
				}
			}else{
				CritterEscape.TrackEvent("Total Caged Critters Defeated", true);
				CritterEscape.TrackEvent("Total Caged Critters Defeated by TCB3", true);
				AchievementsManager.CheckForAchievement ("CrittersSacrificed", CritterEscape.CrittersSacrificed += 1);
				target.Die();
			}
		}
		// This also runs when target was null, so the scanner is always shown again two seconds
		// after the coroutine starts.
		yield return new WaitForSeconds(2);
		ScannerRenderer.enabled = true;
		
	}
	
	public override void OnStatModified(string theStat, float byAmount){
		base.OnStatModified (theStat, byAmount);
	}


	public override void OnDestroyed(){
		base.OnDestroyed();
	}
	
	/// <summary>
	/// Seen from above, the body turns clockwise when RotatesClockwise is set. The spin sweeps the
	/// forward cone that OnAITick tests.
	/// </summary>
	public override void OnEnterFrame(){
		base.OnEnterFrame();
		if (RotatesClockwise) {
			CachedTransform.Rotate(Vector3.up * Time.deltaTime * 80);
		} else {
			CachedTransform.Rotate(Vector3.up * Time.deltaTime * -80);
		}
	}
}

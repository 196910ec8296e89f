/*
 * A patrolling melee guard on faction Team2 that loads its sounds from Resources. On each AI tick
 * it is knocked out by a rampaging player, stunned by gas, chases a held Target, or scans for a
 * new one and otherwise roams its waypoints. While a Target is held, ResetTargetTimer counts
 * ticks; after five ticks the guard scans afresh, and the out-of-range and stealth cases call
 * DropTarget. Target, LastTarget, AlertReady and the target's Assailants list are shared by
 * OnAITick, DropTarget and SaluteRoutine. FootstepsRoutine runs until death, and FlavorClipDelay
 * gates flavor and deaggro lines behind a 3-to-7-second cooldown.
 */
using UnityEngine;
using System.Collections;

public class NPC_WelkGuard : CEEnemy {

	#region Properties
	[HideInInspector]
	public CECharacter Target;
	
	[HideInInspector]
	public CECharacter LastTarget;
	#region Audio
	public AudioClip sSink;
	public AudioClip sBurned;
	public AudioClip sSalute;
	public AudioClip sGassed;
	public AudioClip sFootstep1;
	public AudioClip sFootstep2;
	public AudioClip sFootstep3;
	public AudioClip sFootstep4;
	public AudioClip sFlavor1;
	public AudioClip sFlavor2;
	public AudioClip sFlavor3;
	public AudioClip sFlavor4;
	public AudioClip sFlavor5;
	public AudioClip sFlavor6;
	public AudioClip sFlavor7;
	public AudioClip sDeaggro1;
	public AudioClip sDeaggro2;
	public AudioClip sDeaggro3;
	#endregion
	
	public MeshRenderer Shadow;
	/// <summary>
	/// Cleared when the alert chime plays and set again by DropTarget, so the chime sounds once per
	/// pursuit.
	/// </summary>
	bool AlertReady;
	
	/// <summary>
	/// Counts the ticks spent holding the current Target. It reaches at most 5 before OnAITick
	/// scans again, and each scan resets it to 0.
	/// </summary>
	int ResetTargetTimer;
	/// <summary>
	/// Counts consecutive idle roaming ticks; once past 5 it sets DestinationInLineOfSight.
	/// </summary>
	int IdleCounter;
	/// <summary>
	/// This guard's own CECharacter, the entry it adds to and removes from a target's Assailants
	/// list.
	/// </summary>
	CECharacter me;
	
	/// <summary>
	/// Counts Ninja-hat sightings before the guard commits to a target. After three sightings the
	/// fourth acquires the target, and only acquiring resets the count.
	/// </summary>
	int Suspecting;
	
	/// <summary>
	/// False while a FlavorClipDelay cooldown runs; PlayFlavorClip and PlayDeaggroClip play nothing
	/// while it is false.
	/// </summary>
	bool CanPlayFlavorClip;
	#endregion
	

	public override void OnInitialized(){
		sAlerted = Resources.Load("Game Sounds/discovery chime") as AudioClip;
		sDeath = Resources.Load("Game Sounds/guard_death") as AudioClip;
		sSink = Resources.Load("Game Sounds/ce_bubbly_death") as AudioClip;
		sBurned = Resources.Load("Game Sounds/guard_burned") as AudioClip;
		sSalute = Resources.Load("Game Sounds/guard_salute") as AudioClip;
		sGassed = Resources.Load("Game Sounds/gaseous") as AudioClip;
		sFootstep1 = Resources.Load("Game Sounds/guard_footsteps1") as AudioClip;
		sFootstep2 = Resources.Load("Game Sounds/guard_footsteps2") as AudioClip;
		sFootstep3 = Resources.Load("Game Sounds/guard_footsteps3") as AudioClip;
		sFootstep4 = Resources.Load("Game Sounds/guard_footsteps4") as AudioClip;
		sFlavor1 = Resources.Load("Game Sounds/guard_flavor1") as AudioClip;
		sFlavor2 = Resources.Load("Game Sounds/guard_flavor2") as AudioClip;
		sFlavor3 = Resources.Load("Game Sounds/guard_flavor3") as AudioClip;
		sFlavor4 = Resources.Load("Game Sounds/guard_flavor4") as AudioClip;
		sFlavor5 = Resources.Load("Game Sounds/guard_flavor5") as AudioClip;
		sFlavor6 = Resources.Load("Game Sounds/guard_flavor6") as AudioClip;
		sFlavor7 = Resources.Load("Game Sounds/guard_flavor7") as AudioClip;
		sDeaggro1 = Resources.Load("Game Sounds/guard_loses_critter1") as AudioClip;
		sDeaggro2 = Resources.Load("Game Sounds/guard_loses_critter2") as AudioClip;
		sDeaggro3 = Resources.Load("Game Sounds/guard_loses_critter3") as AudioClip;
		
		base.OnInitialized();
		ObeysAnimationStates = true;
		PathSeeker.removeFirst = true;
		WalkSpeed = 4.5f;
		SetFaction("Team2");
		ActivateAI(0.25f);	
		RoamToCurrentWaypoint();
		animation.Play("combat_idle");
		
		me = GetComponent<CECharacter>();
		AlertReady = true ;
		ResetTargetTimer = 0;
		CritterEscape.TotalEnemies ++;
		
		StartCoroutine(FootstepsRoutine());
		// Starting the cooldown here keeps the guard silent for its first 3 to 7 seconds.
		StartCoroutine(FlavorClipDelay());
		
	}
	

	
	public override void OnWaypointReached(){
		base.OnWaypointReached();
	}
	
	public override void OnDestinationReached(){
		base.OnDestinationReached();
		if(Target == null){
			RoamToNextWaypoint();
		}
		
		
	}
	
	
	
	public override void OnAITick(){
		base.OnAITick();
		
		if (CritterEscape.GameplayActive && !HasDied) {
			float sqrdist = (CachedTransform.position - CritterEscape.Player.CachedTransform.position).sqrMagnitude;
			// AttackRange is compared with the squared distance, so it acts as a squared radius: a
			// value of 25 knocks the guard out within 5 units.
			if(CritterEscape.Player.HulkMode || CritterEscape.Player.MightyMuckActive){		
				if(sqrdist <= CritterEscape.Player.AttackRange && !HasDied){
					CurrentAnimationState = AnimationStates.ACTION;
					CritterEscape.PlaySound(sDeath,Vector3.zero);
					CritterEscape.EnemiesDefeated ++;
					CritterEscape.Player.HulkAttack(CachedTransform);
					this.HasDied = true;
					animation.Play("knockdown");
					CritterEscape.TrackEvent("Total Enemies Defeated", true);
					CritterEscape.TrackEvent("Total Enemies Defeated by Rampage", true);
					AchievementsManager.CheckForAchievement("WelkGuardsKOd", CritterEscape.WelkGuardsKOd += 1);
					// The early return skips all chase logic on the tick the guard is defeated.
					Destroy(gameObject,2);
					return;
				}
			}
			// A squared distance of 30 is about 5.5 units. The Stunned check keeps the stun from
			// being applied again on every tick while it lasts.
			if(CritterEscape.Player.GaseousMode && sqrdist <= 30 && !Stunned){
				Stun(3);
				CritterEscape.PlaySound(sGassed, Vector3.zero);
				animation.Play ("dazed");
				return;
			}
			
			// The guard follows a held Target for five ticks (timer values 0 to 4). The next tick
			// goes to the scan branch, which resets the timer.
			if(Target != null && ResetTargetTimer < 5){
				// continue attacking the target
				ResetTargetTimer ++;
				if(!CritterEscape.Player.StealthMode){
					sqrdist = (CachedTransform.position - Target.CachedTransform.position).sqrMagnitude;
					// Keeping a target uses a wider radius than spotting one: 1.4 times the
					// squared view distance, about 1.18 times ViewDistance when EnemyViewMod is 1.
					// An alarm keeps every target detectable.
					if(sqrdist < ViewDistance * ViewDistance * 1.4f * CritterEscape.EnemyViewMod || CritterEscape.Alarmed){
						//target is still detectable
						if (CritterEscape.Player.DisguiseMode) {
							// CritterEscape has a disguise
							PerformSalute(Target);
							Speed = WalkSpeed;
						} else if(sqrdist <= 20){
							// if we're close to the target and not in stealth, attack
							if(!Target.HasDied){
								// Attacks start inside a squared distance of 20, about 4.5 units.
								// A player in HulkMode is never attacked here, and a dead target
								// is dropped instead.
								if(!(Target.gameObject == CritterEscape.Player.gameObject && CritterEscape.Player.HulkMode)){
									PerformAttack(Target);
								}
							}else{
								DropTarget();
							}
						}else{
							// move towards the target
							SetDestination(Target.CachedTransform.position);
							Speed = RunSpeed;
						}
					}else if (ResetTargetTimer >= 3){				
						// target is out of detection range, deaggro
						CritterEscape.TrackEvent("Total Enemy Deaggros", true);
						CritterEscape.TrackEvent("Total Welk Guard Deaggros", true);
						
						// Deaggro needs the timer to reach 3. A target that leaves range right
						// after being acquired gets two ticks of grace: timer values 1 and 2 do
						// nothing, and 3 drops it.
						ActionDelay(2.5f);
						animation.Play ("confused");
						DropTarget();
						PlayDeaggroClip();
					}
				}else{
					
					// If the player uses stealth during a chase, the guard gives up at once,
					// whatever the timer shows.
					GameObject fx = (GameObject)Instantiate(pConfused, CachedTransform.position + (Vector3.up * CachedCollider.bounds.size.y), Quaternion.identity);
					fx.transform.parent = CachedTransform;
					ActionDelay(2.5f);
					animation.Play ("confused");
					DropTarget();
					PlayDeaggroClip();
					CritterEscape.TrackEvent("Total Enemy Deaggros", true);
					CritterEscape.TrackEvent("Total Welk Guard Deaggros", true);
					AchievementsManager.CheckForAchievement("EscapeAlertedGuardByPickup", CritterEscape.EscapeAlertedGuardByPickup += 1);
				}
			}else{
					
				// The scan branch runs when no Target is held or after five chase ticks; the timer
				// starts again at 0 for the next chase.
				ResetTargetTimer = 0;				
				float viewdist = ViewDistance;
				if(CritterEscape.Alarmed){viewdist+=1000;}
				// Only stealth zeroes the radius here. A disguised player is still acquired and is
				// then saluted in the chase branch.
				if(CritterEscape.Player.StealthMode){viewdist=0;}
				REUnit _Target = GetNearestUnit("Team1",viewdist);
				CECharacter NewCharacter = null;
				if(_Target != null){NewCharacter = _Target.gameObject.GetComponent<CECharacter>();}
				bool ObjectInView = false;
				if(NewCharacter != null){
					// During an alarm any unit found counts as seen, even outside the field of
					// view.
					if(ObjectInFieldOfView(NewCharacter.CachedTransform) || CritterEscape.Alarmed){
						// target is in view, or we're in an alarmed state
						ObjectInView = true;
					}else if(NewCharacter.gameObject == CritterEscape.Player.gameObject && CritterEscape.Player.HulkMode && !BlockedByWall(NewCharacter.CachedTransform)){
						// target is the critter using rampage; check for line of sight (we ignore vertical FOV restrictions)
						sqrdist = (CachedTransform.position - NewCharacter.CachedTransform.position).sqrMagnitude;
						if(sqrdist < ViewDistance * ViewDistance){ObjectInView = true;}
					}
					if(ObjectInView){
						// With the Ninja hat, the first sighting plays the confused reaction and
						// the alert effect, and later sightings are only tallied. Once Suspecting
						// reaches 3, the next sighting acquires the target. The sightings need not
						// fall on consecutive ticks.
						if (!CritterEscape.Alarmed && CritterEscape.ActiveHat == "Ninja" && Suspecting < 3){
							if (Suspecting == 0){
								ActionDelay(.5f);
								animation.Play ("confused");
								PlayDeaggroClip();
								GameObject fx = (GameObject)Instantiate(pAlerted, CachedTransform.position + (Vector3.up * CachedCollider.bounds.size.y), Quaternion.identity);
								fx.transform.parent = CachedTransform;
							}
							Suspecting ++;
						}else{
							Suspecting = 0;
							if(NewCharacter != LastTarget && !NewCharacter.HasDied){
								// alert all nearby guards by firing off a sound. only play when alerting a new guard.
								if(LastTarget != null && LastTarget.Assailants.Contains(me)){
									LastTarget.Assailants.Remove(me);
								}
								if(!CritterEscape.Player.DisguiseMode){
									// The chime plays once per pursuit and never during an alarm.
									// The alert effect still spawns each time a new target is
									// taken.
									if(!CritterEscape.Alarmed && AlertReady){
										CritterEscape.PlaySound(sAlerted,Vector3.zero);
										AlertReady = false;
									}
									GameObject fx = (GameObject)Instantiate(pAlerted, CachedTransform.position + (Vector3.up * CachedCollider.bounds.size.y), Quaternion.identity);
									fx.transform.parent = CachedTransform;
								}
							}
							// Adds to TimesSeenByEnemies once per guard, and not while the player
							// is disguised.
							if(!HasSeenPlayer && !CritterEscape.Player.DisguiseMode){
								HasSeenPlayer = true;
								CritterEscape.TimesSeenByEnemies ++;
							}
							
							Target = NewCharacter;
							if(!Target.Assailants.Contains(me)){
								Target.Assailants.Add(me);	
							}
							LastTarget = NewCharacter;
							
							// Pathfinding is forced only while roaming: chasing turns it off, and
							// the roam branch turns it back on.
							AlwaysPathfind = false;
						}
					}else if(Target != null){
						ObjectInView = true;
					}
				}
				
				if(!ObjectInView){
					// roam the level; there is no target
					if(IsIdle){
						IdleCounter ++;
						// Only consecutive idle roaming ticks count, and reaching the threshold
						// does not clear the counter.
						if(IdleCounter > 5){
							DestinationInLineOfSight = true;
						}
					}else{
						IdleCounter = 0;
					}
					Random.seed ++;
					// Integer Random.Range(1, 80) returns 1 to 79, so a flavor line is tried on
					// about one roaming tick in 79, and only if the cooldown allows.
					int rand = Random.Range (1, 80);
					
					if(rand == 50){
						PlayFlavorClip();
					}
					AlwaysPathfind = true;
					Speed = WalkSpeed;
					// The guard keeps heading to its current waypoint until it arrives, then moves
					// on to the next one.
					if(!AtDestination){
						RoamToCurrentWaypoint();
					}else{
						RoamToNextWaypoint();
					}
				}
				
				

				
			}
			
		}
	}

	public void DropTarget(){
		// This is the same component that OnInitialized stored in me.
		CECharacter character = GetComponent<CECharacter>();
		if(Target != null && Target.Assailants.Contains(character)){
			Target.Assailants.Remove(character);
		}
		Target = null;
		LastTarget = null;
		// Re-arms the alert chime so the next new target triggers it again.
		AlertReady = true;
	}
	
	public void PerformAttack(CECharacter target){
		if(!target.HasDied){
			StartCoroutine(AttackRoutine(target));
		}
	}
	
	IEnumerator AttackRoutine(CECharacter target){


		
		
		// A stunned or dead guard does not attack, plays no swing and defeats nobody.
		if(!Stunned && !HasDied){
			ActionDelay(3);	
			animation.Play ("melee_attack1");
			
			if(target != null){
				if(target.gameObject == CritterEscape.Player.gameObject){
					CritterEscape.TrackEvent("Total Times Defeated", true);
					CritterEscape.TrackEvent("Total Times Defeated by Welk Guard", true);
					AchievementsManager.CheckForAchievement("KOdByWelkGuard", CritterEscape.KOdByWelkGuard += 1);
					// The player is caught rather than killed. The KO count is incremented inside
					// the call, and the new total goes to the achievement check.
					CritterEscape.Player.SetCaught(CachedTransform);
				}else{
					CritterEscape.TrackEvent("Total Caged Critters Defeated", true);
					CritterEscape.TrackEvent("Total Caged Critters Defeated by Welk Guard", true);
					AchievementsManager.CheckForAchievement ("CrittersSacrificed", CritterEscape.CrittersSacrificed += 1);
					target.Die();
				}
			}
			// The hit effect appears 0.3 s after the swing and is parented above the target's
			// head.
			yield return new WaitForSeconds(0.3f);
			GameObject fx = (GameObject)Instantiate(pAttack, target.CachedTransform.position + (Vector3.up * target.CachedCollider.bounds.size.y), Quaternion.identity);
			fx.transform.parent = target.CachedTransform;
		}
	}
	
	#region Salute
	public void PerformSalute(CECharacter target){
		if(!HasDied && !target.HasDied && !Encumbered()){
			StartCoroutine(SaluteRoutine(target));
		}
	}
	
	/// <summary>
	/// The waits add up to 1.9 s before DropTarget, so a disguised player is let go after one
	/// salute.
	/// </summary>
	IEnumerator SaluteRoutine(CECharacter target){
		ActionDelay(2.5f);
		FacePoint(target.CachedTransform.position);
		yield return new WaitForSeconds(.2f);
		animation.Play("salute");
		CritterEscape.PlaySound(sSalute,Vector3.zero);
		yield return new WaitForSeconds(1.7f);
		DropTarget();
	}
	#endregion
	
	public override void OnStatModified(string theStat, float byAmount){
		base.OnStatModified (theStat, byAmount);
	}

	public override void OnDestroyed(){
		base.OnDestroyed();
	}
	
	public override void OnEnterFrame(){
		base.OnEnterFrame();
	}
	
	/// <summary>
	/// Does not call base.Die. It hides the shadow, plays the knockdown animation and removes the
	/// object after two seconds, without adding to EnemiesDefeated.
	/// </summary>
	public override void Die(){
		
		Shadow.enabled = false;
		CurrentAnimationState = AnimationStates.ACTION;
		HasDied = true;
		animation.Play("knockdown");
		
		Destroy(gameObject,2);
	}
	
	public override void Burn() {
		base.Burn();
		

		// The HasDied check makes burning count as a defeat at most once, even if Burn runs again.
		// The guard stops and is removed after 1.5 s.
		if (!HasDied) {
			AchievementsManager.CheckForAchievement("WelkGuardsKOd", CritterEscape.WelkGuardsKOd += 1);
			CurrentAnimationState = AnimationStates.ACTION;
			CritterEscape.EnemiesDefeated ++;
			HasDied = true;
			Speed = 0; 
			animation.Play("burned");
			CritterEscape.PlaySound(sBurned,Vector3.zero, .7f);
			Destroy (gameObject, 1.5f);   
		}
	}
	
	public override void Melt() {
		base.Melt();
		
		
		// Works like Burn, but with the sink animation and sound.
		if (!HasDied) {
			AchievementsManager.CheckForAchievement("WelkGuardsKOd", CritterEscape.WelkGuardsKOd += 1);
			CurrentAnimationState = AnimationStates.ACTION;
			CritterEscape.EnemiesDefeated ++;
			HasDied = true;
			Speed = 0; 
			animation.Play("sink");
			CritterEscape.PlaySound(sSink,Vector3.zero, .7f);
			Destroy (gameObject, 1.5f);   
		}
	}
	
	#region Footsteps
	IEnumerator FootstepsRoutine() {
		while (!HasDied) {
			if(CritterEscape.Player != null){
				float plyrsqrdist = (CachedTransform.position - CritterEscape.Player.CachedTransform.position).sqrMagnitude;		
				// Steps are heard only within 40 units (a squared distance of 1600); farther away,
				// the loop waits one frame and checks again.
				if (plyrsqrdist < 1600) {
					// The step gap scales with RunSpeed/Speed: running gives 0.225 s, and walking
					// at half of RunSpeed doubles it to 0.45 s.
					float speedmod = (RunSpeed/Speed);
					if(!IsIdle && CritterEscape.GameplayActive){
						// 0.000625 is 1/1600. The volume is 0.5 next to the player and falls
						// linearly with squared distance to 0 at about 28 units (a squared
						// distance of 800), and it is held at 0 beyond that.
						float vol = 1f - (plyrsqrdist * .000625f) - .5f;
						if(vol < 0){vol = 0f;}
						CritterEscape.PlaySound (GetRandomFootStep(),Vector3.zero, vol);
					}
					
					// The wait runs even when no step plays, so the step rhythm continues.
					yield return new WaitForSeconds(.225f * speedmod);
				}
			}
			yield return 0;
		}
	}
	
	AudioClip GetRandomFootStep() {
		Random.seed ++;
		// Integer Random.Range excludes the maximum, giving 1 to 4, so each footstep clip is
		// equally likely.
		int rand = Random.Range (1, 5);
		switch (rand) {
		case 1: return sFootstep1;
		case 2: return sFootstep2;
		case 3: return sFootstep3;
		default: return sFootstep4;
		
		}
	}
	
	void PlayFlavorClip() {
		if (CanPlayFlavorClip) {
			
			Random.seed ++;
			// Gives 1 to 7, one value per flavor clip. The volume is 1 minus the squared distance
			// over 1600, for example 0.75 at 20 units.
			int rand = Random.Range (1, 8);

			switch (rand) {
			case 1: CritterEscape.PlaySound (sFlavor1,Vector3.zero, 1 - ((CachedTransform.position - CritterEscape.Player.CachedTransform.position).sqrMagnitude * .000625f)); break;
			case 2: CritterEscape.PlaySound (sFlavor2,Vector3.zero, 1 - ((CachedTransform.position - CritterEscape.Player.CachedTransform.position).sqrMagnitude * .000625f)); break;
			case 3: CritterEscape.PlaySound (sFlavor3,Vector3.zero, 1 - ((CachedTransform.position - CritterEscape.Player.CachedTransform.position).sqrMagnitude * .000625f)); break;
			case 4: CritterEscape.PlaySound (sFlavor4,Vector3.zero, 1 - ((CachedTransform.position - CritterEscape.Player.CachedTransform.position).sqrMagnitude * .000625f)); break;
			case 5: CritterEscape.PlaySound (sFlavor5,Vector3.zero, 1 - ((CachedTransform.position - CritterEscape.Player.CachedTransform.position).sqrMagnitude * .000625f)); break;
			case 6: CritterEscape.PlaySound (sFlavor6,Vector3.zero, 1 - ((CachedTransform.position - CritterEscape.Player.CachedTransform.position).sqrMagnitude * .000625f)); break;
			default: CritterEscape.PlaySound (sFlavor7, Vector3.zero, 1 - ((CachedTransform.position - CritterEscape.Player.CachedTransform.position).sqrMagnitude * .000625f)); break;
			
			}
			
			// Playing any clip restarts the cooldown, so flavor and deaggro lines share one gate.
			StartCoroutine(FlavorClipDelay());
		}
	}
	
	void PlayDeaggroClip() {
		if (CanPlayFlavorClip) {
			Random.seed ++;
			// Gives 1 to 3, one value per deaggro clip.
			int rand = Random.Range (1, 4);
			
			switch (rand) {
			case 1: CritterEscape.PlaySound (sDeaggro1,Vector3.zero, 1 - ((CachedTransform.position - CritterEscape.Player.CachedTransform.position).sqrMagnitude * .000625f)); break;
			case 2: CritterEscape.PlaySound (sDeaggro2,Vector3.zero, 1 - ((CachedTransform.position - CritterEscape.Player.CachedTransform.position).sqrMagnitude * .000625f)); break;
			default: CritterEscape.PlaySound (sDeaggro3, Vector3.zero, 1 - ((CachedTransform.position - CritterEscape.Player.CachedTransform.position).sqrMagnitude * .000625f)); break;
			}
			StartCoroutine(FlavorClipDelay());
		}
	}
	
	IEnumerator FlavorClipDelay() {
		CanPlayFlavorClip = false;
		Random.seed ++;
		// Integer Random.Range(3, 8) gives a wait of a whole 3 to 7 seconds.
		yield return new WaitForSeconds(Random.Range (3,8));
		CanPlayFlavorClip = true;
	}

	#endregion
}

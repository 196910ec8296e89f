/*
 * Drives a Team2 guard enemy that patrols waypoints, notices Team1 characters, chases and strikes
 * them, and can be knocked out. Each AI tick first checks whether the player's rampage puts the
 * guard in reach. It then either continues a pursuit of Target for up to five ticks, or rescans
 * for the nearest Team1 unit and roams waypoints when nothing is sensed. Target, LastTarget and
 * the target's Assailants list are kept in step by DropTarget and by the sensing code. Attacks and
 * salutes run as coroutines, and a separate coroutine plays distance-scaled footsteps until the
 * guard dies.
 */
using UnityEngine;
using System.Collections;

public class NPC_Guardamaton : CEEnemy {

    /// <summary>
    /// The character being pursued; while it is set, OnDestinationReached does not advance the
    /// patrol.
    /// </summary>
    [HideInInspector]
    public CECharacter Target;

    /// <summary>
    /// The last character this guard locked onto. Alert effects show only when a newly sensed
    /// character differs from it, and DropTarget clears it.
    /// </summary>
    [HideInInspector]
    public CECharacter LastTarget = null;

    /// <summary>
    /// Lets the discovery chime play once per engagement: it is cleared when the chime plays and
    /// set again by DropTarget.
    /// </summary>
    private bool AlertReady;

    public AudioClip sSalute;

    public GameObject pDeath;

    public AudioClip sFootstep1;
    public AudioClip sFootstep2;
    public AudioClip sFootstep3;
    public AudioClip sFootstep4;

    /// <summary>
    /// Counts AI ticks spent pursuing. Pursuit runs while it is below 5, losing sight can drop the
    /// target from 3 on, and the rescan branch sets it back to 0.
    /// </summary>
    private int ResetTargetTimer;

    /// <summary>
    /// Consecutive idle ticks in which nothing was sensed.
    /// </summary>
    private int IdleCounter;

    /// <summary>
    /// Number of sensings absorbed under the Ninja hat before the guard commits to a target.
    /// </summary>
    private int Suspecting;

    /// <summary>
    /// The CECharacter component on this object; it is the entry added to and removed from each
    /// target's Assailants list.
    /// </summary>
    private CECharacter me;

    public override void OnInitialized()
    {
        base.OnInitialized();

        // sAlerted, sDeath and sAttack are not declared in this class, so these loads fill
        // inherited fields; a missing resource leaves null through the as cast.
        sAlerted = Resources.Load("Game Sounds/discovery chime") as AudioClip;
        sDeath = Resources.Load("Game Sounds/guardamaton_death") as AudioClip;
        sAttack = Resources.Load("Game Sounds/guardamaton_melee_attack") as AudioClip;
        sSalute = Resources.Load("Game Sounds/guardamaton_salute") as AudioClip;

        sFootstep1 = Resources.Load("Game Sounds/guardamaton_footsteps1") as AudioClip;
        sFootstep2 = Resources.Load("Game Sounds/guardamaton_footsteps2") as AudioClip;
        sFootstep3 = Resources.Load("Game Sounds/guardamaton_footsteps3") as AudioClip;
        sFootstep4 = Resources.Load("Game Sounds/guardamaton_footsteps4") as AudioClip;

        ObeysAnimationStates = true;
        SetFaction("Team2");
        ActivateAI(0.25f);
        RoamToCurrentWaypoint();
        me = GetComponent<CECharacter>();
        AlertReady = true;
        animation.Play("combat_idle");
        ResetTargetTimer = 0;

        // Each initialized guard adds one to the shared enemy total.
        CritterEscape.TotalEnemies++;

        // Runs alongside the AI until HasDied is set, which ends the loop.
        StartCoroutine(FootstepsRoutine());
    }

    public override void OnWaypointReached()
    {
        base.OnWaypointReached();
    }

    public override void OnDestinationReached()
    {
        base.OnDestinationReached();
        // While chasing, arriving at the chase point does not move the guard on to the next
        // waypoint.
        if (Target == null)
        {
            RoamToNextWaypoint();
        }
    }

    public override void OnAITick()
    {
        base.OnAITick();

        if (CritterEscape.GameplayActive && !HasDied)
        {
            
            // This is a squared distance, so every comparison below is made against squared
            // values.
            float distanceToPlayer = (CachedTransform.position - CritterEscape.Player.CachedTransform.position).sqrMagnitude;
            // Rampage check: the squared distance is compared with AttackRange as it stands, so an
            // AttackRange of 9 reaches 3 units.
            if ((CritterEscape.Player.HulkMode || CritterEscape.Player.MightyMuckActive ) && distanceToPlayer <= CritterEscape.Player.AttackRange && !HasDied)
            {
                CurrentAnimationState = AnimationStates.ACTION;
                // The guard is knocked out by the rampage. It counts the defeat, triggers the
                // player's HulkAttack, and destroys itself after 2 seconds. The return skips all
                // pursuit and sensing for this tick.
                GameObject deathFX = (GameObject)GameObject.Instantiate(pDeath, CachedTransform.position + Vector3.up * CachedCollider.bounds.size.y, Quaternion.identity);
                deathFX.transform.parent = CachedTransform;
                CritterEscape.PlaySound(sDeath, Vector3.zero);
                CritterEscape.EnemiesDefeated ++;
                CritterEscape.Player.HulkAttack(CachedTransform);
                HasDied = true;
                animation.Play("death");
                CritterEscape.TrackEvent("Total Enemies Defeated", true);
                CritterEscape.TrackEvent("Total Enemies Defeated by Rampage", true);
                
                AchievementsManager.CheckForAchievement("GuardamatonsKOd", CritterEscape.GuardamatonsKOd += 1);
                
                Destroy(gameObject, 2);
                return;
            }

            // Pursuit branch: it runs while a target is set and fewer than 5 pursuit ticks have
            // passed, and the counter is raised first.
            if (Target != null && ResetTargetTimer < 5)
            {
                ResetTargetTimer ++;
                // If we are aggro'd we have a target that is still alive
                if (!CritterEscape.Player.StealthMode) 
                {
                    // distanceToPlayer is reused here for the distance to Target, which may be a
                    // critter rather than the player.
                    distanceToPlayer = (CachedTransform.position - Target.CachedTransform.position).sqrMagnitude;
                    // With a ViewDistance of 10 and an EnemyViewMod of 1, the threshold is 140,
                    // about 11.8 units. An active alarm keeps the pursuit going at any range.
                    if (distanceToPlayer < ViewDistance * ViewDistance * 1.4F * CritterEscape.EnemyViewMod || CritterEscape.Alarmed)
                    {
                        // Against a disguised player the guard salutes at walking speed instead of
                        // attacking.
                        if (CritterEscape.Player.DisguiseMode)
                        {
                            PerformSalute(Target);
                            Speed = WalkSpeed;
                        } else {
                            // Strikes when within 5 units, since 25 is that distance squared.
                            if (distanceToPlayer <= 25F)
                            {   
                                if (!Target.HasDied)
                                {
                                    // The player is never attacked while in HulkMode.
                                    if (!(Target.gameObject == CritterEscape.Player.gameObject && CritterEscape.Player.HulkMode))
                                    {
                                        PerformAttack(Target);
                                    }
                                } else {
                                    // A dead target is released so the guard can pick a new one.
                                    DropTarget();
                                }
                            } else {
                                // Out of striking range, the guard runs to the target's current
                                // position; this is reissued on every pursuit tick, so the
                                // destination tracks the target.
                                SetDestination(Target.CachedTransform.position);
                                Speed = RunSpeed;
                            }
                        }
                    } else if (ResetTargetTimer >= 3) {
                        // Losing sight only drops the target from the third pursuit tick on; on
                        // the first two ticks out of range, nothing changes.
                        CritterEscape.TrackEvent("Total Enemy Deaggros", true);
                        CritterEscape.TrackEvent("Total Guardamaton Deaggros", true);
                        DropTarget();
                    }
                } else {
                    // A stealthed player makes the guard show the confused effect, pause for 1.5
                    // seconds and forget its target.
                    GameObject FX = (GameObject)GameObject.Instantiate(pConfused, CachedTransform.position + Vector3.up * CachedCollider.bounds.size.y, Quaternion.identity);
                    FX.transform.parent = CachedTransform;
                    ActionDelay(1.5F);
                    animation.Play("confused");
                    DropTarget();
                    CritterEscape.TrackEvent("Total Enemy Deaggros", true);
                    CritterEscape.TrackEvent("Total Guardamaton Deaggros", true);
                }
            } else {

                // No target, or the pursuit ran its 5 ticks: reset the timer and look for one
                ResetTargetTimer = 0;
                
                // Explicitly set target if player is in line of sight
                float viewdist = ViewDistance;
                // An alarm adds 1000 to the search range. The stealth check comes after it and
                // sets the range to 0, so stealth wins even during an alarm.
                if (CritterEscape.Alarmed)
                {
                    viewdist += 1000;
                }
                if (CritterEscape.Player.StealthMode)
                {
                    viewdist = 0;
                }
                // The search uses the Team1 faction and the range computed above; the result may
                // be the player or any Team1 critter.
                REUnit player = GetNearestUnit("Team1", viewdist);
                CECharacter playerChar = null;
                if (player != null)
                {
                     playerChar = player.gameObject.GetComponent<CECharacter>();
                }

                // Do we sense are any critters in our radius we can detect?
                bool sensed = false;
                if (playerChar != null)
                {
                    // See critters in front at least
                    if (ObjectInFieldOfView(playerChar.CachedTransform) || CritterEscape.Alarmed) 
                    {
                        sensed = true;
                    } else if (playerChar.gameObject == CritterEscape.Player.gameObject && CritterEscape.Player.HulkMode) {
                        // If behind walls when unstealthed (as goliath) we don't see them
                        if (!BlockedByWall(playerChar.CachedTransform))
                        {
                            distanceToPlayer = (CachedTransform.position - playerChar.CachedTransform.position).sqrMagnitude;
                            // This fallback uses the plain ViewDistance squared, without the 1.4
                            // and EnemyViewMod factors used during pursuit.
                            if (distanceToPlayer < ViewDistance * ViewDistance)
                            {
                                sensed = true;
                            }
                        }
                    }

                    if (sensed)
                    {
                        // Do something when a player is detected and the player isn't already our target
                        if (CritterEscape.ActiveHat == "Ninja" && !CritterEscape.Alarmed && Suspecting < 3)
                        {
                            // Under the Ninja hat with no alarm, the first three sensings only
                            // raise suspicion, the first of them with a confused reaction, and the
                            // fourth locks on. Suspecting is reset only when a target is taken, so
                            // those sensings need not be consecutive.
                            if (Suspecting == 0)
                            {
                                ActionDelay(0.5F);
                                animation.Play("confused");
                                GameObject FX = (GameObject)GameObject.Instantiate(pAlerted, CachedTransform.position + Vector3.up * CachedCollider.bounds.size.y, Quaternion.identity);
                                FX.transform.parent = CachedTransform;
                            }
                            Suspecting++;
                        } else {
                            Suspecting = 0;
                            // Switching to a different living character first removes this guard
                            // from the previous target's Assailants.
                            if (playerChar != LastTarget && !playerChar.HasDied)
                            {
                                if (LastTarget != null && LastTarget.Assailants.Contains(me))
                                {
                                    LastTarget.Assailants.Remove(me);
                                }
                                if (!CritterEscape.Player.DisguiseMode)
                                {
                                    // The chime needs both no active alarm and AlertReady, so it
                                    // sounds once until DropTarget re-arms it.
                                    if (!CritterEscape.Alarmed && AlertReady)
                                    {
                                        CritterEscape.PlaySound(sAlerted, Vector3.zero);
                                        AlertReady = false;        
                                    }
                                    GameObject FX = (GameObject)GameObject.Instantiate(pAlerted, CachedTransform.position + Vector3.up * CachedCollider.bounds.size.y, Quaternion.identity);
                                    FX.transform.parent = CachedTransform;
                                }
                            }
                            // Counted the first time HasSeenPlayer is false here with no disguise,
                            // whichever Team1 character was sensed.
                            if (!HasSeenPlayer && !CritterEscape.Player.DisguiseMode)
                            {
                                HasSeenPlayer = true;
                                CritterEscape.TimesSeenByEnemies ++;
                            }
                            Target = playerChar;
                            // The Contains check keeps this guard in the target's Assailants only
                            // once. AlwaysPathfind is false while engaged and set back to true
                            // while roaming.
                            if (!Target.Assailants.Contains(me))
                            {
                                Target.Assailants.Add(me);
                            }
                            LastTarget = playerChar;
                            AlwaysPathfind = false;
                        }
                    } else if (Target != null) {
                        // If we have lost contact of the target because we are stealthed but previously aggro'd on a target, reset to only search for that target
                        sensed = true;
                    }
                }

                if (!sensed)
                {   
                    // On the sixth consecutive idle tick with nothing sensed,
                    // DestinationInLineOfSight is set; any non-idle tick restarts the count.
                    if (IsIdle)
                    {
                        IdleCounter++;
                        if (IdleCounter > 5)
                        {
                            DestinationInLineOfSight = true;
                        }
                    } else {
                        IdleCounter = 0;
                    }

                    // Travel from waypoint to waypoint since we don't see a target
                    AlwaysPathfind = true;
                    Speed = WalkSpeed;
                    // The guard keeps heading to the current waypoint until it arrives, then
                    // advances to the next one.
                    if (!AtDestination)
                    {
                        RoamToCurrentWaypoint();
                    } else {
                        RoamToNextWaypoint();
                    }
                }
            }
        }
    }

    public void DropTarget()
    {
        // This local me repeats the field's lookup and hides the field inside this method.
        CECharacter me = GetComponent<CECharacter>();
        if (Target != null && Target.Assailants.Contains(me))
        {
            Target.Assailants.Remove(me);
        }
        // Clearing both targets and re-arming AlertReady means a later detection of the same
        // character alerts again.
        Target = null;
        LastTarget = null;
        AlertReady = true;
    }

    public void PerformAttack(CECharacter target)
    {
        if (!target.HasDied)
        {
            StartCoroutine(AttackRoutine(target));
        }
    }

    private IEnumerator AttackRoutine(CECharacter target)
    {
        // The Stunned and HasDied state is checked before and after the 0.3 second windup, so a
        // guard stunned or killed during the swing lands no hit.
        if (!Stunned && !HasDied)
        {
            ActionDelay(3F);

            animation.Play("melee_attack1");

            CECharacter tempTarget = target;
            yield return new WaitForSeconds(0.3F);
            
            if (!Stunned && !HasDied)
            {
                // A target destroyed during the wait compares equal to null, so it is skipped.
                if (tempTarget != null)
                {
                    // The player is splattered rather than killed through Die; any other target
                    // dies and counts as a sacrificed critter.
                    if (tempTarget.gameObject == CritterEscape.Player.gameObject)
                    {
                        CritterEscape.TrackEvent("Total Times Defeated", true);
                        CritterEscape.TrackEvent("Total Times Defeated by Guardamaton", true);
                        CritterEscape.Player.SetSplattered();
                        AchievementsManager.CheckForAchievement("KOdByGuardamaton", CritterEscape.KOdByGuardamaton += 1);
                    } else {
                        CritterEscape.TrackEvent("Total Caged Critters Defeated", true);
                        CritterEscape.TrackEvent("Total Caged Critters Defeated by Guardamaton", true);
                        AchievementsManager.CheckForAchievement("CrittersSacrificed", CritterEscape.CrittersSacrificed += 1);
                        tempTarget.Die();
                    }
                }
                if (tempTarget != null)
                {
                    // The hit effect is parented to the target, so it moves with it.
                    GameObject hitFX = (GameObject)GameObject.Instantiate(pAttack, tempTarget.CachedTransform.position + Vector3.up * tempTarget.CachedCollider.bounds.size.y, Quaternion.identity);
                    hitFX.transform.parent = tempTarget.CachedTransform;
                }
            }
        }
    }

    public void PerformSalute(CECharacter target)
    {
        // The salute needs both characters alive and the guard not Encumbered.
        if (!HasDied && !target.HasDied && !Encumbered())
        {
            StartCoroutine(SaluteRoutine(target));
        }
    }

    private IEnumerator SaluteRoutine(CECharacter target)
    {
        // The target is dropped 0.2 + 1.7 = 1.9 seconds after the salute starts.
        ActionDelay(2.5F);

        FacePoint(target.CachedTransform.position);
        yield return new WaitForSeconds(0.2F);
        animation.Play("salute");

        CritterEscape.PlaySound(sSalute, Vector3.zero);

        yield return new WaitForSeconds(1.7F);
        DropTarget();
    }

    public override void OnStatModified(string theStat, float byAmount)
    {
        base.OnStatModified(theStat, byAmount);
    }

    public override void OnDestroyed()
    {
        base.OnDestroyed();
    }

    public override void OnEnterFrame()
    {
        base.OnEnterFrame();
    }

    public override void Melt ()
    {
        base.Melt ();

        // The HasDied guard counts this knockout once. Melt and Slice share the same body and
        // destroy the guard after 1.5 seconds, sooner than the rampage path's 2 seconds.
        if (!HasDied)
        {
            AchievementsManager.CheckForAchievement("GuardamatonsKOd", CritterEscape.GuardamatonsKOd += 1);
            CurrentAnimationState = AnimationStates.ACTION;
            CritterEscape.EnemiesDefeated ++;
            HasDied = true;
            Speed = 0;
            animation.Play("death");
            GameObject deathFX = (GameObject)GameObject.Instantiate(pDeath, CachedTransform.position + Vector3.up * CachedCollider.bounds.size.y, Quaternion.identity);
            deathFX.transform.parent = CachedTransform;
            CritterEscape.PlaySound(sDeath, Vector3.zero);

            Destroy(gameObject, 1.5F);
        }
    }

    public override void Slice ()
    {
        base.Slice ();

        if (!HasDied)
        {
            AchievementsManager.CheckForAchievement("GuardamatonsKOd", CritterEscape.GuardamatonsKOd += 1);
            CurrentAnimationState = AnimationStates.ACTION;
            CritterEscape.EnemiesDefeated ++;
            HasDied = true;
            Speed = 0;
            animation.Play("death");
            GameObject deathFX = (GameObject)GameObject.Instantiate(pDeath, CachedTransform.position + Vector3.up * CachedCollider.bounds.size.y, Quaternion.identity);
            deathFX.transform.parent = CachedTransform;
            CritterEscape.PlaySound(sDeath, Vector3.zero);

            Destroy(gameObject, 1.5F);
        }
    }

    private IEnumerator FootstepsRoutine()
    {
        while (!HasDied)
        {
            if (CritterEscape.Player != null)
            {
                float distanceToPlayer = (CachedTransform.position - CritterEscape.Player.CachedTransform.position).sqrMagnitude;
                // Footsteps play only within 40 units (1600 squared); farther away, the loop just
                // yields a frame at a time.
                if (distanceToPlayer < 1600)
                {             
                    // This is the step period factor: at half RunSpeed the ratio is 2, so steps
                    // are 0.8 seconds apart.
                    float animSpeed = RunSpeed / Speed;
                    if (!IsIdle && CritterEscape.GameplayActive)
                    {
                        // The volume works out to 0.5 minus the squared distance divided by 1600.
                        // At 20 units it is 0.5 − 400/1600 = 0.25, and beyond about 28.3 units
                        // (squared 800) it clamps to 0.
                        float footstepVol = 1 - distanceToPlayer * 0.000625F - 0.5F;
                        if (footstepVol < 0)
                        {
                            footstepVol = 0;
                        }
                        CritterEscape.PlaySound(GetRandomFootStep(), Vector3.zero, footstepVol);
                    }
                    yield return new WaitForSeconds(0.4f * animSpeed);
                }
            }
            // Yielding a frame here means the loop never spins twice within a single frame.
            yield return null;
        }
    }

    private AudioClip GetRandomFootStep()
    {
        Random.seed ++;
        // The integer Range excludes its maximum, so this yields 1 to 4, and the default case
        // covers 4.
        int randomStep = Random.Range(1, 5);

        switch(randomStep)
        {
        case 1:
            return sFootstep1;
        case 2:
            return sFootstep2;
        case 3:
            return sFootstep3;
        default:
            return sFootstep4;
        }
    }
    
}

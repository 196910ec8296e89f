/*
 * Trap that activates itself on a repeating timer and kills characters according to their faction.
 * OnInitialized creates ResidingColliders and starts a coroutine that calls Activate every
 * ActivationDelay seconds. While IsActive, an entering collider is hit at once. Otherwise the
 * collider is remembered until it leaves, and the first frame that sees IsActive hits every
 * remembered collider and empties the list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CETrap : REActor {

    public bool AffectsPlayer;
    public bool AffectsEnemies;

    public Collider CurrentObject;

    /// <summary>
    /// Seconds waited before each timed Activate call; it is read again on every pass of the loop,
    /// so changing it takes effect from the next wait.
    /// </summary>
    public float ActivationDelay;

    /// <summary>
    /// Colliders that entered while the trap was inactive and have not left yet; each is stored at
    /// most once.
    /// </summary>
    public List<Collider> ResidingColliders;

    /// <summary>
    /// Hits the character on obj when the trap affects its side: Team1 (player and critters)
    /// counts in KOdByTraps, enemies in KOdEnemiesWithTraps.
    /// </summary>
    public virtual void OnTriggerCharacter(Collider obj)
    {
        CECharacter character = obj.GetComponent<CECharacter>();
        if (character == null)
        {
            return;
        }
        if (character.Faction == "Team1")
        {
            if (AffectsPlayer)
            {
                AchievementsManager.CheckForAchievement("KOdByTraps", CritterEscape.KOdByTraps += 1);
                character.Die();
            }
        } else if (AffectsEnemies) {
            AchievementsManager.CheckForAchievement("KOdEnemiesWithTraps", CritterEscape.KOdEnemiesWithTraps += 1);
            character.Die();
        }
    }

    public void StartActivationTimer()
    {
        LoopActivationTimer();
    }

    public void StartActivationTimer(float delay)
    {
        ActivationDelay = delay;
        LoopActivationTimer();
    }

    private void LoopActivationTimer()
    {
        StartCoroutine (ActivationTimer ());
    }

    /// <summary>
    /// Each pass waits, activates with a null source, then starts a fresh coroutine, so the cycle
    /// repeats; each StartActivationTimer call adds another independent cycle.
    /// </summary>
    private IEnumerator ActivationTimer()
    {
        yield return new WaitForSeconds (ActivationDelay);
        Activate(null);
        LoopActivationTimer ();
    }

    void OnTriggerEnter(Collider obj)
    {
        if (IsActive)
        {
            OnTriggerCharacter(obj);
        } else {
            if (!ResidingColliders.Contains(obj))
            {
                ResidingColliders.Add(obj);
            }
        }
    }

    void OnTriggerExit(Collider obj)
    {
        if (ResidingColliders.Contains(obj))
        {
            ResidingColliders.Remove(obj);  
        }
    }
    
    public override void OnActivate(GameObject source)
    {  
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
        // The list has to exist before OnTriggerEnter, OnTriggerExit or OnEnterFrame touch it.
        ResidingColliders = new List<Collider> ();
        StartActivationTimer();
    }

    public override void OnDestroyed()
    {
        base.OnDestroyed();
    }

    public override void OnEnterFrame()
    {
        base.OnEnterFrame();

        // Remembered colliders are hit only on frames where IsActive holds, then cleared, so each
        // stay inside the trap is punished once.
        if (IsActive && ResidingColliders.Count > 0)
        {
            Debug.Log("Clearing colliders");
            foreach(Collider residingObject in ResidingColliders)
            {
                OnTriggerCharacter(residingObject);
            }
            ResidingColliders.Clear();
        }
    }
}

/*
 * Drives a rescued Team1 critter that follows the player. Each AI tick retargets the player's
 * position, copies the player's run speed and critter material, and picks the run, scared_run or
 * scared_idle animation. Each rescue raises the shared RescuedCritters count and widens this
 * critter's leeway values. All four death paths do nothing while the player's MightyMuckActive is
 * set. Otherwise each path marks the critter dead once, counts a lost critter, plays its own
 * animation or effect, and destroys the object two seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPC_RescuedCritter : CECharacter {

    public GameObject CachedModel;
    public Renderer CachedCritterRenderer;

    public AudioClip sSink;
    public AudioClip sDeath;
    public AudioClip sBurned;
    public AudioClip sSliced;

    public GameObject MeltingCritterPrefab;
    public GameObject SlicedCritterPrefab;

    public GameObject pZap;
    public Transform ZapBone;

    public override void OnInitialized()
    {
        base.OnInitialized();

        sSink = Resources.Load("Game Sounds/ce_bubbly_death") as AudioClip;
        sDeath = Resources.Load("Game Sounds/critter_death") as AudioClip;
        sBurned = Resources.Load("Game Sounds/critter_burned") as AudioClip;
        sSliced = Resources.Load("Game Sounds/lasergriddeath") as AudioClip;

        ObeysAnimationStates = false;
        SetFaction("Team1");
        ActivateAI(0.2f);
        CachedModel.animation.Play("idle");

        Random.seed++;
        float randomScale = Random.Range(0, 0.1f);
        CachedModel.transform.localScale = new Vector3(1 - randomScale, 1 - randomScale, 1 - randomScale);

        // The shared count is raised before the leeways are derived: if it was 0, this critter
        // gets (1 + 1) × 1.2 = 2.4, and the third rescued critter gets 4.8.
        CritterEscape.RescuedCritters ++;
        WaypointLeeway = (CritterEscape.RescuedCritters + 1) * 1.2f; 
        CompletionLeeway = (CritterEscape.RescuedCritters + 1) * 1.2f; 
    }

    public override void OnWaypointReached()
    {
        base.OnWaypointReached();
    }

    public override void OnDestinationReached()
    {
        base.OnDestinationReached();
    }

    public override void OnAITick()
    {
        base.OnAITick();

        // While the player is stealthed or disguised, all assailants are forgotten. Otherwise
        // destroyed entries are pruned through a separate list, because removing inside the
        // foreach would throw.
        if (CritterEscape.Player.StealthMode || CritterEscape.Player.DisguiseMode)
        {
            Assailants.Clear();
        } else
        {
            List<CECharacter> deleteAssailants = new List<CECharacter>();
            foreach (CECharacter assailant in Assailants)
            {
                if (assailant == null)
                {
                    deleteAssailants.Add(assailant);
                }
            }
            foreach (CECharacter deleteAssailant in deleteAssailants)
            {
                Assailants.Remove(deleteAssailant);
            }
        }

        if (!HasDied)
        {
            // While alive, the critter takes the material of the player's first critter renderer
            // each tick, so it matches the player's current look.
            CachedCritterRenderer.material = CritterEscape.Player.CachedCritterRenderers[0].material;
        }
       
        // RunSpeed follows the player's Speed plus BonusSpeed on every tick, even when the critter
        // is dead or gameplay is inactive.
        RunSpeed = CritterEscape.Player.Speed + CritterEscape.Player.BonusSpeed;
        if (!Encumbered() && CritterEscape.GameplayActive && !HasDied)
        {
            // The destination is reset to the player's position on every tick, so the critter
            // keeps chasing the player.
            SetDestination(CritterEscape.Player.CachedTransform.position);

            if (!AtDestination)
            {
                Speed = RunSpeed;

                // Speed equals RunSpeed at this point, so both run clips play at a rate of 1.
                float animSpeed = Speed / RunSpeed;
                CachedModel.animation["run"].speed = animSpeed;
                CachedModel.animation["scared_run"].speed = animSpeed;

                if (Assailants.Count > 0)
	            {
                    CachedModel.animation.Play("scared_run");
                } else {
                    CachedModel.animation.Play("run");
                }
            } else {
                Speed = 0;
                CachedModel.animation.Play("scared_idle");
            }
        }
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

    public override void Die()
    {
        // While MightyMuckActive is set, this and the other three death paths do nothing.
        // Otherwise the HasDied guard lets each critter add to LostCritters at most once.
        if (!HasDied && !CritterEscape.Player.MightyMuckActive)
        {
            CritterEscape.PlaySound(sDeath, Vector3.zero);
            HasDied = true;
            CritterEscape.LostCritters ++;
            Speed = 0;
            CachedModel.animation.Play("death");

            // Start cooldown to disappear automatically
            Destroy(gameObject, 2);
        }
    }

    public override void Burn()
    {
        base.Burn();

        if (!HasDied && !CritterEscape.Player.MightyMuckActive)
        {
            CritterEscape.LostCritters ++;
            HasDied = true;
            Speed = 0;
            // Reading Renderer.material gives this critter its own material copy to darken to 0.2
            // grey.
            CachedCritterRenderer.material.color = new Color(0.2F, 0.2F, 0.2F, 1F);
            CachedModel.animation.Play("burned");
            CritterEscape.PlaySound(sBurned, Vector3.zero);

            Destroy(gameObject, 2);
        }
    }

    public override void Melt()
    {
        base.Melt();

        if (!HasDied && !CritterEscape.Player.MightyMuckActive)
        {
            CritterEscape.LostCritters ++;
            HasDied = true;
            Speed = 0;
            // Melting plays the sink animation with the bubbly sound at 0.7 volume and spawns no
            // extra model.
            CachedModel.animation.Play("sink");

            CritterEscape.PlaySound(sSink, Vector3.zero, 0.7F);

            Destroy(gameObject, 2);
        }
    }

    public override void Slice()
    {
        base.Slice();

        if (!HasDied && !CritterEscape.Player.MightyMuckActive)
        {
            CritterEscape.LostCritters ++;
            HasDied = true;
            Speed = 0;

            // The zap effect is placed at ZapBone with its rotation and parented to it, so it
            // follows the bone and is destroyed with the critter.
            GameObject zap = (GameObject)GameObject.Instantiate(pZap);
            zap.transform.position = ZapBone.position;
            zap.transform.rotation = ZapBone.rotation;
            zap.transform.parent = ZapBone;
            
            CachedModel.animation.Play("zapped");
            CritterEscape.PlaySound(sSliced, Vector3.zero);
            
            Destroy(gameObject, 2);
        }
    }
	
}

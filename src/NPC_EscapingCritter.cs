/*
 * Drives an escaping Team1 critter that runs to the object tagged FinishPoint and removes itself
 * on arrival. OnInitialized loads sounds, randomizes the model size and sets the destination. Each
 * AI tick prunes or clears Assailants, then picks the run, scared_run or scared_idle animation.
 * Die, Burn, Melt and Slice each mark the critter dead once, stop it, show a distinct death and
 * destroy the object two seconds later.
 */
using UnityEngine;
using System.Collections.Generic;

public class NPC_EscapingCritter : CECharacter {

    public GameObject CachedModel;
    public Renderer CachedCritterRenderer;

    public AudioClip sDeath;
    public AudioClip sBurned;
    public AudioClip sSliced;

    public GameObject MeltingCritterPrefab;
    public GameObject SlicedCritterPrefab;

    public override void OnInitialized()
    {
        base.OnInitialized();
        
        // The as cast leaves a clip null when the resource is missing or is not an AudioClip.
        sDeath = Resources.Load("Game Sounds/critter_death") as AudioClip;
        sBurned = Resources.Load("Game Sounds/critter_burned") as AudioClip;
        sSliced = Resources.Load("Game Sounds/critter_sliced") as AudioClip;

        ObeysAnimationStates = false;
        SetFaction("Team1");
        ActivateAI(0.2f);
        CachedModel.animation.Play("idle");

        // Bumping the global Random.seed reseeds Unity's shared generator, which also shifts every
        // later Random draw made anywhere else.
        Random.seed++;
        // Range(0, 0.1f) returns a float from 0 to 0.1, so the uniform scale falls between 0.9 and
        // 1.0; for example, a draw of 0.04 gives 0.96 on each axis.
        float randomScale = Random.Range(0, 0.1f);
        CachedModel.transform.localScale = new Vector3(1 - randomScale, 1 - randomScale, 1 - randomScale);

        // Needs an object tagged FinishPoint in the scene, because FindGameObjectWithTag returns
        // null when none exists.
        Vector3 endPoint = GameObject.FindGameObjectWithTag("FinishPoint").transform.position;
        SetDestination(endPoint);
    }

    public override void OnWaypointReached()
    {
        base.OnWaypointReached();
    }

    public override void OnDestinationReached()
    {
        base.OnDestinationReached();

        // Reaching the finish removes the critter immediately, with no delay.
        Destroy(gameObject);
    }

    public override void OnAITick()
    {
        base.OnAITick();

        // While the player is stealthed or disguised, all assailants are forgotten, so the critter
        // stops playing scared_run. Otherwise only destroyed assailants, which compare equal to
        // null, are pruned. They are removed through a separate list because changing Assailants
        // inside its own foreach would throw.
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

        if (!Encumbered() && CritterEscape.GameplayActive && !HasDied)
        {
            if (!AtDestination)
            {
                Speed = RunSpeed;

                // Speed was just set to RunSpeed, so this ratio is 1 and both run clips play at
                // their normal rate.
                float animSpeed = Speed / RunSpeed;
                CachedModel.animation["run"].speed = animSpeed;
                CachedModel.animation["scared_run"].speed = animSpeed;

                // Any remaining assailant switches the critter to the frightened run.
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
        // The HasDied guard keeps a second hit from replaying the death sound and animation.
        if (!HasDied)
        {
            CritterEscape.PlaySound(sDeath, Vector3.zero);
            HasDied = true;
            Speed = 0;
            CachedModel.animation.Play("death");

            // Start cooldown to disappear automatically
            Destroy(gameObject, 2);
        }
    }

    public override void Burn()
    {
        base.Burn();

        if (!HasDied)
        {
            HasDied = true;
            Speed = 0;
            // Reading Renderer.material gives this renderer its own material copy, so only this
            // critter turns dark grey (0.2 on each colour channel).
            CachedCritterRenderer.material.color = new Color(0.2F, 0.2F, 0.2F, 1F);
            CachedModel.animation.Play("burned");
            CritterEscape.PlaySound(sBurned, Vector3.zero);

            Destroy(gameObject, 2);
        }
    }

    public override void Melt()
    {
        base.Melt();

        if (!HasDied)
        {
            HasDied = true;
            Speed = 0;
            // The critter's own mesh is hidden and a melting model is spawned at the same position
            // and scale. It is parented to this transform, so the delayed Destroy removes it as
            // well.
            CachedCritterRenderer.enabled = false;

            GameObject goMeltingCritter = (GameObject)GameObject.Instantiate(MeltingCritterPrefab);
            goMeltingCritter.transform.position = CachedTransform.position;
            goMeltingCritter.transform.localScale = CachedTransform.localScale;
            goMeltingCritter.transform.parent = CachedTransform;
            Transform[] meltyCritBones = goMeltingCritter.GetComponentsInChildren<Transform>();
            // Hides every part of the spawned model that is named helmet.
            foreach (Transform meltyCritBone in meltyCritBones)
            {
                if (meltyCritBone.name == "helmet")
                {
                    meltyCritBone.renderer.enabled = false;
                }
            }

            CritterEscape.PlaySound(sDeath, Vector3.zero);

            Destroy(gameObject, 2);
        }
    }

    public override void Slice()
    {
        base.Slice();

        if (!HasDied)
        {
            HasDied = true;
            Speed = 0;
            // Same swap as in Melt, but with the sliced model and the slicing sound.
            CachedCritterRenderer.enabled = false;
            
            GameObject goSlicedCritter = (GameObject)GameObject.Instantiate(SlicedCritterPrefab);
            goSlicedCritter.transform.position = CachedTransform.position;
            goSlicedCritter.transform.localScale = CachedTransform.localScale;
            goSlicedCritter.transform.parent = CachedTransform;
            Transform[] slicedCritBones = goSlicedCritter.GetComponentsInChildren<Transform>();
            foreach (Transform slicedCritBone in slicedCritBones)
            {
                if (slicedCritBone.name == "helmet")
                {
                    slicedCritBone.renderer.enabled = false;
                }
            }

            CritterEscape.PlaySound(sSliced, Vector3.zero);
            
            Destroy(gameObject, 2);
        }
    }

}

/*
 * Trigger switch that, while active, calls Activate with the entering object when it carries a
 * CEPlayer, then raises the SwitchesHit tally for achievements; its other overrides only defer to
 * the base.
 */
using UnityEngine;

public class CESwitch : REDirector {

    void OnTriggerEnter(Collider obj)
    {
        if (IsActive && obj.gameObject.GetComponent<CEPlayer>() != null)
        {
            Activate(obj.gameObject);
            // The += runs first, so the achievement check receives the already incremented
            // SwitchesHit total.
            AchievementsManager.CheckForAchievement("SwitchesHit", CritterEscape.SwitchesHit += 1);
        }
    }

    public override void OnActivate(GameObject source)
    {
        base.OnActivate(source);
    }

    public override void OnInitialized()
    {
        base.OnInitialized();
    }

    public override void OnDestroyed()
    {
        base.OnDestroyed();
    }

    public override void OnEnterFrame()
    {
        base.OnEnterFrame();
    }

}

using UnityEngine;

/// <summary>
/// The player's critter. Being caught or splattered fails the level once; reaching the
/// FinishPoint completes it, unless it has died. Each bought power stays on for the rest of the level.
/// </summary>
public class CEPlayer : CECharacter
{
    public bool HulkMode;
    public bool StealthMode;
    public bool DisguiseMode;
    public bool GaseousMode;
    public bool MightyMuckActive;

    /// <summary>
    /// Squared distance within which a rampage hits.
    /// </summary>
    public float AttackRange = 9;
    public float BonusSpeed;
    public Renderer[] CachedCritterRenderers;

    public AudioClip sAttack;

    public override void OnInitialized()
    {
        base.OnInitialized();
        SetFaction("Team1");
        CachedCritterRenderers = GetComponentsInChildren<Renderer>();
        sAttack = Resources.Load("Game Sounds/critter_attack") as AudioClip;
    }

    void OnTriggerEnter(Collider obj)
    {
        if (obj.tag == "FinishPoint" && !HasDied)
        {
            CritterEscape.CompleteLevel();
        }
    }

    public void HulkAttack(Transform t)
    {
        FacePoint(t.position);
        CritterEscape.PlaySound(sAttack, Vector3.zero);
    }

    public void SetCaught(Transform by)
    {
        Die();
    }

    public void SetSplattered()
    {
        Die();
    }

    public override void Die()
    {
        if (!HasDied)
        {
            HasDied = true;
            CritterEscape.FailLevel();
        }
    }

    public void ActivateInfiniHulk()
    {
        HulkMode = true;
    }

    public void ActivateInfiniGhost()
    {
        StealthMode = true;
    }

    /// <summary>
    /// Doubles the player's speed.
    /// </summary>
    public void ActivateInfiniLightning()
    {
        BonusSpeed = Speed;
    }

    public void ActivateInfiniWelkUniform()
    {
        DisguiseMode = true;
    }

    public void ActivateMightyMuck()
    {
        MightyMuckActive = true;
    }
}

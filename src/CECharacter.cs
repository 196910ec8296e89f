using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A character of the game: the player, a critter or an enemy. Assailants are the enemies chasing
/// it.
/// </summary>
public class CECharacter : CEUnit
{
    public Collider CachedCollider;
    public List<CECharacter> Assailants = new List<CECharacter>();
    public bool HasDied;
    public float RunSpeed = 9;

    public override void OnInitialized()
    {
        base.OnInitialized();
        CachedCollider = collider;
    }

    public virtual void OnStatModified(string theStat, float byAmount)
    {
    }

    public virtual void Die()
    {
        HasDied = true;
    }

    /// <summary>
    /// Burn, Melt and Slice only stop the character here; whether it dies is the subclass's call.
    /// </summary>
    public virtual void Burn()
    {
        Speed = 0;
    }

    public virtual void Melt()
    {
        Speed = 0;
    }

    public virtual void Slice()
    {
        Speed = 0;
    }
}

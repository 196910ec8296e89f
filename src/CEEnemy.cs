using UnityEngine;

/// <summary>
/// What the enemies share: walking speed, their alert, death and attack clips, and the effects
/// set in the scene.
/// </summary>
public class CEEnemy : CECharacter
{
    /// <summary>
    /// Path search options; a straight-line move reads none of them.
    /// </summary>
    public class Seeker
    {
        public bool removeFirst;
    }

    public float WalkSpeed = 4.5f;
    public bool HasSeenPlayer;
    public Seeker PathSeeker = new Seeker();

    public AudioClip sAlerted;
    public AudioClip sDeath;
    public AudioClip sAttack;

    public GameObject pAlerted;
    public GameObject pConfused;
    public GameObject pAttack;
}

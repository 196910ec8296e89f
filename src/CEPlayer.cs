using UnityEngine;

// SKELETON
public class CEPlayer : CECharacter
{
	public bool HulkMode, StealthMode, DisguiseMode, GaseousMode, MightyMuckActive;
	public float AttackRange, BonusSpeed;
	public Renderer[] CachedCritterRenderers;
	public void HulkAttack(Transform t) { }
	public void SetCaught(Transform by) { CritterEscape.FailLevel(); }
	public void SetSplattered() { CritterEscape.FailLevel(); }
	public void ActivateInfiniHulk() { HulkMode = true; }
	public void ActivateInfiniGhost() { StealthMode = true; }
	public void ActivateInfiniLightning() { BonusSpeed = 2; }
	public void ActivateInfiniWelkUniform() { DisguiseMode = true; }
	public void ActivateMightyMuck() { MightyMuckActive = true; }
}

using System.Collections.Generic;
using UnityEngine;

// SKELETON
public class CECharacter : CEUnit
{
	public Transform CachedTransform;
	public Collider CachedCollider;
	public List<CECharacter> Assailants = new List<CECharacter>();
	public bool HasDied;
	public bool ObeysAnimationStates;
	public float Speed, RunSpeed, WaypointLeeway, CompletionLeeway;
	public bool AtDestination;
	public void SetFaction(string faction) { }
	public void ActivateAI(float seconds) { }
	public void SetDestination(Vector3 destination) { }
	public bool Encumbered() { return false; }
	public virtual void OnWaypointReached() { }
	public virtual void OnDestinationReached() { }
	public virtual void OnAITick() { }
	public virtual void OnStatModified(string theStat, float byAmount) { }
	public virtual void Die() { HasDied = true; }
	public virtual void Burn() { }
	public virtual void Melt() { }
	public virtual void Slice() { }
}

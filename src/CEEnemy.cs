using UnityEngine;

// SKELETON
public class CEEnemy : CECharacter
{
	public enum AnimationStates { IDLE, MOVING, ACTION }
	public class Seeker { public bool removeFirst; }
	public AnimationStates CurrentAnimationState;
	public float ViewDistance, WalkSpeed;
	public bool HasSeenPlayer, IsIdle, Stunned, DestinationInLineOfSight, AlwaysPathfind, PathingEnabled, RotatesTowardDestination, IgnoreSleepTimer;
	public Seeker PathSeeker = new Seeker();
	public AudioClip sAlerted, sDeath, sAttack;
	public GameObject pAlerted, pConfused, pAttack;
	public REUnit GetNearestUnit(string faction, float radius) { return null; }
	public bool ObjectInFieldOfView(Transform t) { return false; }
	public bool BlockedByWall(Transform t) { return false; }
	public bool CheckLineOfSightFromRegistration(Vector3 point) { return false; }
	public void RoamToCurrentWaypoint() { }
	public void RoamToNextWaypoint() { }
	public void ActionDelay(float t) { }
	public void Stun(float t) { }
	public void FacePoint(Vector3 p) { }
}

using System.Collections;
using UnityEngine;

/// <summary>
/// A unit of a faction that thinks every so many seconds (OnAITick) and walks in a straight line
/// to its destination or along its Waypoints.
/// </summary>
public class REUnit : REActor
{
    public enum AnimationStates { IDLE, ACTION }

    public string Faction;
    public Transform CachedTransform;

    public float Speed = 4.5f;
    public float WaypointLeeway = 1;
    public float CompletionLeeway = 1;
    public Transform[] Waypoints = new Transform[0];
    public bool AtDestination;
    public bool IsIdle = true;
    public bool PathingEnabled = true;
    public bool RotatesTowardDestination = true;
    public bool ObeysAnimationStates;
    public AnimationStates CurrentAnimationState;

    public float ViewDistance = 10;
    /// <summary>
    /// Width of the view cone in degrees.
    /// </summary>
    public float ViewAngle = 90;

    // Path hints: moves are straight lines, so nothing reads them.
    public bool AlwaysPathfind;
    public bool DestinationInLineOfSight;
    public bool IgnoreSleepTimer;

    private Vector3 Destination;
    private bool HasDestination;
    private bool Roaming;
    private bool WaypointReached;
    private int CurrentWaypoint;
    private float EncumberedUntil;
    private float StunnedUntil;
    private float AIInterval;

    public bool Stunned
    {
        get { return Time.time < StunnedUntil; }
    }

    void Awake()
    {
        // Cached before any Start, so units may read each other's transform in OnInitialized.
        CachedTransform = transform;
    }

    public void SetFaction(string faction)
    {
        Faction = faction;
    }

    /// <summary>
    /// The nearest other unit of the faction closer than radius, or null.
    /// </summary>
    public REUnit GetNearestUnit(string faction, float radius)
    {
        REUnit nearest = null;
        float nearestSqrDist = radius * radius;
        foreach (REUnit unit in FindObjectsOfType(typeof(REUnit)))
        {
            float sqrDist = (unit.transform.position - CachedTransform.position).sqrMagnitude;
            if (unit != this && unit.Faction == faction && sqrDist < nearestSqrDist)
            {
                nearest = unit;
                nearestSqrDist = sqrDist;
            }
        }
        return nearest;
    }

    /// <summary>
    /// Calls OnAITick every so many seconds of game time.
    /// </summary>
    public void ActivateAI(float seconds)
    {
        AIInterval = seconds;
        StartCoroutine(AITimer());
    }

    private IEnumerator AITimer()
    {
        while (true)
        {
            yield return new WaitForSeconds(AIInterval);
            OnAITick();
        }
    }

    public virtual void OnAITick()
    {
    }

    public void SetDestination(Vector3 destination)
    {
        Destination = destination;
        HasDestination = true;
        AtDestination = false;
        Roaming = false;
    }

    public void RoamToCurrentWaypoint()
    {
        if (Waypoints.Length > 0)
        {
            SetDestination(Waypoints[CurrentWaypoint].position);
            Roaming = true;
            WaypointReached = false;
        }
    }

    public void RoamToNextWaypoint()
    {
        if (Waypoints.Length > 0)
        {
            CurrentWaypoint = (CurrentWaypoint + 1) % Waypoints.Length;
            RoamToCurrentWaypoint();
        }
    }

    public virtual void OnWaypointReached()
    {
    }

    public virtual void OnDestinationReached()
    {
    }

    /// <summary>
    /// The unit takes no steps for t seconds.
    /// </summary>
    public void ActionDelay(float t)
    {
        EncumberedUntil = Mathf.Max(EncumberedUntil, Time.time + t);
    }

    public void Stun(float t)
    {
        ActionDelay(t);
        StunnedUntil = Time.time + t;
    }

    public bool Encumbered()
    {
        return Time.time < EncumberedUntil;
    }

    /// <summary>
    /// Turns about the vertical axis to face the point.
    /// </summary>
    public void FacePoint(Vector3 point)
    {
        point.y = CachedTransform.position.y;
        CachedTransform.LookAt(point);
    }

    /// <summary>
    /// In front within the view cone, within ViewDistance, and no wall between.
    /// </summary>
    public bool ObjectInFieldOfView(Transform t)
    {
        Vector3 offset = t.position - CachedTransform.position;
        return offset.sqrMagnitude <= ViewDistance * ViewDistance
            && Vector3.Angle(CachedTransform.forward, offset) <= ViewAngle * 0.5f
            && !BlockedByWall(t);
    }

    public bool BlockedByWall(Transform t)
    {
        return CheckLineOfSightFromRegistration(t.position);
    }

    /// <summary>
    /// True when a solid collider lies between the unit's position and the point; neither the
    /// unit's own collider nor the one holding the point counts.
    /// </summary>
    public bool CheckLineOfSightFromRegistration(Vector3 point)
    {
        RaycastHit hit;
        return Physics.Linecast(CachedTransform.position, point, out hit)
            && hit.collider.gameObject != gameObject && !hit.collider.bounds.Contains(point);
    }

    public override void OnEnterFrame()
    {
        base.OnEnterFrame();
        Vector3 start = CachedTransform.position;
        if (HasDestination && !AtDestination)
        {
            if ((Destination - start).magnitude > CompletionLeeway && PathingEnabled && !Encumbered()
                && !(ObeysAnimationStates && CurrentAnimationState == AnimationStates.ACTION))
            {
                if (RotatesTowardDestination)
                {
                    FacePoint(Destination);
                }
                CachedTransform.position = Vector3.MoveTowards(start, Destination, Speed * Time.deltaTime);
            }
            float distance = (Destination - CachedTransform.position).magnitude;
            if (Roaming && !WaypointReached && distance <= WaypointLeeway)
            {
                WaypointReached = true;
                OnWaypointReached();
            }
            if (!AtDestination && distance <= CompletionLeeway)
            {
                AtDestination = true;
                OnDestinationReached();
            }
        }
        IsIdle = CachedTransform.position == start;
    }
}

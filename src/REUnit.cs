using UnityEngine;

// SKELETON
public class REUnit : REActor
{
}

using UnityEngine;

// SKELETON
public class REDirector : REActor
{
	public REActor[] Targets;
}

using UnityEngine;

// SKELETON
public class LaserBlast : MonoBehaviour
{
	public Transform Target;
}

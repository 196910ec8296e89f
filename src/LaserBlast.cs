using UnityEngine;

/// <summary>
/// Flies to its Target and removes itself there.
/// </summary>
public class LaserBlast : MonoBehaviour
{
    public Transform Target;
    public float Speed = 40;

    void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, Target.position, Speed * Time.deltaTime);
        if (transform.position == Target.position)
        {
            Destroy(gameObject);
        }
    }
}

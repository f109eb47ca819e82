using UnityEngine;

/// <summary>
/// Turns its object about the vertical axis so that it faces target.
/// </summary>
public class FaceTarget : MonoBehaviour
{
    public Transform target;

    public void LookIt()
    {
        Vector3 direction = target.position - transform.position;
        // Only the heading counts, so the object stays upright.
        direction.y = 0f;
        if (direction.sqrMagnitude > 0f)
        {
            transform.rotation = Quaternion.LookRotation(direction);
        }
    }
}

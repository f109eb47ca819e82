/*
 * Places each listed transform on a horizontal circle of radius around originTarget, stepping
 * clockwise from startAngle. Each transform is turned to face outward from the centre, keeping
 * only its yaw.
 */
using UnityEngine;

public class ElementCirclePositioner : MonoBehaviour {

    public bool useWholeCircle;
    public float separationAngle;
    public float radius;
    public float startAngle = 90;
    public Transform originTarget;
    public Transform[] elements;

	// Use this for initialization
	void Start () {

        float currentAngle = startAngle;
        Vector3 originTargetPosition = originTarget.position;

        if (useWholeCircle)
        {
            // With useWholeCircle set, the elements share the circle evenly; 4 elements give 90
            // degrees each.
            separationAngle = 360f / elements.Length;

        }

        foreach (Transform t in elements) {

            float angle = Mathf.Deg2Rad * currentAngle;
            float newX = originTargetPosition.x + radius * Mathf.Cos(angle);
            float newZ = originTargetPosition.z + radius * Mathf.Sin(angle);
            
            // The height is fixed at world y 0, whatever the origin's height.
            Vector3 position = new Vector3(newX, 0, newZ);
            t.position = position;

            // Subtracting the angle steps the elements clockwise, seen from above.
            currentAngle -= separationAngle;

            Vector3 directionTo = t.position - originTargetPosition;
            Quaternion rotation = Quaternion.LookRotation(directionTo);
            Vector3 euler = rotation.eulerAngles;
            // Zeroing the pitch keeps the element upright while facing away from the centre.
            euler.x = 0;
            t.rotation = Quaternion.Euler(euler);
         
        }
	}
	
	
}

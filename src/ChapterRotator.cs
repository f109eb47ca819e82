/*
 * Rotates this object around axis while the Gvr controller touchpad is touched away from its
 * centre, or on every frame when useController is off, and restores the starting rotation when the
 * controller is recentered.
 */
using UnityEngine;

public class ChapterRotator : MonoBehaviour {

    const float TOUCHPAD_RADIUS = 0.012f;
    const float MOVELIMIT_TOUCHPAD_RADIUS = 0.3f * TOUCHPAD_RADIUS;

    
    public Vector3 axis;
    public bool useController = true;
    public float speed = 90f;
    Quaternion originalRotation;
	// Use this for initialization
	void Start () {
        originalRotation = transform.rotation;
	}
	
	// Update is called once per frame
	void Update () {
        if (GvrController.IsTouching || !useController)
        {
            // TouchPos.x from 0 to 1 maps to -TOUCHPAD_RADIUS to +TOUCHPAD_RADIUS; for example, x
            // 0.9 gives 0.4 * 2 * 0.012 = 0.0096.
            float deltaTouchPad = (GvrController.TouchPos.x - 0.5f) * 2f * TOUCHPAD_RADIUS;

            // This is a dead zone of 0.3 * 0.012 = 0.0036 on each side; 0.0096 passes it, while
            // 0.003 leaves the rotation unchanged.
            if ((deltaTouchPad < 0 && deltaTouchPad < -MOVELIMIT_TOUCHPAD_RADIUS) || 
                (0 <= deltaTouchPad && MOVELIMIT_TOUCHPAD_RADIUS < deltaTouchPad))
            {
                Vector3 euler = transform.rotation.eulerAngles;

                // The sign is negated, so with speed 90 an offset of 0.0096 turns the object by
                // -0.864 degrees per second along axis.
                float delta = speed * deltaTouchPad * -1;
                Vector3 newEuler = euler + axis * delta * Time.deltaTime;

                transform.rotation = Quaternion.Euler(newEuler);
            }
        }

        if (GvrController.Recentered)
        {

            transform.rotation = originalRotation;
            Debug.Log("Recentered " + transform.rotation);
        }
    }
}

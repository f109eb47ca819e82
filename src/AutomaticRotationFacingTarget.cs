using UnityEngine;
/// <summary>
/// Circles a camera around target at radius, height above its own start point, sweeping from
/// initAngle to endAngle.
/// </summary>
public class AutomaticRotationFacingTarget : MonoBehaviour
{

    public float time;
    float currentPerc;
    public float height = 5f; //Height above the target
    public float radius;
    public float endAngle = 360f;
    public Transform target;
    public float initAngle;
    float speed;
    Vector3 originalPosition;
    Vector3 targetPosition;
    Transform myTrans;

    //Called when we want an external script to define our target
    public Transform Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
            myTrans.LookAt(target);
            // The orbit centre is cached here, so a moving target is not followed, only looked at.
            targetPosition = target.position;

        }
    }


    public void StartTravelling()
    {
        // Speed is in progress per second; one full sweep should take about time seconds.
        speed = RALNEZO.MotionEqHelp.Speed(1, time);
    }

    public void StopTravelling()
    {
        // Any value of zero or below stops Update from moving the object.
        speed = -1f;
    }


    void Awake()
    {

        speed = -1f;
        myTrans = transform;
        originalPosition = myTrans.position;
        // A target set in the inspector is circled too, its position cached as the Target setter does.
        if (target)
        {
            targetPosition = target.position;
        }

    }

    void Update()
    {
        if (speed > 0f)
        {
            RotateCamera();

        }
    }


    void RotateCamera()
    {
        //Set the camera position on target opposite point
        if (currentPerc > 1)
        {
            currentPerc = 0;
        }
        currentPerc += Time.deltaTime * speed;

        float currentAngle = Mathf.Lerp(initAngle, endAngle, currentPerc);
        float angle = Mathf.Deg2Rad * currentAngle;


        //Get the variable to place our camera
        float newX = targetPosition.x + radius * Mathf.Cos(angle);
        // Height is added to the starting y, not to the target's y.
        float newY = originalPosition.y + height;
        // Angle 0 is along +X and 90 degrees along +Z, e.g. radius 10 at 90 gives (tx, y, tz+10).
        float newZ = targetPosition.z + radius * Mathf.Sin(angle);


        Vector3 newPosition = new Vector3(newX, newY, newZ);

        myTrans.position = newPosition;

        if (target)
        {
            myTrans.LookAt(target);
        }
    }
}

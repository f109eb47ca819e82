/*
 * Keeps a UI object at distanceFromCamera along the camera's forward direction, at its own height,
 * turned with the camera's yaw. It updates every frame while followCamera is set, on recenter, or
 * when ScreenManager calls SetFacingCamera before a fade.
 */
using UnityEngine;

public class UIFaceCamera : MonoBehaviour {

    public float distanceFromCamera;
    public bool followCamera = true;

    public Transform cameraTrans;
    Transform myTrans;

    public void SetFacingCamera()
    {
        // Start is called here so that cameraTrans and myTrans are filled even when this runs
        // before Unity's Start.
        Start();
        Vector3 distanceVerctor = cameraTrans.forward * distanceFromCamera;
        Vector3 initPos = myTrans.position;
        Vector3 finalPos = cameraTrans.position + distanceVerctor;

        initPos.x = finalPos.x;
        // Only x and z follow the camera, so the object keeps its own height.
        initPos.y = myTrans.position.y;
        initPos.z = finalPos.z;

        myTrans.position = initPos;

        // Compute a rotation towards the cameraTrans, but remaining flat on the ground.
        Quaternion rotation = Quaternion.LookRotation(distanceVerctor);
        Vector3 euler = rotation.eulerAngles;
        // Without the pitch, the object does not tilt when the camera looks up or down.
        euler.x = 0f;
        myTrans.rotation = Quaternion.Euler(euler);
    }

    void Start()
    {
        if (cameraTrans == null)
        {
            cameraTrans = Camera.main.transform;
        }

        if (myTrans == null)
        {
            myTrans = transform;
        }
    }

    void Update()
    {
        // A recenter repositions the object even when followCamera is off.
        if (followCamera || GvrController.Recentered)
            SetFacingCamera();
    }
}

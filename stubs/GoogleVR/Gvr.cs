// Stand-in for Google VR (not the real SDK): the controller state, which the host sets as the device would,
// and the head tracking switches.
using UnityEngine;

public static class GvrController
{
    public static bool IsTouching;
    public static Vector2 TouchPos;
    public static bool Recentered;
    public static bool ClickButtonUp;

    internal static void Reset()
    {
        IsTouching = false;
        TouchPos = new Vector2(0f, 0f);
        Recentered = false;
        ClickButtonUp = false;
    }
}

public class GvrHead : MonoBehaviour
{
    public bool trackRotation = true;
    public bool trackPosition = true;
}

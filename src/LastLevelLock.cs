/*
 * Enables this object's collider only when the saved star total reaches numStars.
 */
using UnityEngine;

public class LastLevelLock : MonoBehaviour {

    public int numStars;
    Collider levelCollider;

    void Start()
    {
        levelCollider = GetComponent<Collider>();
        int stars = SaveGameMgr.GetTotalStars();
        bool unlock = stars >= numStars;
        levelCollider.enabled = unlock;
    }
}

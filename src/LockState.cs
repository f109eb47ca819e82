/*
 * Shows lockGO or unlockGO depending on whether the saved star total reaches the stars this object
 * needs. lockGO's text shows that number.
 */
using UnityEngine;
using UnityEngine.UI;

public class LockState : MonoBehaviour {

    public GameObject lockGO;
    public GameObject unlockGO;
    EasyFontTextMesh m_neededStarsTxt;

	// Use this for initialization
	void Start () {
        int neededStars = 0;
        ChapterMapButton cbutton = GetComponent<ChapterMapButton>();
        if (cbutton)
        {
            neededStars = cbutton.neededStars;
        }
        else
        {
            // Without a ChapterMapButton, the object is expected to carry a LastLevelLock that
            // supplies the needed stars.
            LastLevelLock lastLevelLock = GetComponent<LastLevelLock>();
            neededStars = lastLevelLock.numStars;
        }
        
        int stars = SaveGameMgr.GetTotalStars();
        bool isLocked = stars < neededStars;

        if (lockGO)
        {
            lockGO.SetActive(isLocked);
            // The needed-stars text is written even when the object is unlocked and lockGO is
            // hidden.
            m_neededStarsTxt = lockGO.GetComponentInChildren<EasyFontTextMesh>();
            m_neededStarsTxt.Text = neededStars.ToString();
        }
        if (unlockGO)
        {
            unlockGO.SetActive(!isLocked);
        }
	}
	
}

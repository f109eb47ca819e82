/*
 * Shows the saved coin and star totals and the name of the last unlocked level for one chapter.
 */
using UnityEngine;
using VRStandardAssets.Utils;

public class LevelSelectionUI : MonoBehaviour {

    public int chapter;
    public EasyFontTextMesh m_coinsTxt;
    public EasyFontTextMesh m_starsTxt;
    public EasyFontTextMesh m_levelTxt;


    // Use this for initialization
    void Start()
    {
        int totalCoins = SaveGameMgr.GetTotalCoins();
        int totalStars = SaveGameMgr.GetTotalStars();

        m_coinsTxt.Text = totalCoins.ToString();
        m_starsTxt.Text = totalStars.ToString();

        // For chapter 2, this gives levels 11 to 20 and boss level 32. The upper bound is passed
        // as 21, one past the last level.
        int lastLevelID = chapter * 10;
        int firstLevelID = lastLevelID - 9;
        int bossLevel = 30 + chapter ;

        string lastUnlock = LevelSelectionManager.LastLevelUnlockedName(firstLevelID, lastLevelID + 1, bossLevel);
        Debug.Log(lastUnlock);
        m_levelTxt.Text = lastUnlock;
    }
}

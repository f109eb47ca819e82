/*
 * A level button on the map that shows its saved best time, stars and coin percentage, and hides
 * itself while its level is locked. Pointer click, enter and exit events route to Clicked,
 * Selection and Deselection. Clicking fades the camera out and then loads m_level. Hovering shows
 * m_overObj and runs any attached SelectionEffect.
 */
using UnityEngine;
using UnityEngine.UI;
using VRStandardAssets.Utils;

using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class MapLevelButton : VRInteractiveItem, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
{
    public GameObject m_overObj;
    public string m_level;
    public int m_levelID;
    public EasyFontTextMesh m_topScoreTxt;
    public EasyFontTextMesh m_starsTxt;
    public EasyFontTextMesh m_coinsTxt;

    /// <summary>
    /// This is the denominator of the stars label, for example "1 / 1".
    /// </summary>
    public int m_totalStars = 1;

    int m_stars;
    bool m_placing;
    float m_bestTime;


    // Use this for initialization
    void Start()
    {
        if (m_topScoreTxt)
        {
            m_bestTime = SaveGameMgr.GetTopScore(m_levelID);

            // A top score of -1 means no time is saved, so the time label is hidden.
            if (m_bestTime == -1)
            {

                m_topScoreTxt.gameObject.SetActive(false);
            }
            else
            {
                // For 75.5 seconds, this gives 1 minute, 15 seconds and 500 millis, shown as
                // "1:15:500". The parts are not zero-padded, so 65 seconds shows as "1:5:0".
                int minute = ((int)m_bestTime) / 60;
                int seconds = ((int)m_bestTime) % 60;
                int millis = (int)(m_bestTime * 1000) % 1000;

                m_topScoreTxt.Text = string.Empty + minute + ":" + seconds + ":" + millis;
            }
        }

        if (m_starsTxt)
        {
            int stars = SaveGameMgr.GetLevelStars(m_levelID);
            m_starsTxt.Text = string.Empty + stars + " / " + m_totalStars;
        }
        if (m_coinsTxt)
        {
            int coins = SaveGameMgr.GetCoinsPerc(m_levelID);
            m_coinsTxt.Text = string.Empty + coins + " %";
        }

        // Levels 1, 11 and 21 are always shown. Levels from 2 to TOTAL_LEVELS are shown only when
        // unlocked, and any other ID keeps its current active state.
        if (m_levelID == 1 ||
            m_levelID == 11 ||
            m_levelID == 21)
        {
            gameObject.SetActive(true);
        }
        else if (1 < m_levelID &&
                m_levelID <= LevelSelectionManager.TOTAL_LEVELS)
        {
            bool unlocked = SaveGameMgr.IsLevelUnlocked(m_levelID);
            gameObject.SetActive(unlocked);
        }

    }




    public void Clicked()
    {
        VRCameraFade fade = Camera.main.GetComponent<VRCameraFade>();
        fade.FadeImage = fade.defaultImage;
        fade.FadeOut(true);
        // The scene name is captured when the fade completes and loaded then.
        fade.OnFadeComplete += () => SceneManager.LoadScene(m_level);
    }

    /// <summary>
    /// Also called directly, so it is public. The overlay and the effect are each optional.
    /// </summary>
    public void Selection()
    {
        if (m_overObj)
        {

            m_overObj.SetActive(true);
        }
        SelectionEffect selectionEffect = GetComponent<SelectionEffect>();
        if (selectionEffect)
        {
            selectionEffect.StartEffect();
        }

    }
    public void Deselection()
    {
        if (m_overObj)
        {
            m_overObj.SetActive(false);
        }
        SelectionEffect selectionEffect = GetComponent<SelectionEffect>();
        if (selectionEffect)
        {
            selectionEffect.StopEffect();
        }

    }


    public void OnPointerClick(PointerEventData eventData)
    {
        Debug.Log("Click");
        Clicked();

    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Debug.Log("Enter");
        Selection();

    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Debug.Log("Exit");
        Deselection();

    }
}

/*
 * Hides this star at start when the save already records its m_id for the level read from the
 * Player object's controller.
 */
using UnityEngine;
using UnityEngine.Events;

public class Star : MonoBehaviour
{

	public int m_id;
    public bool m_alreadyGot;
    public GameObject m_goldStar;

    void Start()
    {
        int level = GameObject.Find("Player").GetComponent<PlayerController>().m_level;
        m_alreadyGot = SaveGameMgr.IsStarCollected(level, m_id);
        if (m_alreadyGot)
        {
            gameObject.SetActive(false);
        }
    }

}

/*
 * Shows the saved coin and star totals in the menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuUI : MonoBehaviour {

    public EasyFontTextMesh m_coinsTxt;
    public EasyFontTextMesh m_starsTxt;


    // Use this for initialization
    void Start () {

        int totalCoins = SaveGameMgr.GetTotalCoins();
        int totalStars = SaveGameMgr.GetTotalStars();

        m_coinsTxt.Text = string.Empty + totalCoins;
        m_starsTxt.Text = string.Empty + totalStars;
    }
	
}

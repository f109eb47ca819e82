/*
 * Shows the saved coin and life totals on start, then keeps both labels in step with the player's
 * coin and life change events.
 */
using UnityEngine;

public class UILevels : MonoBehaviour {

	public EasyFontTextMesh m_coinsTxt;
	public EasyFontTextMesh m_livesTxt;

	// Use this for initialization
	void Start () {
		m_coinsTxt.Text = SaveGameMgr.GetTotalCoins ().ToString();
		m_livesTxt.Text = SaveGameMgr.GetTotalLives ().ToString();

		PlayerController.OnCoinsChange += (coins) => {
			m_coinsTxt.Text = coins.ToString();
		};

		PlayerController.OnLivesChange += (lives) => {
			m_livesTxt.Text = lives.ToString();
		};
	}
}

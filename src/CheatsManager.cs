/*
 * Sets the cheat menu labels on Start and wires gaze hover handlers onto two buttons.
 */
using UnityEngine;
using VRStandardAssets.Utils;

public class CheatsManager : MonoBehaviour {
	public VRInteractiveItem m_sepiaBtn;
	public VRInteractiveItem m_blackWhiteBtn;

	public int m_sepia;
	public int m_blackW;

	public EasyFontTextMesh m_cheatsTxt;
	public EasyFontTextMesh m_sepiaTxt;
	public EasyFontTextMesh m_blackWTxt;

	// Use this for initialization
	void Start () {
		m_cheatsTxt.Text = "Cheats";
		m_sepiaTxt.Text = "Sepia: Off";
		m_blackWTxt.Text = "Black & White: Off";

		m_sepiaBtn.OnOver += SepiaOver;
		m_sepiaBtn.OnOut += SepiaExit;
		m_blackWhiteBtn.OnOver += BWOver;
		m_blackWhiteBtn.OnOut += BWExit;		
	}

	public void SepiaOver (){
		// Over doubles the button's scale and Out halves it, so each Over/Out pair restores the
		// original size; an unpaired event leaves it scaled.
		m_sepiaBtn.transform.localScale *= 2;
	}

	public void SepiaExit (){
		m_sepiaBtn.transform.localScale *= 0.5f;
	}

	public void BWOver (){
		m_blackWhiteBtn.transform.localScale *= 2;
	}

	public void BWExit (){
		m_blackWhiteBtn.transform.localScale *= 0.5f;
	}
}

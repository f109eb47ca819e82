/*
 * Labels the current scene by its build index: chapter selection, tutorial, level, boss or
 * chapter.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UICloud : MonoBehaviour {

    public EasyFontTextMesh m_levelTxt;

    // Use this for initialization
    void Start() {

        int currentSceneID = SceneManager.GetActiveScene().buildIndex;

        // Indices 34 and 39 are matched first, because the range tests below would otherwise label
        // 34.
        if(currentSceneID == 34)
        {
            m_levelTxt.Text = "Chapter \n Selection";

        }
        else if (currentSceneID == 39)
        {
            m_levelTxt.Text = "Tutorial";
        }
        else if(currentSceneID < LevelSelectionManager.NO_BOSS_LEVELS)
        {
            m_levelTxt.Text = "Level " + currentSceneID.ToString();
        }
        else if (currentSceneID < 34)
        {
            m_levelTxt.Text = "Boss " + (currentSceneID - 30) ;
        }
        else if(currentSceneID < 38)
        {
            m_levelTxt.Text = "Chapter " + (currentSceneID - 34);
        }
    }
        
}

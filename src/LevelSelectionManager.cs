/*
 * Static helpers that map Unity build indices and scene names to levels, chapter menus and the
 * next scene to load. The checks assume regular levels at build indices 1 to 30 and the boss
 * scenes right after them, from NO_BOSS_LEVELS (31). Menus and the ending are loaded by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelSelectionManager : MonoBehaviour
{
    public static readonly int INIT_LEVELS_INDEX = 1;
    public static readonly int NO_BOSS_LEVELS = 31; //30 levels + Init
    public static readonly int LAST_BOSS_LEVEL_INDEX = 34;
    public static readonly int TOTAL_LEVELS = 39;

    public int m_currentMap;

    /// <summary>
    /// Returns the build index only when it lies in 0..TOTAL_LEVELS. Otherwise it returns -1, which
    /// Unity also reports for a scene outside the build settings.
    /// </summary>
    public static int CurrentLevel()
    {
        int index = SceneManager.GetActiveScene().buildIndex;
        if (index > -1 && index <= TOTAL_LEVELS)
        {
            return index;
        }
        return -1;
    }

    public static bool IsInMenu()
    {
        string current_scene = SceneManager.GetActiveScene().name;
        return current_scene.CompareTo("MainMenu") == 0 || current_scene.CompareTo("MainMenu1") == 0 || current_scene.CompareTo("MainMenu2") == 0 || current_scene.CompareTo("chapterSelection") == 0;
    }

    public static void GoToChapterSelection()
    {
        SceneManager.LoadScene("chapterSelection");
    }

    public static void ReloadCurrentLevel()
    {
        SceneManager.LoadScene(CurrentLevel());
    }

    /// <summary>
    /// Example: 7 gives MainMenu, 32 gives MainMenu1, and anything outside these ranges, such as 0
    /// or 34, gives chapterSelection.
    /// </summary>
    public static string MenuToReturn(int currentLevelIndex)
    {
        // Active level is in [1, 10] or boss1
        if ((currentLevelIndex >= 1 && currentLevelIndex <= 10) || currentLevelIndex == NO_BOSS_LEVELS)
        {
            return "MainMenu";
        }
        // Active level is in [11, 20] or boss2
        if ((currentLevelIndex >= 11 && currentLevelIndex <= 20) || currentLevelIndex == (NO_BOSS_LEVELS + 1))
        {
            return "MainMenu1";
        }
        // Active level is in [21, 30] or boss3
        if ((currentLevelIndex >= 21 && currentLevelIndex <= 30) || currentLevelIndex == (NO_BOSS_LEVELS + 2))
        {
            return "MainMenu2";
        }
        return "chapterSelection";
    }

    /// <summary>
    /// Scans initLevel to endLevel - 1 and names the level before the first locked one. With 1 to 4
    /// unlocked and 5 locked, it returns "Level 4". When the whole range is unlocked, the boss
    /// index decides between "Boss" and "All unlocked".
    /// </summary>
    public static string LastLevelUnlockedName(int initLevel, int endLevel, int boss)
    {
        for(int i = initLevel; i < endLevel; i++)
        {
            if (!SaveGameMgr.IsLevelUnlocked(i))
            {
                return "Level "+(i-1);
            }
        }
        if (!SaveGameMgr.IsLevelUnlocked(boss))
        {
            return "Boss";
        }
        return "All unlocked";
    }

    public static void LoadEnding()
    {
        SceneManager.LoadScene("GameEnd");
    }

    /// <summary>
    /// Reaching index 11, 21 or 31 loads boss1, boss2 or boss3 by name instead of by index, so
    /// finishing level 10 opens boss1.
    /// </summary>
    public static void LoadNextLevel()
    {
        int next_level_index = SceneManager.GetActiveScene().buildIndex + 1;
        if (next_level_index < SceneManager.sceneCountInBuildSettings)
        {
            if (next_level_index == 11)
            {
                SceneManager.LoadScene("boss1");
            }
			else if (next_level_index == 21)
			{
				SceneManager.LoadScene("boss2");
			}
			else if (next_level_index == NO_BOSS_LEVELS)
			{
				SceneManager.LoadScene("boss3");
			}
            else if(next_level_index > 30)
            {
                string current_scene = SceneManager.GetActiveScene().name;
                if (current_scene.CompareTo("boss1") == 0)
                {
                    SceneManager.LoadScene("chapterSelection");
                }
				else if (current_scene.CompareTo("boss2") == 0)
				{
					SceneManager.LoadScene("chapterSelection");
				}
				else if (current_scene.CompareTo("boss3") == 0)
				{
					SceneManager.LoadScene("chapterSelection");
				}
                else
                {
                    LoadEnding();
                }
            }
            else
            {
                SceneManager.LoadScene(next_level_index);
            }
        } else
        {
            SceneManager.LoadScene("chapterSelection");
        }
    }
    private void Start()
    {
    }
}

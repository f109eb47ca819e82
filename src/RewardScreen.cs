/*
 * Fills the end-of-level panel from the save for the current level. Each navigation choice fades
 * the between-image out over one second and switches scenes in the fade's completion callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class RewardScreen : MonoBehaviour {

    public Text coins;
    public Text stars;
    public Text totalCoins;
    public Text totalStars;
    public Text time;

    public ScreenManager screenManager;

    public void FillValues()
    {
        // All per-level values are read for the level that LevelSelectionManager reports as
        // current.
        int levelID = LevelSelectionManager.CurrentLevel();
        totalCoins.text = SaveGameMgr.GetTotalCoins().ToString();
        totalStars.text = SaveGameMgr.GetTotalStars().ToString();
        stars.text = SaveGameMgr.GetLevelStars(levelID).ToString();
        coins.text = SaveGameMgr.GetCoinsPerc(levelID) + "%";

        float bestTime = SaveGameMgr.GetTopScore(levelID);
        // The best time goes through the shared time formatter.
        time.text = RALNEZO.Utils.GetTimeString (bestTime);
    }

    public void GoToChapterSelection()
    {
        // The tutorial is marked complete before leaving, even before the fade runs.
        SaveGameMgr.SaveTutorialComplete();
		
        screenManager.FadeOutBetweenImage(1f, () =>
        {
            SceneManager.LoadScene("chapterSelection");
        });
    }

    public void PlayNextLevel()
    {
        screenManager.FadeOutBetweenImage(1f, () =>
        {
            // The load runs only after the one-second fade-out has completed.
            LevelSelectionManager.LoadNextLevel();
        });
    }

    public void WatchEnding()
    {
		screenManager.FadeOutBetweenImage(1f, () =>
		{
			LevelSelectionManager.LoadEnding();
		});
    }

    public void ReplayLevel()
    {
        screenManager.FadeOutBetweenImage(1f, () =>
        {
            LevelSelectionManager.ReloadCurrentLevel();
        });
    }
}

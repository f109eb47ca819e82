/*
 * Reads and writes player progress in PlayerPrefs under fixed keys or keys built from a level
 * number. The data covers the death flag, tutorial completion, unlocked levels, top scores, coin
 * percentages, lives, coins and stars. Each getter gives a default for a missing key. A fresh save
 * therefore reads as alive, locked, zero stars and coins, a top score of -1 and five lives. The
 * star counts come from PlayerPrefs, not from the static totalStars or levelStarsMap fields.
 */
using UnityEngine;
using RALNEZO;

public static class SaveGameMgr 
{
    static int totalStars;

    static System.Collections.Generic.Dictionary<string, int> levelStarsMap; 
    public static readonly int RESTART_LIVES = 5;
    /// <summary>
    /// Static fields initialize in textual order, so RESTART_LIVES is already 5 here. Moving this
    /// line above it would make the default lives 0.
    /// </summary>
    static readonly int INIT_LIVES_NUM = RESTART_LIVES;
   
    static readonly string LEVEL_REPLACE = "[LEVEL]";
    static readonly string STAR_NUM_REPLACE = "[STAR_NUM]";

    static readonly string TOTAL_STARS_KEY = "TotalStars";
    static readonly string LEVEL_STARS_KEY = "Stars" + LEVEL_REPLACE;
    /// <summary>
    /// The placeholders are replaced in StarKey and LevelStarsKey.
    /// </summary>
    static readonly string STAR_KEY = "Star" + LEVEL_REPLACE + "-" + STAR_NUM_REPLACE;

    public static bool WasPlayerDead()
    {
        string playerDeadKey = "PlayerDead";
        // Any stored value other than 1 reads as not dead.
        bool wasDead = (PlayerPrefs.GetInt(playerDeadKey, 0) == 1);
        return wasDead;
    }

    public static void SetPlayerDead()
    {
        string playerDeadKey = "PlayerDead";
        PlayerPrefs.SetInt(playerDeadKey, 1);
    }

    public static void SetPlayerAlive()
    {
        string playerDeadKey = "PlayerDead";
        PlayerPrefs.SetInt(playerDeadKey, 0);
    }

    public static void SaveTutorialComplete()
    {
        string tutorialCompleteKey = "TutorialComplete";
        PlayerPrefs.SetInt(tutorialCompleteKey, 1);
    }

    public static bool IsTutorialComplete()
    {
        string tutorialCompleteKey = "TutorialComplete";
        return (PlayerPrefs.GetInt(tutorialCompleteKey, 0) == 1);
    }      

    public static void SaveLevelUnlocked(int level)
    {
        string keyName = "UnlockedLevel" + level;
        PlayerPrefs.SetInt(keyName, 1);
    }

    public static bool IsLevelUnlocked(int level)
    {
        string keyName = "UnlockedLevel" + level;
        return (PlayerPrefs.GetInt(keyName, 0) == 1);
    }

    public static float GetTopScore(int level)
    {
        string keyName = "TopScore" + level;
        // A return of -1 means no score has been saved for that level.
        return PlayerPrefs.GetFloat(keyName, -1f);
    }

    public static void SaveTopScore(int level, float time)
    {
        string keyName = "TopScore" + level;
        PlayerPrefs.SetFloat(keyName, time);
		Debug.Log(keyName + ": " + time + " formatted: " + Utils.GetTimeString(time));
    }

    public static int GetTotalLives()
    {
        return PlayerPrefs.GetInt("Lives", INIT_LIVES_NUM);
    }


    public static void ResetTotalLives()
    {
        string totalLivesKey = "Lives";
        // Stores 3 lives, while a missing key reads as INIT_LIVES_NUM, which is 5.
        PlayerPrefs.SetInt(totalLivesKey, 3);
    }

    public static void SaveTotalLives(int totalLives)
    {
        string totalLivesKey = "Lives";
        PlayerPrefs.SetInt(totalLivesKey, totalLives);
    }

    public static int GetTotalCoins()
    {
        string totalCoinsKey = "Coins";
        return PlayerPrefs.GetInt(totalCoinsKey, 0);
    }

    public static void SaveTotalCoins(int totalCoins)
    {
        string totalCoinsKey = "Coins";
        PlayerPrefs.SetInt(totalCoinsKey, totalCoins);
    }

    public static void SaveCoinsPerc(int level, float gatheredCoinsPerc)
    {
        // The per-level keys append the level to the total-coins key, giving "Coins1", "Coins2"
        // and so on.
        string coinsPercKey = "Coins" + level;
        // The cast truncates, so 87.9 is saved as 87.
        PlayerPrefs.SetInt(coinsPercKey, (int)gatheredCoinsPerc);
    }

    public static int GetCoinsPerc(int level)
    {
        string coinsPercKey = "Coins" + level;
        return PlayerPrefs.GetInt(coinsPercKey, 0);
    }

    public static int GetTotalStars()
    {
        return PlayerPrefs.GetInt(TOTAL_STARS_KEY, 0);
    }
    public static void SaveTotalStars(int totalStars)
    {
        PlayerPrefs.SetInt(TOTAL_STARS_KEY, totalStars);
    }

    public static void SaveAddTotalStars(int addedStars)
    {
        // Read-modify-write: with 10 stored and 3 added, 13 is saved. A negative argument lowers
        // the total.
        SaveTotalStars(GetTotalStars() + addedStars);
    }

    public static int GetLevelStars(int level)
    {
        string levelStarsKey = LevelStarsKey(level);
        return PlayerPrefs.GetInt(levelStarsKey, 0);        
    }

    public static void SaveLevelStars(int level, int starNumber)
    {
        string levelStarsKey = LevelStarsKey(level);
        PlayerPrefs.SetInt(levelStarsKey, starNumber);                
    }

    public static void SaveStar(int level, int starNumber)
    {
        string starKey = StarKey(level, starNumber);
        PlayerPrefs.SetInt(starKey, 1);
    }

    public static bool IsStarCollected(int level, int starNumber)
    {
        string starKey = StarKey(level, starNumber);
        return (PlayerPrefs.GetInt(starKey, 0) == 1);
    }

    static string StarKey(int level, int starNumber)
    {
        // For level 2 and star 3, "Star[LEVEL]-[STAR_NUM]" becomes "Star2-3".
        return STAR_KEY.Replace(STAR_NUM_REPLACE, starNumber.ToString()).Replace(LEVEL_REPLACE, level.ToString());
    }

    static string LevelStarsKey(int level)
    {
        return LEVEL_STARS_KEY.Replace(LEVEL_REPLACE, level.ToString());
    }

}

using System;
using UnityEngine;

/// <summary>
/// The start: plays Level1 as the engine would, from StartLevel.Start to the reward screen, clicking past the
/// intro and shooting from each barrel, then prints what the game showed and saved.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Engine.Reset();
        LevelScene level = LevelScene.Load("Level1");
        // Input opens one second into the intro; a click then ends it, and play starts two seconds later.
        Engine.Run(1.5f);
        LevelScene.Click();
        Engine.Run(2.5f);
        for (int shot = 0; shot < 10 && level.reward.time.text == null; shot++)
        {
            if (level.player.m_currentBarrel)
            {
                LevelScene.Click();
            }
            Engine.Run(1f);
        }
        Engine.Run(4f);

        Console.WriteLine();
        Console.WriteLine("HUD: coins " + level.hud.m_coinsTxt.Text + ", lives " + level.hud.m_livesTxt.Text + ", last achievement " + level.info.label.text);
        Console.WriteLine("Reward screen: coins " + level.reward.coins.text + ", stars " + level.reward.stars.text
            + ", total coins " + level.reward.totalCoins.text + ", total stars " + level.reward.totalStars.text + ", best time " + level.reward.time.text);
        Console.WriteLine("Saved: stars " + SaveGameMgr.GetTotalStars() + " (level 1: " + SaveGameMgr.GetLevelStars(1) + "), coin percent "
            + SaveGameMgr.GetCoinsPerc(1) + ", best time " + SaveGameMgr.GetTopScore(1) + " s, lives " + SaveGameMgr.GetTotalLives() + ", coins " + SaveGameMgr.GetTotalCoins());
    }
}

/*
 * Exercises the in-app store, the saved-progress keys and level navigation through tests built on
 * EngineTest. Each test drives scenes by loading them, clicking and advancing engine time. It then
 * checks PlayerPrefs values, SaveGameMgr getters, the active scene name, popup text, or counters
 * hooked onto the static IAPManager events. The helpers Play, Store, Next and Press bundle the
 * repeated load-then-advance sequences so each test can focus on its assertions.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.SceneManagement;
using Xunit;

public class StoreAndSaveTests : EngineTest
{
    /// <summary>
    /// The product id bought in each purchase test.
    /// </summary>
    static readonly string Item = IAPManager.LIVES_PRODUCT;

    /// <summary>
    /// Loads a level, lets it run for 1.5 seconds, then clicks shots + 1 times because the loop
    /// bound is inclusive. The first click gets 2.5 seconds and each later one 1 second. With shots
    /// 2, three clicks take 4.5 seconds, or 6 seconds in all with the start.
    /// </summary>
    static LevelScene Play(string scene, int shots)
    {
        LevelScene s = LevelScene.Load(scene);
        Engine.Run(1.5f);
        for (int i = 0; i <= shots; i++)
        {
            LevelScene.Click();
            Engine.Run(i == 0 ? 2.5f : 1f);
        }
        return s;
    }

    static string Active => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Adds a new IAPManager to a fresh object named IAP and steps the engine once before returning
    /// it, so purchases go to a store that has been through one update.
    /// </summary>
    static IAPManager Store()
    {
        IAPManager store = LevelScene.Make("IAP").AddComponent<IAPManager>();
        Engine.Step();
        return store;
    }

    [Fact]
    public void DeclinedPurchasePopsUpWithInputOffAndPaidOneRevivesWithFiveLives()
    {
        // Set before Play so the level runs as on Android. The off-Android test below shows that a
        // paid purchase completes nothing there.
        Application.platform = RuntimePlatform.Android;
        LevelScene s = Play("Level1", 0);
        Assert.Contains(Engine.Log, l => l.StartsWith("id: 5.more.lives\n"));
        // Marks the player dead with zero lives, the state the paid purchase is expected to undo.
        SaveGameMgr.SetPlayerDead();
        SaveGameMgr.SaveTotalLives(0);

        // With no SetPaid call yet, the purchase fails, and the popup shows the decline text.
        IAPManager.Instance.Purchase(Item);
        Engine.Step();
        Assert.True(s.popup.popup.activeSelf);
        Assert.Equal("The payment was declined", s.popup.label.text);
        // A click while the popup is up leaves the player on the first barrel, so input is off
        // during the popup.
        LevelScene.Click();
        Engine.Run(1f);
        Assert.Same(s.firstBarrel, s.player.m_currentBarrel);
        s.popup.HideMessage();

        // After SetPaid, the same purchase succeeds, clears the dead flag and leaves lives at 5.
        StoreStandIn.SetPaid();
        IAPManager.Instance.Purchase(Item);
        Engine.Step();
        Assert.Equal("Purchase succesful!", s.popup.label.text);
        Assert.False(SaveGameMgr.WasPlayerDead());
        Assert.Equal(5, SaveGameMgr.GetTotalLives());
        // Once the popup is hidden, a click moves the player to the second barrel, showing that
        // input is back.
        s.popup.HideMessage();
        Assert.False(s.popup.popup.activeSelf);
        LevelScene.Click();
        Engine.Run(1f);
        Assert.Same(s.secondBarrel, s.player.m_currentBarrel);
    }

    [Fact]
    public void RewardScreenAfterLevelTenShowsResultsAndNextFadesIntoFirstBoss()
    {
        // Three clicks and 4 more seconds finish Level10, so the reward screen is up.
        LevelScene s = Play("Level10", 2);
        Engine.Run(4f);
        Assert.True(s.reward.gameObject.activeSelf);
        // Expected texts, in order, are coins percent, stars, total coins, total stars, and level
        // 10's saved best time as formatted by Utils.GetTimeString.
        Assert.Equal(new[] { "100%", "1", "3", "1", RALNEZO.Utils.GetTimeString(SaveGameMgr.GetTopScore(10)) },
            new[] { s.reward.coins.text, s.reward.stars.text, s.reward.totalCoins.text, s.reward.totalStars.text, s.reward.time.text });

        // PlayNextLevel fades before switching. At 0.8 seconds the scene is still Level10, with
        // the fade image 0.5 to 0.95 opaque. By 1.1 seconds boss1 is active.
        s.reward.PlayNextLevel();
        Engine.Run(0.8f);
        Assert.Equal("Level10", Active);
        Assert.InRange(s.screens.fadeImage.color.a, 0.5f, 0.95f);
        Engine.Run(0.3f);
        Assert.Equal("boss1", Active);
    }

    [Fact]
    public void FinishedLevelSavesCoinsStarsTimeUnlockAndLivesUnderTheirKeys()
    {
        // Finishing Level1 writes the raw keys checked first. The matching SaveGameMgr getters are
        // checked next, so a renamed key fails one of the two.
        Play("Level1", 2);
        Engine.Run(4f);
        Assert.Equal(new[] { 3, 100, 1, 1, 1, 1, 5 }, new[] { PlayerPrefs.GetInt("Coins"), PlayerPrefs.GetInt("Coins1"), PlayerPrefs.GetInt("Stars1"),
            PlayerPrefs.GetInt("TotalStars"), PlayerPrefs.GetInt("Star1-0"), PlayerPrefs.GetInt("UnlockedLevel1"), PlayerPrefs.GetInt("Lives") });
        Assert.Equal(new[] { 3, 100, 1, 1, 5 }, new[] { SaveGameMgr.GetTotalCoins(), SaveGameMgr.GetCoinsPerc(1), SaveGameMgr.GetLevelStars(1),
            SaveGameMgr.GetTotalStars(), SaveGameMgr.GetTotalLives() });
        Assert.True(SaveGameMgr.IsStarCollected(1, 0) && SaveGameMgr.IsLevelUnlocked(1));
        // The saved top score for level 1 falls between 4 and 7, and GetTopScore returns that same
        // float.
        Assert.InRange(PlayerPrefs.GetFloat("TopScore1"), 4f, 7f);
        Assert.Equal(PlayerPrefs.GetFloat("TopScore1"), SaveGameMgr.GetTopScore(1));
    }

    /// <summary>
    /// Loads the given scene and steps once. It then asks LevelSelectionManager for the next level
    /// and steps again so that load takes effect. It returns the active scene name.
    /// </summary>
    static string Next(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step();
        LevelSelectionManager.LoadNextLevel();
        Engine.Step();
        return Active;
    }

    [Fact]
    public void NextLevelGoesByIndexOrToBossesAndFromBossesOrPastTheListToChapters()
    {
        // Init goes to Level1 and Level3 to Level4. Level10, Level20 and Level30 go to their
        // bosses. Each boss and Tutorial return to chapterSelection, and chapterSelection goes to
        // GameEnd.
        Assert.Equal("Level1", Next("Init"));
        Assert.Equal("Level4", Next("Level3"));
        Assert.Equal("boss1", Next("Level10"));
        Assert.Equal("boss2", Next("Level20"));
        Assert.Equal("boss3", Next("Level30"));
        Assert.Equal("chapterSelection", Next("boss1"));
        Assert.Equal("chapterSelection", Next("boss2"));
        Assert.Equal("chapterSelection", Next("boss3"));
        Assert.Equal("GameEnd", Next("chapterSelection"));
        Assert.Equal("chapterSelection", Next("Tutorial"));
    }

    /// <summary>
    /// Loads a scene and presses one reward-screen button, then checks that the change is delayed.
    /// At 0.9 seconds the same scene is active and the player still exists. By 1.1 seconds the
    /// player object is destroyed. Returns the scene active then.
    /// </summary>
    static string Press(string scene, Action<RewardScreen> button)
    {
        LevelScene s = LevelScene.Load(scene);
        Engine.Step();
        button(s.reward);
        Engine.Run(0.9f);
        Assert.Equal(scene, Active);
        Assert.True(s.player);
        Engine.Run(0.2f);
        Assert.False(s.player);
        return Active;
    }

    [Fact]
    public void RewardButtonsReplayTheLevelGoToChaptersWithTutorialDoneOrShowTheEnding()
    {
        Assert.Equal("Level5", Press("Level5", r => r.ReplayLevel()));
        // Replaying Level5 leaves the tutorial flag off. Leaving Tutorial through
        // GoToChapterSelection sets it.
        Assert.False(SaveGameMgr.IsTutorialComplete());
        Assert.Equal("chapterSelection", Press("Tutorial", r => r.GoToChapterSelection()));
        Assert.True(SaveGameMgr.IsTutorialComplete());
        Assert.Equal("GameEnd", Press("boss3", r => r.WatchEnding()));
    }

    [Fact]
    public void MenusChapterMenusAndLevelNumbersFollowTheBuildOrder()
    {
        // Before any level scene is loaded, CurrentLevel is -1, and reloading it logs an error
        // naming '-1'. The errors are cleared so later checks start empty.
        Assert.Equal(-1, LevelSelectionManager.CurrentLevel());
        LevelSelectionManager.ReloadCurrentLevel();
        Assert.Contains(Engine.Errors, e => e.Contains("'-1'"));
        Engine.Errors.Clear();
        string[] scenes = { "MainMenu", "MainMenu1", "MainMenu2", "chapterSelection", "Level1", "GameEnd", "Tutorial" };
        for (int i = 0; i < scenes.Length; i++)
        {
            SceneManager.LoadScene(scenes[i]);
            Engine.Step();
            // The first four scenes in the array count as menus and the last three do not.
            Assert.Equal(i < 4, LevelSelectionManager.IsInMenu());
        }
        // With Tutorial loaded last, CurrentLevel reports 39.
        Assert.Equal(39, LevelSelectionManager.CurrentLevel());

        // Pairs each tested level with its return menu. Levels 1, 10 and 31 go to MainMenu; 11, 20
        // and 32 to MainMenu1; 21, 30 and 33 to MainMenu2; 0 and 34 to chapterSelection.
        int[] levels = { 0, 1, 10, 31, 11, 20, 32, 21, 30, 33, 34 };
        string[] menus = { "chapterSelection", "MainMenu", "MainMenu", "MainMenu", "MainMenu1", "MainMenu1", "MainMenu1", "MainMenu2", "MainMenu2", "MainMenu2", "chapterSelection" };
        for (int i = 0; i < levels.Length; i++)
        {
            Assert.Equal(menus[i], LevelSelectionManager.MenuToReturn(levels[i]));
        }
    }

    [Fact]
    public void LastUnlockedNameIsTheLevelBeforeTheFirstLockedThenBossThenAll()
    {
        // With nothing unlocked the name is Level 0. Unlocking 1 to 10 except 5 gives Level 4, the
        // level before the gap. Filling 5 gives Boss, and unlocking 31, the third argument, gives
        // All unlocked.
        Assert.Equal("Level 0", LevelSelectionManager.LastLevelUnlockedName(1, 11, 31));
        foreach (int level in new[] { 1, 2, 3, 4, 6, 7, 8, 9, 10 })
        {
            SaveGameMgr.SaveLevelUnlocked(level);
        }
        Assert.Equal("Level 4", LevelSelectionManager.LastLevelUnlockedName(1, 11, 31));
        SaveGameMgr.SaveLevelUnlocked(5);
        Assert.Equal("Boss", LevelSelectionManager.LastLevelUnlockedName(1, 11, 31));
        SaveGameMgr.SaveLevelUnlocked(31);
        Assert.Equal("All unlocked", LevelSelectionManager.LastLevelUnlockedName(1, 11, 31));
    }

    [Fact]
    public void SavesHaveDefaultsKeysPerLevelAndStarTruncatedCoinsAndOneAsTrue()
    {
        // Unsaved values read as 5 lives, a top score of -1, zero for every count and false for
        // every flag.
        Assert.Equal(5, SaveGameMgr.GetTotalLives());
        Assert.Equal(-1f, SaveGameMgr.GetTopScore(3));
        Assert.Equal(0, SaveGameMgr.GetTotalCoins() + SaveGameMgr.GetCoinsPerc(3) + SaveGameMgr.GetTotalStars() + SaveGameMgr.GetLevelStars(3));
        Assert.False(SaveGameMgr.IsStarCollected(3, 0) || SaveGameMgr.IsLevelUnlocked(3) || SaveGameMgr.WasPlayerDead() || SaveGameMgr.IsTutorialComplete());

        SaveGameMgr.SaveTopScore(3, 12.5f);
        Assert.Equal(12.5f, PlayerPrefs.GetFloat("TopScore3"));
        // Top scores are kept per level, so saving level 3 leaves level 4 at -1.
        Assert.Equal(-1f, SaveGameMgr.GetTopScore(4));

        // Star keys combine level and star index, so Star2-1 is set while swapped or neighbouring
        // pairs stay false. SaveAddTotalStars accumulates, so 3 plus 2 gives 5.
        SaveGameMgr.SaveStar(2, 1);
        SaveGameMgr.SaveLevelStars(4, 2);
        SaveGameMgr.SaveAddTotalStars(3);
        SaveGameMgr.SaveAddTotalStars(2);
        Assert.Equal(1, PlayerPrefs.GetInt("Star2-1"));
        Assert.False(SaveGameMgr.IsStarCollected(1, 2) || SaveGameMgr.IsStarCollected(2, 0) || SaveGameMgr.IsStarCollected(1, 1));
        Assert.Equal(2, PlayerPrefs.GetInt("Stars4"));
        Assert.Equal(5, PlayerPrefs.GetInt("TotalStars"));

        // Coin percentages are stored as whole ints: 87.9 becomes 87 and -0.5 becomes 0. The 0 is
        // really written, because the -9 default is not returned.
        SaveGameMgr.SaveTotalCoins(40);
        SaveGameMgr.SaveCoinsPerc(3, 87.9f);
        SaveGameMgr.SaveCoinsPerc(4, -0.5f);
        Assert.Equal(87, PlayerPrefs.GetInt("Coins3"));
        Assert.Equal(0, PlayerPrefs.GetInt("Coins4", -9));
        Assert.Equal(40, PlayerPrefs.GetInt("Coins"));

        // The dead flag is written as 1 and then 0. A raw 2 does not read as dead.
        SaveGameMgr.SetPlayerDead();
        Assert.Equal(1, PlayerPrefs.GetInt("PlayerDead"));
        SaveGameMgr.SetPlayerAlive();
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerDead", -9));
        PlayerPrefs.SetInt("PlayerDead", 2);
        Assert.False(SaveGameMgr.WasPlayerDead());
        SaveGameMgr.SaveTutorialComplete();
        Assert.Equal(1, PlayerPrefs.GetInt("TutorialComplete"));
    }

    [Fact]
    public void PendingPurchaseOnlyReportsInProcessAndUnknownProductIsRefused()
    {
        // Both purchases made while the first is pending raise OnPurchaseInProcess and log the
        // wait message. After 0.1 seconds one error has been raised.
        IAPManager store = Store();
        int inProcess = 0, errors = 0;
        IAPManager.OnPurchaseInProcess += () => inProcess++;
        IAPManager.OnPurchaseError += m => errors++;
        store.Purchase(Item);
        store.Purchase(Item);
        Assert.Equal(2, inProcess);
        Assert.Contains("Please wait, purchasing ...", Engine.Log);
        Engine.Run(0.1f);
        Assert.Equal(1, errors);

        // An unknown product id logs an error and raises no in-process event. A later purchase of
        // the real item raises in-process again and, after a step, a second error.
        store.Purchase("no.such.product");
        Assert.Contains(Engine.Errors, e => e.Contains("does not exists"));
        Engine.Errors.Clear();
        Assert.Equal(2, inProcess);
        store.Purchase(Item);
        Engine.Step();
        Assert.Equal(3, inProcess);
        Assert.Equal(2, errors);
    }

    [Fact]
    public void EachFailureReasonRaisesItsMessage()
    {
        IAPManager store = Store();
        // Each PurchaseFailureReason, cast from its index, must give the message at that index.
        // The length check keeps the list the same size as the enum.
        Product product = store.GetProduct(Item);
        string message = null;
        IAPManager.OnPurchaseError += m => message = m;
        string[] messages = { "Purchase is unavailable", "There is already a purchase pending.", "The product is unavailabe", "The signature is invalid",
            "The purchase has not been done", "The payment was declined", "There has been an error in the purchase process. Try again later." };
        Assert.Equal(Enum.GetValues(typeof(PurchaseFailureReason)).Length, messages.Length);
        for (int i = 0; i < messages.Length; i++)
        {
            store.OnPurchaseFailed(product, (PurchaseFailureReason)i);
            Assert.Equal(messages[i], message);
        }
    }

    [Fact]
    public void PaidPurchaseOffAndroidCompletesNothingButFreesTheStore()
    {
        // Off Android, a paid purchase logs Purchase OK twice, so the store accepts a second buy
        // after the first, yet OnPurchaseComplete is not raised.
        IAPManager store = Store();
        int complete = 0;
        IAPManager.OnPurchaseComplete += () => complete++;
        StoreStandIn.SetPaid();
        store.Purchase(Item);
        Engine.Step();
        store.Purchase(Item);
        Engine.Step();
        Assert.Equal(2, Engine.Log.FindAll(l => l == "Purchase OK: " + Item).Count);
        Assert.Equal(0, complete);
    }

    [Fact]
    public void GooglePlayReceiptsRaiseRefundAndCancelAndAnInvalidOneUnlocksNothing()
    {
        // On Android the receipt state decides the event. Refunded raises OnPurchaseRefunded and
        // cancelled raises OnPurchaseCancel, and neither completes.
        Application.platform = RuntimePlatform.Android;
        IAPManager store = Store();
        int complete = 0, refunded = 0, cancelled = 0;
        IAPManager.OnPurchaseComplete += () => complete++;
        IAPManager.OnPurchaseRefunded += () => refunded++;
        IAPManager.OnPurchaseCancel += () => cancelled++;
        StoreStandIn.SetPaid(GooglePurchaseState.Refunded);
        store.Purchase(Item);
        Engine.Step();
        StoreStandIn.SetPaid(GooglePurchaseState.Cancelled);
        store.Purchase(Item);
        Engine.Step();
        Assert.Equal(new[] { 0, 1, 1 }, new[] { complete, refunded, cancelled });

        StoreStandIn.SetPaid();
        // A different bundle identifier makes the receipt invalid, so nothing completes. Restoring
        // the saved identifier lets the next paid purchase complete once.
        string app = Application.bundleIdentifier;
        Application.bundleIdentifier = "another.app";
        store.Purchase(Item);
        Engine.Step();
        Assert.Contains("Invalid receipt, not unlocking content", Engine.Log);
        Assert.Equal(0, complete);
        Application.bundleIdentifier = app;
        store.Purchase(Item);
        Engine.Step();
        Assert.Equal(1, complete);
    }

    [Fact]
    public void SceneUnloadClearsTheStoreEvents()
    {
        IAPManager store = Store();
        Product product = store.GetProduct(Item);
        int raised = 0;
        IAPManager.OnPurchaseError += m => raised++;
        IAPManager.OnPurchaseInProcess += () => raised++;
        // Loading another scene logs that events were cleaned. Afterwards neither a failure nor a
        // new purchase reaches the handlers added before it.
        SceneManager.LoadScene("Level2");
        Engine.Step();
        Assert.Contains(Engine.Log, l => l.EndsWith("and events cleaned"));
        store.OnPurchaseFailed(product, PurchaseFailureReason.Unknown);
        store.Purchase(Item);
        Engine.Step();
        Assert.Equal(0, raised);
    }
}

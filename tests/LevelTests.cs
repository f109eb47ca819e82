/*
 * Play-through tests for a level. Each test builds the level with LevelScene.Load, moves time
 * forward with Engine.Run or Engine.Step, taps with LevelScene.Click, and then checks the player,
 * the HUD, the screens and the saved game through SaveGameMgr. The helpers build on each other:
 * Begin gets past the intro, Dead ends the player's last life on spikes, and PlayThrough plays a
 * fresh level to its end. The waits given to Engine.Run are sized to the fades and flights each
 * step needs, so the assertions depend on those lengths. StoreStandIn.SetPaid decides whether a
 * purchase is paid or declined.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests : EngineTest
{
    /// <summary>
    /// Waits 1.5 seconds before the click, because IntroIgnoresAnEarlyClick shows that a click at
    /// 0.5 seconds is ignored. The 2.5 seconds afterwards covers the hand-over, which the first
    /// test sees finished 2.1 seconds after the click.
    /// </summary>
    static LevelScene Begin(LevelScene s)
    {
        Engine.Run(1.5f);
        LevelScene.Click();
        Engine.Run(2.5f);
        return s;
    }

    /// <summary>
    /// Adds a Kill-tagged object with a default collider, placed on the first shot's path.
    /// KillLosesALife shows the player losing a life within 0.4 seconds of that shot.
    /// </summary>
    static GameObject Spikes()
    {
        GameObject go = LevelScene.Make("Spikes", null, "Kill", 6f);
        go.AddComponent<Collider>();
        return go;
    }

    /// <summary>
    /// Sets the platform to Android before the level starts. It saves exactly one life, so the
    /// spike hit leaves zero lives and opens the fail screen. The fail-screen tests then expect a
    /// euro price and a Play Store link.
    /// </summary>
    static LevelScene Dead()
    {
        LevelScene s = LevelScene.Load();
        Application.platform = RuntimePlatform.Android;
        SaveGameMgr.SaveTotalLives(1);
        Begin(s);
        Spikes();
        LevelScene.Click();
        Engine.Run(2.5f);
        return s;
    }

    /// <summary>
    /// Plays two shots one second apart, then waits 4.6 seconds. This is the same timing the coin
    /// test uses to reach the reward screen with the result saved.
    /// </summary>
    static LevelScene PlayThrough()
    {
        LevelScene s = Begin(LevelScene.Load());
        LevelScene.Click();
        Engine.Run(1f);
        LevelScene.Click();
        Engine.Run(4.6f);
        return s;
    }

    [Fact]
    public void IntroCirclesAWellThenAClickFacesThePlayerAndStartsWithSavedLives()
    {
        LevelScene s = LevelScene.Load();
        SaveGameMgr.SaveTotalLives(2);
        // The rig lands at (0,2,-10) after the click, 10 units short of this barrel along x and 2
        // units above it, and it faces along +x.
        s.firstBarrel.transform.position = new Vector3(10f, 0f, -10f);
        Transform rig = s.intro.transform;
        Engine.Step();
        Assert.False(s.screens.endImage.gameObject.activeSelf);
        Assert.False(s.screens.failImage.gameObject.activeSelf);
        Assert.False(s.player.m_pawn.activeSelf);
        Engine.Run(1.5f);
        // The fade is still running 1.5 seconds in. Its alpha reaches 0 only after the click and
        // the hand-over.
        Assert.InRange(s.screens.fadeImage.color.a, 0.1f, 0.5f);
        // Assumes the well's point is at (8,6,0). The circling rig must then be 10 units from it
        // across the ground plane, at height 7, and looking back at it.
        Vector3 fromWell = rig.position - new Vector3(8f, 6f, 0f);
        Assert.Equal(10f, new Vector3(fromWell.x, 0f, fromWell.z).magnitude, 3);
        Assert.Equal(7f, rig.position.y, 3);
        Assert.True(Vector3.Dot(rig.forward, -fromWell.normalized) > 0.999f);
        Assert.False(s.intro.gameCamera.GetComponent<GvrHead>().trackRotation);

        LevelScene.Click();
        Assert.Equal(new Vector3(0f, 2f, -10f), rig.position);
        Assert.True(s.intro.gameCamera.GetComponent<GvrHead>().trackRotation);
        Assert.True(s.player.m_pawn.activeSelf);
        Assert.True(Vector3.Dot(rig.forward, Vector3.right) > 0.999f);
        // The rotator is still off right after the click and turns on within 2.1 seconds, by which
        // time the intro has disabled itself.
        Assert.False(rig.GetComponent<ChapterRotator>().enabled);
        Engine.Run(2.1f);
        Assert.True(rig.GetComponent<ChapterRotator>().enabled);
        Assert.False(s.intro.enabled);
        Assert.Equal(2, s.player.m_lives);
        Assert.Equal("2", s.hud.m_livesTxt.Text);
        Assert.True(s.screens.helpArrowGO.activeSelf);
        Assert.Equal(0f, s.screens.fadeImage.color.a);

        // A target set in the inspector is circled as one set through Target.
        AutomaticRotationFacingTarget orbit = LevelScene.Make("Orbit").AddComponent<AutomaticRotationFacingTarget>();
        orbit.target = GameObject.FindGameObjectWithTag("Well").transform;
        orbit.radius = orbit.time = 5f;
        Engine.Step();
        orbit.StartTravelling();
        Engine.Run(1f);
        Vector3 fromTarget = orbit.transform.position - orbit.target.position;
        Assert.Equal(5f, new Vector3(fromTarget.x, 0f, fromTarget.z).magnitude, 3);
    }

    [Fact]
    public void IntroIgnoresAnEarlyClickAndEndsByItselfAfterWaitingTime()
    {
        LevelScene s = LevelScene.Load();
        Engine.Run(0.5f);
        LevelScene.Click();
        // The click at 0.5 seconds changes nothing. The intro ends on its own between 5.5 and 6.5
        // seconds and places the rig where a click would have.
        Engine.Run(5f);
        Assert.False(s.player.m_pawn.activeSelf);
        Engine.Run(1f);
        Assert.True(s.player.m_pawn.activeSelf);
        Assert.Equal(new Vector3(0f, 2f, -10f), s.intro.transform.position);
    }

    [Fact]
    public void ShotsCarryThePlayerThroughCoinsAndStarIntoTheWellAndSaveTheResult()
    {
        LevelScene s = LevelScene.Load();
        LevelScene.Make("Coin", null, "Coin", 0f, 10f).AddComponent<Collider>();
        Begin(s);
        LevelScene.Click();
        // The click takes the player out of its barrel straight away. One second later it is
        // parented to the next barrel at local zero.
        Assert.Null(s.player.m_currentBarrel);
        Engine.Run(1f);
        Assert.Same(s.secondBarrel, s.player.m_currentBarrel);
        Assert.Same(s.secondBarrel.transform, s.player.transform.parent);
        Assert.Equal(Vector3.zero, s.player.transform.localPosition);
        Assert.Equal("3", s.hud.m_coinsTxt.Text);

        LevelScene.Click();
        Engine.Run(1f);
        // The second shot picks up the star, which shows the info image with a count of 1 before
        // the end sequence.
        Assert.True(s.info.image.gameObject.activeSelf);
        Assert.Equal("1", s.info.label.text);
        Engine.Run(3.6f);
        Assert.Equal(1, SaveGameMgr.GetTotalStars());
        Assert.Equal(1, SaveGameMgr.GetLevelStars(1));
        Assert.True(SaveGameMgr.IsStarCollected(1, 0));
        Assert.Equal(75, SaveGameMgr.GetCoinsPerc(1));
        Assert.Equal(3, SaveGameMgr.GetTotalCoins());
        Assert.Equal(5, SaveGameMgr.GetTotalLives());
        Assert.True(SaveGameMgr.GetTopScore(1) > 0f);
        Assert.True(Camera.main.GetComponent<CamaraParticles>().m_celebrationParticles.activeSelf);
        Assert.Equal("75%", s.reward.coins.text);
        Assert.Equal("1", s.reward.stars.text);
        Assert.Equal("3", s.reward.totalCoins.text);
        Assert.True(s.screens.endImage.gameObject.activeSelf);
        Assert.Equal(1f, s.screens.endImage.color.a);
        Assert.False(s.player.m_pawn.activeSelf);
    }

    /// <summary>
    /// Reads a private static event of PlayerController and counts its subscribers. The event must
    /// have at least one subscriber here, because an event with none is a null field.
    /// </summary>
    static int Handlers(string playerEvent) => ((System.Delegate)typeof(PlayerController).GetField(playerEvent, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).GetInvocationList().Length;

    [Fact]
    public void KillLosesALifeThenFadesAndRestartsInTheBarrelLeft()
    {
        LevelScene s = Begin(LevelScene.Load());
        int starHandlers = Handlers("OnStarsChange");
        GameObject spikes = Spikes();
        LevelScene.Click();
        // The timeline after the shot: the life is lost and the pawn hidden within 0.4 seconds,
        // the screen is fully faded by 1.1 seconds with the player already back in the first
        // barrel, and the fade has cleared by 2.1 seconds.
        Engine.Run(0.4f);
        Assert.Equal(4, SaveGameMgr.GetTotalLives());
        Assert.Equal("4", s.hud.m_livesTxt.Text);
        Assert.False(s.player.m_pawn.activeSelf);
        Engine.Run(0.7f);
        Assert.Equal(1f, s.screens.fadeImage.color.a);
        Assert.Same(s.firstBarrel.transform, s.player.transform.parent);
        Engine.Run(1f);
        Assert.Equal(0f, s.screens.fadeImage.color.a);
        Assert.Same(s.firstBarrel, s.player.m_currentBarrel);
        Assert.Equal(Vector3.zero, s.player.transform.localPosition);
        // The respawn must not add a second OnStarsChange subscriber.
        Assert.Equal(starHandlers, Handlers("OnStarsChange"));
        // Switched off so that the next shot does not hit these spikes again.
        spikes.SetActive(false);
        // A kill object at the next barrel spares the player while it enters that barrel.
        LevelScene.Make("Spikes2", null, "Kill", 8f).AddComponent<Collider>();
        LevelScene.Click();
        Engine.Run(1f);
        Assert.Same(s.secondBarrel, s.player.m_currentBarrel);
        Assert.Equal(4, s.player.m_lives);
    }

    [Fact]
    public void TimedOutFlightRestartsAtTheCheckpointBarrelWithItsBlockMoverReset()
    {
        LevelScene s = LevelScene.Load();
        // Moving the well away makes the third barrel's shot miss it, so that flight has to time
        // out.
        GameObject.FindGameObjectWithTag("Well").transform.position = new Vector3(-20f, 0f, 0f);
        BlockMover mover = LevelScene.Make("Mover", null, "Untagged", 8f).AddComponent<BlockMover>();
        mover.m_moveDirection = -Vector3.up;
        mover.m_limitDistance = 1f;
        mover.m_returnToStart = false;
        // The parent setter keeps the barrel's world position, so the barrel rides on the mover.
        // The mover's first descent ends at its 1-unit limit.
        s.secondBarrel.transform.parent = mover.transform;
        s.secondBarrel.m_checkPoint = true;
        Barrel third = LevelScene.MakeBarrel("Barrel3", 8f, 6f, -90f);
        Begin(s);
        LevelScene.Click();
        Engine.Run(1f);
        Assert.Equal(new Vector3(8f, -1f, 0f), mover.transform.position);
        LevelScene.Click();
        Engine.Run(1f);
        Assert.Same(third, s.player.m_currentBarrel);
        LevelScene.Click();
        // Lives are still 5 at 2.9 seconds into the third flight and 4 one second later, so the
        // time-out falls between the two checks.
        Engine.Run(2.9f);
        Assert.Equal(5, s.player.m_lives);
        Engine.Run(1f);
        Assert.Equal(4, SaveGameMgr.GetTotalLives());
        Assert.Same(s.secondBarrel.transform, s.player.transform.parent);
        // After the respawn the mover is back near its start and moving again. A second later it
        // has returned to its limit of -1.
        Assert.InRange(mover.transform.position.y, -0.9f, 0f);
        Engine.Run(1f);
        Assert.Same(s.secondBarrel, s.player.m_currentBarrel);
        Assert.Equal(new Vector3(8f, -1f, 0f), mover.transform.position);
    }

    [Fact]
    public void LastLifeLostShowsTheFailScreenAndRestartGameWipesTheSaveButTheTutorialFlag()
    {
        LevelScene s = Dead();
        Assert.Equal(0, SaveGameMgr.GetTotalLives());
        Assert.True(SaveGameMgr.WasPlayerDead());
        Assert.True(s.screens.failImage.gameObject.activeSelf);
        Assert.Equal(1f, s.screens.failImage.color.a);
        Assert.Equal("0,99 €", s.fail.priceLabel.text);
        Assert.Equal("+5 extra lives", s.fail.nextButtonLabel.text);
        Engine.Run(2f);
        // Two seconds on the fail screen do not respawn the player.
        Assert.Null(s.player.transform.parent);

        // These values are set so the restart can be seen to wipe the coins and the death flag
        // while keeping the tutorial flag.
        SaveGameMgr.SaveTotalCoins(40);
        SaveGameMgr.SaveTutorialComplete();
        s.fail.RestartLevel();
        Assert.True(s.restartWarning.gameObject.activeSelf);
        Assert.Contains("saved game will be erased", s.restartWarning.message.text);
        s.restartWarning.PlayFreeVersion();
        // The scene change is pending until the end of a frame, so the test runs 0.4 seconds
        // before reading the active scene.
        Engine.Run(0.4f);
        Assert.Equal("chapterSelection", SceneManager.GetActiveScene().name);
        Assert.True(SaveGameMgr.IsTutorialComplete());
        Assert.False(SaveGameMgr.WasPlayerDead());
        Assert.Equal(0, SaveGameMgr.GetTotalCoins());
        Assert.Equal(SaveGameMgr.RESTART_LIVES, SaveGameMgr.GetTotalLives());
    }

    [Fact]
    public void ExtraLivesRestartAtTheCheckpointOnlyOnceThePurchaseIsPaid()
    {
        LevelScene s = Dead();
        // StoreStandIn starts out declining payments, so this try only shows a popup and leaves
        // the save and the player as they were.
        s.fail.PayForCheckpoint();
        Engine.Run(2f);
        Assert.True(s.popup.popup.activeSelf);
        Assert.Equal("The payment was declined", s.popup.label.text);
        Assert.Equal(0, SaveGameMgr.GetTotalLives());
        Assert.True(SaveGameMgr.WasPlayerDead());
        Assert.Null(s.player.transform.parent);

        StoreStandIn.SetPaid();
        // A paid purchase restores five lives and clears the death flag within 0.1 seconds. The
        // player stays unparented until the popup's OK is pressed.
        s.fail.PayForCheckpoint();
        Engine.Run(0.1f);
        Assert.Equal(5, SaveGameMgr.GetTotalLives());
        Assert.Equal(5, s.player.m_lives);
        Assert.False(SaveGameMgr.WasPlayerDead());
        Assert.Contains("succesful", s.popup.label.text);
        Engine.Run(2f);
        Assert.Null(s.player.transform.parent);
        s.popup.button.onClick.Invoke();
        Engine.Run(2f);
        Assert.False(s.screens.failImage.gameObject.activeSelf);
        Assert.Same(s.firstBarrel, s.player.m_currentBarrel);
        Assert.Same(s.firstBarrel.transform, s.player.transform.parent);
        Assert.Equal("5", s.hud.m_livesTxt.Text);

        // The paid OK's restart ran once: a later declined try's OK only hides the popup.
        s.player.Lives = 1;
        LevelScene.Click();
        Engine.Run(2.5f);
        // Passing null makes the store decline again, which the popup text then confirms.
        StoreStandIn.SetPaid(null);
        s.fail.PayForCheckpoint();
        Engine.Run(0.1f);
        Assert.Equal("The payment was declined", s.popup.label.text);
        s.popup.button.onClick.Invoke();
        Engine.Run(2f);
        Assert.False(s.popup.popup.activeSelf);
        Assert.True(s.screens.failImage.gameObject.activeSelf);
        Assert.Null(s.player.transform.parent);
        Assert.Equal(0, SaveGameMgr.GetTotalLives());
        Assert.True(SaveGameMgr.WasPlayerDead());
    }

    [Fact]
    public void RestartWarningSellsLivesOnlyWhenPaidAndOpensTheStorePageAfterTheCountdown()
    {
        LevelScene s = Dead();
        int finished = 0;
        s.restartWarning.OnWarningFinished += () => finished++;
        s.fail.RestartLevel();
        // While the store declines, the warning stays open and no lives are added. After SetPaid
        // the same call closes it and restarts the level within 2 seconds.
        s.restartWarning.BuyLives();
        Engine.Run(0.1f);
        Assert.True(s.restartWarning.gameObject.activeSelf);
        Assert.Equal(0, SaveGameMgr.GetTotalLives());
        StoreStandIn.SetPaid();
        s.restartWarning.BuyLives();
        Engine.Run(0.1f);
        Assert.False(s.restartWarning.gameObject.activeSelf);
        Assert.Equal(5, SaveGameMgr.GetTotalLives());
        Assert.False(SaveGameMgr.WasPlayerDead());
        Engine.Run(2f);
        Assert.False(s.screens.failImage.gameObject.activeSelf);
        Assert.Same(s.firstBarrel, s.player.m_currentBarrel);
        Assert.Equal(5, s.player.m_lives);
        // The warning's handler ran once, for the paid try: not again for the declined one, nor for a later buy on the fail screen.
        s.player.Lives = 1;
        LevelScene.Click();
        Engine.Run(2.5f);
        s.fail.PayForCheckpoint();
        Engine.Run(0.1f);
        Assert.Equal(1, finished);

        // The store-page button is the warning's only Open... method; a second press starts the countdown again.
        MethodInfo open = typeof(RestartWarning).GetMethods().First(m => m.Name.StartsWith("Open"));
        open.Invoke(s.restartWarning, null);
        Assert.True(s.removeHeadset.gameObject.activeSelf);
        Assert.Contains("remove the phone", s.removeHeadset.message.text);
        // The second press, made 2 seconds after the first, resets the countdown to 5.
        Engine.Run(2f);
        open.Invoke(s.restartWarning, null);
        Engine.Step();
        Assert.Equal("Opening in... 5", s.removeHeadset.timeText.text);
        Engine.Run(5f);
        Assert.Equal("Opening in... 0", s.removeHeadset.timeText.text);
        Assert.Empty(Application.openedURLs);
        // The countdown reaches 0 without opening anything. About a second later the panel closes,
        // and exactly one page has opened even though the button was pressed twice.
        Engine.Run(1.1f);
        Assert.False(s.removeHeadset.gameObject.activeSelf);
        Assert.Contains("play.google.com/store/apps/details", Assert.Single(Application.openedURLs));
    }

    [Fact]
    public void LivesClampAtZeroAndAreSavedAndADeathWithNoLifeLeftStaysAtZero()
    {
        LevelScene s = Begin(LevelScene.Load());
        s.player.Lives = -3;
        Assert.Equal(0, s.player.m_lives);
        Assert.Equal(0, SaveGameMgr.GetTotalLives());
        Assert.Equal("0", s.hud.m_livesTxt.Text);
        s.player.Lives = 7;
        Assert.Equal(7, SaveGameMgr.GetTotalLives());
        // The field is set directly so the setter is skipped. A death at zero lives must not go
        // below zero, and it still marks the player as dead.
        s.player.m_lives = 0;
        Spikes();
        LevelScene.Click();
        Engine.Run(0.5f);
        Assert.Equal(0, s.player.m_lives);
        Assert.Equal(0, SaveGameMgr.GetTotalLives());
        Assert.True(SaveGameMgr.WasPlayerDead());
    }

    [Fact]
    public void HundredthCoinGivesALifeAndRestartsTheCoinCounter()
    {
        LevelScene s = LevelScene.Load();
        SaveGameMgr.SaveTotalCoins(98);
        Begin(s);
        Assert.Equal("98", s.hud.m_coinsTxt.Text);
        LevelScene.Click();
        // The first shot takes the coin count past 100. The counter restarts at 1 and a sixth life
        // is added, which both the HUD and the info label show.
        Engine.Run(1f);
        Assert.Equal("1", s.hud.m_coinsTxt.Text);
        Assert.Equal("6", s.hud.m_livesTxt.Text);
        Assert.Equal("6", s.info.label.text);
        LevelScene.Click();
        Engine.Run(4.6f);
        Assert.Equal(1, SaveGameMgr.GetTotalCoins());
        Assert.Equal(6, SaveGameMgr.GetTotalLives());
    }

    [Fact]
    public void ASlowerFinishKeepsTheSavedBestTimeAndAFasterOneReplacesIt()
    {
        // 3.0625 is exact as a float, so it reads back unchanged. A play-through takes between 5
        // and 6 seconds, so this saved best is the faster time.
        SaveGameMgr.SaveTopScore(1, 3.0625f);
        LevelScene s = PlayThrough();
        Assert.Equal(3.0625f, SaveGameMgr.GetTopScore(1));
        // The reward screen shows the saved best as minutes:seconds:milliseconds. 3.0625 seconds
        // is 3 s and 62.5 ms, and it shows as 062.
        Assert.Equal("00:03:062", s.reward.time.text);
        SaveGameMgr.SaveTopScore(1, 100f);
        // Against a saved best of 100 seconds, the run's time of 5 to 6 seconds replaces it and is
        // the time shown.
        s = PlayThrough();
        Assert.InRange(SaveGameMgr.GetTopScore(1), 5f, 6f);
        Assert.StartsWith("00:05:", s.reward.time.text);
    }
}

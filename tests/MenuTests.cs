/*
 * Drives menu, map, chapter, intro, tutorial and dead-player components through scripted frames,
 * then checks what they show and which scene ends up active. Helpers build each component's
 * objects by hand, wiring child text meshes, panels and a camera, before the first Step runs. Save
 * data is written through SaveGameMgr before that Step, so it is in place when the components
 * start. Input comes from calling pointer handlers directly or setting GvrController fields. Run
 * then advances time, so delayed scene loads and animations are checked at chosen moments.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRStandardAssets.Utils;
using Xunit;
using static LevelScene;
using static UnityEngine.Engine;
using static SaveGameMgr;
using static Xunit.Assert;

public class MenuTests : EngineTest
{
    /// <summary>
    /// Loads the named scene and steps a frame. Tests call it before saving data or building
    /// objects, so those come after the scene change.
    /// </summary>
    static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Step();
    }

    static string Scene() => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Compares within 0.01 of the difference's length, because positions computed from rotations
    /// are not exact; for example (10, 0.004, 0) passes against (10, 0, 0).
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => True((expected - actual).magnitude < 0.01f);

    /// <summary>
    /// Every text field the map, menu and lock helpers set is an EasyFontTextMesh child named Text,
    /// reached through this.
    /// </summary>
    static EasyFontTextMesh Txt(Component c) => Child<EasyFontTextMesh>("Text", c.transform);

    // Fields named after the hero are found by the end of their name.
    static void Set(object target, string end, object value) => Array.Find(target.GetType().GetFields(), f => f.Name.EndsWith(end)).SetValue(target, value);

    /// <summary>
    /// Builds a MainCamera-tagged camera with a VRCameraFade whose default image is a child Image.
    /// Tests that click through to a scene load or show panels call this first.
    /// </summary>
    static void Cam()
    {
        GameObject cam = Make("Camera", null, "MainCamera");
        cam.AddComponent<Camera>();
        cam.AddComponent<VRCameraFade>().defaultImage = Child<Image>("Fade", cam.transform);
    }

    /// <summary>
    /// The scene name is Level plus the id, so clicking the button for id 2 is expected to load
    /// Level2. Top score, stars and coins each get a text field.
    /// </summary>
    static MapLevelButton Map(int id)
    {
        var b = Make("Level").AddComponent<MapLevelButton>();
        b.m_levelID = id;
        b.m_level = "Level" + id;
        b.m_topScoreTxt = Txt(b);
        b.m_starsTxt = Txt(b);
        b.m_coinsTxt = Txt(b);
        return b;
    }

    /// <summary>
    /// Every chapter button loads MainMenu1 and carries a SelectionEffect, whose highlight scale
    /// the chapter tests check.
    /// </summary>
    static ChapterMapButton Chapter(int stars, Transform parent = null)
    {
        var b = Make("Chapter", parent).AddComponent<ChapterMapButton>();
        b.neededStars = stars;
        b.sceneToLoad = "MainMenu1";
        b.gameObject.AddComponent<SelectionEffect>();
        return b;
    }

    /// <summary>
    /// Returns the LockState rather than the LastLevelLock. Tests read its locked object (a Text
    /// child), its unlocked object (an Open child) and the Collider.
    /// </summary>
    static LockState Lock(int stars)
    {
        var last = Make("Last").AddComponent<LastLevelLock>();
        last.gameObject.AddComponent<Collider>();
        last.numStars = stars;
        var state = last.gameObject.AddComponent<LockState>();
        state.lockGO = Txt(last).gameObject;
        state.unlockGO = Make("Open", last.transform);
        return state;
    }

    /// <summary>
    /// The panel starts inactive, so tests can see the intro switch it on. Its field whose name
    /// ends in message gets a Text child through Set.
    /// </summary>
    static T Panel<T>() where T : Component, new()
    {
        var panel = Child<T>("Panel", null);
        panel.gameObject.AddComponent<UIFaceCamera>();
        panel.gameObject.SetActive(false);
        Set(panel, "message", Child<Text>("Text", panel.transform));
        return panel;
    }

    /// <summary>
    /// Builds the bomb intro with a camera, bomb controller, cloud, intro and help images with
    /// their buttons, and the free-version, dead and remove-headset warnings. The free and dead
    /// warnings share one blocker, which starts inactive so tests can tell which warning turned it
    /// on.
    /// </summary>
    static BombIntro Intro()
    {
        Cam();
        var intro = Make("Intro").AddComponent<BombIntro>();
        intro.gameObject.AddComponent<Collider>();
        intro.bombController = Child<BombController>("Bomb", null);
        intro.cloudUI = Make("Cloud");
        var images = Child<ImagesBehavior>("Images", null);
        intro.introImagesGO = images.gameObject;
        images.blocker = Make("Blocker", images.transform);
        images.image = Child<Image>("Image", images.transform);
        images.helpSprite = new Sprite();
        Child<IntroButton>("Intro", images.transform).imagesController = images;
        Child<HelpButton>("Help", images.transform).imagesController = images;
        var free = intro.freeVersionWarning = Panel<FreeVersionWarning>();
        free.blockerGO = Make("Blocker");
        free.blockerGO.SetActive(false);
        var dead = intro.deadWarning = Panel<YouWereDeadWarning>();
        dead.blockerGO = free.blockerGO;
        dead.removeHeadsetWarning = Panel<RemoveHeadsetWarning>();
        dead.removeHeadsetWarning.timeText = Child<Text>("Time", null);
        return intro;
    }

    /// <summary>
    /// Loads the Tutorial level scene and wires a TutorialIntroduction to its screens and intro. It
    /// adds one object per tutorial step: fish, shot, cannon, controller, touchpad, arrow and
    /// shooting. The touchpad sign and end target are made at different x, so the sign's later x
    /// near 0.5 shows it moved between them.
    /// </summary>
    static TutorialIntroduction Tutorial()
    {
        LevelScene s = LevelScene.Load("Tutorial");
        // Here the tutorial's end, not StartLevel, starts the level intro.
        s.intro.GetComponent<StartLevel>().enabled = false;
        var t = Make("Tutorial").AddComponent<TutorialIntroduction>();
        Transform p = t.transform;
        t.screenManager = s.screens;
        t.initSceneController = s.intro;
        t.message = Child<Text>("Text", p);
        t.skipMessage = Child<Text>("Skip", p);
        Set(t, "Fish", Child<Animator>("Fish", p).gameObject);
        Set(t, "Shot", Make("Shot", p));
        t.gelatineCanon = Make("Cannon", p);
        t.controller = Make("Controller", p);
        var pad = Child<TutorialTouchpad>("Touchpad", p);
        pad.touchSign = Make("Sign", pad.transform, "Untagged", -5f).transform;
        pad.initTarget = pad.transform;
        pad.endTarget = Make("End", pad.transform, "Untagged", 1f).transform;
        t.touchpad = pad.gameObject;
        t.arrowTuto = Child<SpriteRenderer>("Arrow", p).gameObject;
        var shot = t.shooting = Child<TutorialShooting>("Shooting", p);
        shot.wellTrans = shot.transform;
        Set(shot, "yTrans", Child<Animator>("Shot", shot.transform).transform);
        shot.canonTrans = Make("Cannon", shot.transform).transform;
        shot.canonParticles = Make("Particles", shot.transform);
        // The shooting step starts hidden, because the step test expects exactly one step object
        // to be active at a time.
        shot.gameObject.SetActive(false);
        return t;
    }

    /// <summary>
    /// The tip text is how tests see which hint was chosen. The done-tutorial test expects one
    /// mentioning levels, and the step test one mentioning arrow.
    /// </summary>
    static TutorialController Tips()
    {
        var tips = Make("Tips").AddComponent<TutorialController>();
        tips.tipText = Child<Text>("Tip", tips.transform);
        tips.clickButtonText = Child<Text>("Click", tips.transform);
        return tips;
    }

    [Fact]
    public void LevelMapShowsResultsHighlightsAndOpensLevel()
    {
        Load("MainMenu");
        // Unlocks levels 1 to 9, so the selection UI is expected to report Level 9.
        for (int i = 1; i < 10; i++)
        {
            SaveLevelUnlocked(i);
        }
        // The test expects 65.5 to read 1:5:500, that is 1*60 + 5 whole units and 500 thousandths.
        SaveTopScore(2, 65.5f);
        SaveLevelStars(2, 2);
        SaveCoinsPerc(2, 80f);
        SaveTotalCoins(40);
        SaveTotalStars(5);
        Cam();
        MapLevelButton level = Map(2);
        level.m_totalStars = 3;
        level.m_overObj = Make("Over", level.transform);
        level.gameObject.AddComponent<SelectionEffect>();
        var menu = Make("Menu").AddComponent<MenuUI>();
        menu.m_coinsTxt = Txt(menu);
        menu.m_starsTxt = Txt(menu);
        var ui = menu.gameObject.AddComponent<LevelSelectionUI>();
        ui.chapter = 1;
        ui.m_coinsTxt = Txt(ui);
        ui.m_starsTxt = Txt(ui);
        ui.m_levelTxt = Txt(ui);
        Step();
        Equal(new[] { "1:5:500", "2 / 3", "80 %" }, new[] { level.m_topScoreTxt.Text, level.m_starsTxt.Text, level.m_coinsTxt.Text });
        Equal(new[] { "40", "5", "40", "5", "Level 9" }, new[] { menu.m_coinsTxt.Text, menu.m_starsTxt.Text, ui.m_coinsTxt.Text, ui.m_starsTxt.Text, ui.m_levelTxt.Text });

        // Entering scales the button to 1.5 and shows the over object within 0.4 s. Exiting
        // restores both within 0.3 s.
        level.OnPointerEnter(null);
        Run(0.4f);
        True(level.m_overObj.activeSelf);
        Equal(Vector3.one * 1.5f, level.transform.localScale);
        level.OnPointerExit(null);
        Run(0.3f);
        False(level.m_overObj.activeSelf);
        Equal(Vector3.one, level.transform.localScale);

        // The load is delayed: the scene is still MainMenu at 1.9 s and Level2 by 2.1 s.
        level.OnPointerClick(null);
        Run(1.9f);
        Equal("MainMenu", Scene());
        Run(0.2f);
        Equal("Level2", Scene());
    }

    [Fact]
    public void ChaptersCircleTurnOnTouchpadAndOpenWhenUnlocked()
    {
        Load("chapterSelection");
        SaveTotalStars(3);
        Cam();
        GameObject world = Make("World");
        world.AddComponent<ChapterRotator>().axis = Vector3.up;
        var circle = world.AddComponent<ElementCirclePositioner>();
        circle.useWholeCircle = true;
        circle.radius = 10f;
        circle.originTarget = Make("Centre", null, "Untagged", 0f, 5f).transform;
        // The chapters need 0, 3, 6 and 9 stars. Chapter 1 needs 3, equal to the saved total, so
        // it is the one clicked to open.
        var chapters = Array.ConvertAll(new[] { 0, 3, 6, 9 }, n => Chapter(n, world.transform));
        circle.elements = Array.ConvertAll(chapters, c => c.transform);
        Step();
        Near(new Vector3(10f, 0f, 0f), chapters[1].transform.position);
        Near(Vector3.right, chapters[1].transform.forward);

        // Touching at x 1 for one second is expected to turn the world slightly backwards about y,
        // to 358.9 to 358.95 degrees, that is 1.05 to 1.1 degrees of turn.
        GvrController.IsTouching = true;
        GvrController.TouchPos = new Vector2(1f, 0.5f);
        Run(1f);
        InRange(world.transform.eulerAngles.y, 358.9f, 358.95f);
        // Recentering undoes the turn, so chapter 1 is back at (10, 0, 0).
        GvrController.Recentered = true;
        Step();
        Near(new Vector3(10f, 0f, 0f), chapters[1].transform.position);

        chapters[1].OnPointerClick(null);
        Run(2.1f);
        Equal("MainMenu1", Scene());
    }

    [Fact]
    public void BombShowsFreeWarningThenIntroAndHelpImages()
    {
        Load("MainMenu");
        BombIntro intro = Intro();
        Step();
        False(intro.cloudUI.activeSelf || intro.introImagesGO.activeSelf);
        // At 2.2 s the cloud, free warning and blocker show. The intro's collider is off and the
        // dead warning stays hidden.
        Run(2.2f);
        FreeVersionWarning free = intro.freeVersionWarning;
        True(intro.cloudUI.activeSelf && free.gameObject.activeSelf && free.blockerGO.activeSelf);
        False(intro.deadWarning.gameObject.activeSelf || intro.GetComponent<Collider>().enabled);

        // Choosing the free version hides the warning and blocker and shows the images. The intro
        // button then puts in the help sprite, and the help button hides the image and the
        // blocker.
        free.PlayFreeVersion();
        Step();
        var images = intro.introImagesGO.GetComponent<ImagesBehavior>();
        True(images.gameObject.activeSelf && !free.gameObject.activeSelf && !free.blockerGO.activeSelf);
        images.GetComponentInChildren<IntroButton>().Click();
        Run(0.7f);
        Same(images.helpSprite, images.image.sprite);
        images.GetComponentInChildren<HelpButton>().Click();
        Run(0.4f);
        False(images.image.gameObject.activeSelf || images.blocker.activeSelf);
    }

    [Fact]
    public void TutorialStepsOnClicksThenStartsLevelIntro()
    {
        TutorialIntroduction t = Tutorial();
        TutorialController tips = Tips();
        GameObject arrow = t.screenManager.helpArrowGO;
        // From (-3, 0, -4), the direction towards the origin is (3, 0, 4)/5 = (0.6, 0, 0.8), the
        // forward the arrow is expected to end with.
        arrow.transform.position = new Vector3(-3f, 0f, -4f);
        GameObject fish = t.GetComponentInChildren<Animator>().gameObject;
        // The steps are listed in the order the tutorial is expected to reveal them. After each
        // click, only the next one is active.
        GameObject[] steps = { fish, t.gelatineCanon, t.controller, t.touchpad, t.shooting.gameObject, t.arrowTuto, arrow };
        Step();
        Contains("arrow", tips.tipText.text);
        // The first click plus 2.7 s brings up the fish alone.
        Click();
        Run(2.7f);
        foreach (GameObject step in steps)
        {
            Equal(new[] { step }, Array.FindAll(steps, go => go.activeSelf));
            Click();
            Run(0.5f);
        }
        // After the last step, the animator flags, the touchpad sign's x, the cannon's squashed y
        // scale and the arrow's alpha show each step's motion ran. The tutorial has also hidden
        // its message and disabled itself.
        True(fish.GetComponent<Animator>().GetBool("loadingIdle") && t.shooting.GetComponentInChildren<Animator>().GetBool("fire"));
        InRange(t.touchpad.GetComponent<TutorialTouchpad>().touchSign.localPosition.x, 0.4f, 0.6f);
        InRange(t.shooting.canonTrans.localScale.y, 0.3f, 0.7f);
        InRange(t.arrowTuto.GetComponent<SpriteRenderer>().color.a, 0.6f, 0.75f);
        False(t.message.gameObject.activeSelf || t.enabled);

        // Because StartLevel is disabled, this click after the tutorial ends is what starts the
        // level intro. At 2.1 s the help arrow shows, its alpha changes from one frame to the
        // next, and it faces the origin.
        Run(0.6f);
        Click();
        Run(2.1f);
        float alpha = arrow.GetComponentInChildren<SpriteRenderer>().color.a;
        Step();
        True(arrow.activeSelf);
        NotEqual(alpha, arrow.GetComponentInChildren<SpriteRenderer>().color.a);
        Near(new Vector3(0.6f, 0f, 0.8f), arrow.transform.forward);
    }

    [Fact]
    public void MapShowsUnlockedLevelsAndLocksOpenAtNeededStars()
    {
        Load("MainMenu");
        // Unlocks up to level 12 with 5 stars. Of levels 1, 11, 21, 12, 13, 31 and 40, only 13 and
        // 31 are expected hidden, and level 11's top score text is expected hidden.
        SaveLevelUnlocked(12);
        // Expected to read 62:5:125, that is 62*60 + 5 whole units and 125 thousandths.
        SaveTopScore(12, 3725.125f);
        SaveTotalStars(5);
        var b = Array.ConvertAll(new[] { 1, 11, 21, 12, 13, 31, 40 }, Map);
        // Locks needing 5, 9 and 6 stars, against a total of 5. The first opens. The second also
        // shows open because its ChapterMapButton needs only 5, but its collider is off. The third
        // stays locked and shows 6.
        LockState[] locks = { Lock(5), Lock(9), Lock(6) };
        locks[1].gameObject.AddComponent<ChapterMapButton>().neededStars = 5;
        Step();
        Equal(new[] { true, true, true, true, false, false, true }, Array.ConvertAll(b, x => x.gameObject.activeSelf));
        False(b[1].m_topScoreTxt.gameObject.activeSelf);
        Equal("62:5:125", b[3].m_topScoreTxt.Text);
        Equal(new[] { false, false, true }, Array.ConvertAll(locks, l => l.lockGO.activeSelf));
        Equal(new[] { true, true, false }, Array.ConvertAll(locks, l => l.unlockGO.activeSelf));
        Equal(new[] { true, false, false }, Array.ConvertAll(locks, l => l.GetComponent<Collider>().enabled));
        Equal("6", locks[2].lockGO.GetComponent<EasyFontTextMesh>().Text);
    }

    [Fact]
    public void ChapterNeedsStarsAndLifeHighlightSkippedIfLockedAndDead()
    {
        Load("chapterSelection");
        SaveTotalStars(3);
        Cam();
        // With 3 stars only open can be entered. closed is clicked and highlighted while the
        // player is alive. After the player dies, closed's exit leaves it at 1.5, other's
        // highlight is skipped, open still highlights, and open's click loads nothing.
        ChapterMapButton open = Chapter(3), closed = Chapter(4), other = Chapter(5);
        Step();
        closed.OnPointerClick(null);
        closed.OnPointerEnter(null);
        Run(0.4f);
        SetPlayerDead();
        closed.OnPointerExit(null);
        other.OnPointerEnter(null);
        open.OnPointerEnter(null);
        open.OnPointerClick(null);
        Run(2.5f);
        Equal(new[] { 1.5f, 1.5f, 1f }, new[] { open.transform.localScale.x, closed.transform.localScale.x, other.transform.localScale.x });
        Equal("chapterSelection", Scene());
    }

    [Fact]
    public void CloudNamesEachKindOfScene()
    {
        // Pairs of a scene to load and the cloud text expected in it. GameEnd expects null, so the
        // loop steps by two.
        string[] c = { "Level5", "Level 5", "boss2", "Boss 2", "MainMenu2", "Chapter 3", "chapterSelection", "Chapter \n Selection", "Tutorial", "Tutorial", "GameEnd", null };
        for (int i = 0; i < c.Length; i += 2)
        {
            Load(c[i]);
            var cloud = Make("Cloud").AddComponent<UICloud>();
            cloud.m_levelTxt = Txt(cloud);
            Step();
            Equal(c[i + 1], cloud.m_levelTxt.Text);
        }
    }

    [Fact]
    public void DoneTutorialSkipsUnlessForcedOrFromMenu()
    {
        // With the tutorial marked complete, the tips show a levels hint, and the menu button
        // still loads Tutorial after 2.1 s.
        SaveTutorialComplete();
        Load("chapterSelection");
        Cam();
        var button = Make("Tutorial").AddComponent<TutorialMenuButton>();
        button.sceneToLoad = "Tutorial";
        TutorialController tips = Tips();
        Step();
        Contains("levels", tips.tipText.text);
        button.OnPointerClick(null);
        Run(2.1f);
        Equal("Tutorial", Scene());

        // The first TutorialIntroduction, reached from the menu button, and the forced one both
        // keep the Tutorial scene. The third one switches to chapterSelection.
        Tutorial();
        Step();
        Equal("Tutorial", Scene());
        Tutorial().forceTutorial = true;
        Step();
        Equal("Tutorial", Scene());
        Tutorial();
        Step();
        Equal("chapterSelection", Scene());
    }

    [Fact]
    public void DeadWarningOpensStoreBuysLivesIfPaidOrWipesSave()
    {
        Load("MainMenu");
        // On the Android platform, the store page opened is expected to be a play.google.com/store
        // address.
        Application.platform = RuntimePlatform.Android;
        Make("Store").AddComponent<IAPManager>();
        SetPlayerDead();
        // A dead player with no lives and 7 stars gets the dead warning in place of the
        // free-version one.
        SaveTotalLives(0);
        SaveTotalStars(7);
        BombIntro intro = Intro();
        Run(2.2f);
        YouWereDeadWarning dead = intro.deadWarning;
        int finished = 0;
        dead.OnWarningFinished += () => finished++;
        True(dead.gameObject.activeSelf && dead.blockerGO.activeSelf && !intro.freeVersionWarning.gameObject.activeSelf);

        // Calls, by reflection, the first public method whose name starts with Open.
        Array.Find(dead.GetType().GetMethods(), m => m.Name.StartsWith("Open")).Invoke(dead, null);
        // While unpaid, buying leaves the player dead and the warning shown after 6.3 s. After
        // SetPaid, buying grants 5 lives, clears the dead flag, hides the warning and blocker,
        // shows the intro images and raises OnWarningFinished once.
        dead.BuyMoreLives();
        Run(6.3f);
        True(dead.gameObject.activeSelf && WasPlayerDead());
        Contains("play.google.com/store", Single(Application.openedURLs));
        StoreStandIn.SetPaid();
        dead.BuyMoreLives();
        Step();
        False(dead.gameObject.activeSelf || dead.blockerGO.activeSelf || WasPlayerDead());
        True(GetTotalLives() == 5 && intro.introImagesGO.activeSelf && finished == 1);

        // Playing free wipes progress. Stars go to 0 while the tutorial stays complete, and
        // chapterSelection is loaded within 0.4 s.
        dead.PlayFreeVersion();
        Run(0.4f);
        Equal("chapterSelection", Scene());
        True(GetTotalStars() == 0 && IsTutorialComplete());
    }
}

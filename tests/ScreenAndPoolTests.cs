/*
 * Checks small scene helpers and the MemoryManagment pools. The UI tests build a pop-up, a
 * camera-facing panel, a selection effect, cheat buttons, an exit and a loading screen, then drive
 * them with frames, gaze calls and key presses. The pool tests pass callbacks that append letters
 * to a log, so the log records the order the pools call them as objects are created, stored and
 * reused.
 */
using MemoryManagment;
using UnityEngine;
using UnityEngine.SceneManagement;
using VRStandardAssets.Utils;
using Xunit;
using static LevelScene;
using static UnityEngine.Engine;

public class ScreenAndPoolTests : EngineTest
{
    /// <summary>
    /// Counts Reset calls, so the tests can tell whether a pool reset a reused object.
    /// </summary>
    class Item : IResetable
    {
        public int resets;

        public void Reset()
        {
            resets++;
        }
    }

    [Fact]
    public void PopUpShowsMessageAndHoldsShotsUntilHidden()
    {
        LevelScene s = Load();
        Run(1.5f);
        Click();
        Run(2.5f);
        int accepted = 0;
        // While the pop-up shows, a click leaves the player in the first barrel. After the button
        // callback and HideMessage, the next click moves the player to the second.
        s.popup.ShowMessage("Buy lives?", () => accepted++);
        Assert.True(s.popup.popup.activeSelf);
        Assert.Equal("Buy lives?", s.popup.label.text);
        Click();
        Run(1f);
        Assert.Same(s.firstBarrel, s.player.m_currentBarrel);
        s.popup.button.onClick.Invoke();
        s.popup.HideMessage();
        Assert.Equal(1, accepted);
        Assert.False(s.popup.popup.activeSelf);
        Click();
        Run(1f);
        Assert.Same(s.secondBarrel, s.player.m_currentBarrel);
    }

    [Fact]
    public void PanelFacesCameraFlatAndWithoutFollowMovesOnlyOnRecenter()
    {
        Transform cam = Make("Cam", null, "Untagged", 1f, 5f).transform;
        cam.rotation = Quaternion.Euler(30f, 90f, 0f);
        // The camera is at (1, 5, 0), pitched 30 and turned 90. The panel sits 2 ahead of it in x
        // and z but keeps its own y of 1, with no pitch.
        UIFaceCamera face = Make("Panel", null, "Untagged", 0f, 1f).AddComponent<UIFaceCamera>();
        face.distanceFromCamera = 2f;
        face.cameraTrans = cam;
        Step();
        Vector3 front = cam.position + cam.forward * 2f;
        Assert.Equal(new Vector3(front.x, 1f, front.z), face.transform.position);
        Assert.Equal(new Vector3(0f, 90f, 0f), face.transform.eulerAngles);
        // With following off, turning the camera leaves the panel in place. Recentering then moves
        // it to the camera's x, y 1, and 2 ahead along the new forward: (1, 1, 2).
        face.followCamera = false;
        cam.rotation = Quaternion.identity;
        Step();
        Assert.Equal(new Vector3(front.x, 1f, front.z), face.transform.position);
        GvrController.Recentered = true;
        Step();
        Assert.Equal(new Vector3(1f, 1f, 2f), face.transform.position);
    }

    [Fact]
    public void SelectionGrowsAndPulsesBrightOutlineThenShrinksBack()
    {
        SelectionEffect fx = Make("Button").AddComponent<SelectionEffect>();
        fx.transform.localScale = new Vector3(2f, 2f, 2f);
        Material outline = new Material("BrightOutline (Instance)"), plain = new Material("Plain");
        Child<Renderer>("Mesh", fx.transform).materials = new[] { plain, outline };
        Step();
        // Starting scales 2 up to 3 in 0.3 s. Only the material named BrightOutline (Instance) has
        // its _Scale pulse to 1 and back to 0. Stopping restores scale 2 and leaves _Scale at 0.
        fx.StartEffect();
        Run(0.3f);
        Assert.Equal(new Vector3(3f, 3f, 3f), fx.transform.localScale);
        Run(0.5f);
        Assert.Equal(1f, outline.GetFloat("_Scale"));
        Assert.Equal(0f, plain.GetFloat("_Scale"));
        Run(0.5f);
        Assert.Equal(0f, outline.GetFloat("_Scale"));
        Run(0.2f);
        fx.StopEffect();
        Run(0.2f);
        Assert.Equal(new Vector3(2f, 2f, 2f), fx.transform.localScale);
        Assert.Equal(0f, outline.GetFloat("_Scale"));
    }

    [Fact]
    public void CheatButtonsGrowUnderGazeAndShrinkWhenLeft()
    {
        CheatsManager cheats = Make("Cheats").AddComponent<CheatsManager>();
        cheats.m_sepiaBtn = Child<VRInteractiveItem>("Sepia", cheats.transform);
        cheats.m_blackWhiteBtn = Child<VRInteractiveItem>("BW", cheats.transform);
        cheats.m_cheatsTxt = cheats.m_sepiaTxt = cheats.m_blackWTxt = Child<EasyFontTextMesh>("Text", cheats.transform);
        Step();
        // Gazing scales each button to 2, and leaving restores scale one.
        cheats.m_sepiaBtn.Over();
        cheats.m_blackWhiteBtn.Over();
        Assert.Equal(new Vector3(2f, 2f, 2f), cheats.m_sepiaBtn.transform.localScale);
        Assert.Equal(new Vector3(2f, 2f, 2f), cheats.m_blackWhiteBtn.transform.localScale);
        cheats.m_sepiaBtn.Out();
        cheats.m_blackWhiteBtn.Out();
        Assert.Equal(Vector3.one, cheats.m_sepiaBtn.transform.localScale);
        Assert.Equal(Vector3.one, cheats.m_blackWhiteBtn.transform.localScale);
    }

    [Fact]
    public void EscapeOrCancelQuitsTheApp()
    {
        Make("Exit").AddComponent<ExitApp>();
        Step();
        Assert.False(Application.quitRequested);
        Input.Press("Escape");
        Step();
        Assert.True(Application.quitRequested);
        // The flag is cleared so the Cancel press alone has to set it again.
        Application.quitRequested = false;
        Input.Press("Cancel");
        Step();
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void LoadingScreenLoadsTheNextSceneAfterAFrame()
    {
        // From Level4, the loading screen is expected to have loaded Level5 after one frame.
        SceneManager.LoadScene("Level4");
        Step();
        Make("Loading").AddComponent<LoadingScreen>();
        Step();
        Assert.Equal("Level5", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PoolReusesStoredObjectsAndKeepsOneCopyOfEach()
    {
        string log = "";
        // The log crssrcr traces the calls. The first New logs c then r. Each Store call logs s,
        // though a duplicate Store does not keep a second copy. Reusing the stored object logs
        // only r, and the next New, with the pool empty, logs c and r.
        GameObjectPool pool = new GameObjectPool(1, Prefab("Shot"), g => log += "r", g => log += "c", g => log += "s");
        GameObject a = pool.New();
        Assert.Equal("Shot(Clone)", a.name);
        pool.Store(a);
        pool.Store(a);
        Assert.Same(a, pool.New());
        Assert.NotSame(a, pool.New());
        Assert.Equal("crssrcr", log);
    }

    [Fact]
    public void TimedStoreDeactivatesAndReturnsTheObjectAndSoundsReplay()
    {
        GameObjectPool sparks = FFPoolUtils.NewParticlesPool(1, Prefab("Sparks"));
        Transform launcher = Make("Launcher", null, "Untagged", 1f, 2f).AddComponent<MonoBehaviour>().transform;
        Step();
        // The spark is placed at the launcher, (1, 2, 0). With a 0.5 s delay it is still active at
        // 0.4 s and inactive by 0.6 s, then reused by the next NewGO.
        GameObject p = FFPoolUtils.NewGO(launcher, sparks, 0.5f);
        Assert.Equal(new Vector3(1f, 2f, 0f), p.transform.position);
        Run(0.4f);
        Assert.True(p.activeSelf);
        Run(0.2f);
        Assert.False(p.activeSelf);
        Assert.Same(p, FFPoolUtils.NewGO(launcher, sparks));
        Assert.True(p.activeSelf);
        // Storing a sound deactivates it. Reusing it reactivates it and plays it again, so
        // playCount reaches 2.
        GameObjectPool sounds = FFPoolUtils.NewSFXPool(1, Prefab("Ding", "Untagged", 0.5f));
        GameObject sound = sounds.New();
        sounds.Store(sound);
        Assert.False(sound.activeSelf);
        Assert.Same(sound, sounds.New());
        Assert.True(sound.activeSelf);
        Assert.Equal(2, sound.GetComponent<AudioSource>().playCount);
    }

    [Fact]
    public void ObjectPoolsResetOnlyReusedObjects()
    {
        string log = "";
        // Both pools log one letter on the first New and the other on reuse, giving irIR. Only
        // ObjectPoolWithReset also calls Reset on the reused item, so resets is 1 for it and 0 for
        // the plain pool.
        ObjectPoolWithReset<Item> pool = new ObjectPoolWithReset<Item>(1, i => log += "r", i => log += "i");
        Item a = pool.New();
        pool.Store(a);
        Assert.Same(a, pool.New());
        Assert.Equal(1, a.resets);
        ObjectPool<Item> plain = new ObjectPool<Item>(1, i => log += "R", i => log += "I");
        Item b = plain.New();
        plain.Store(b);
        Assert.Same(b, plain.New());
        Assert.Equal(0, b.resets);
        Assert.Equal("irIR", log);
    }
}

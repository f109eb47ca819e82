using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VRStandardAssets.Utils;

/// <summary>
/// Does the engine's part for a level scene: loads it, then builds the objects that the scene file holds and
/// wires their fields, as Unity would. Art is blank. The player sits in the first barrel, which shoots along
/// +X through a row of coins to the second barrel; that one shoots up through a star to the well.
/// </summary>
public class LevelScene
{
    public PlayerController player;
    public Barrel firstBarrel;
    public Barrel secondBarrel;
    public InitSceneController intro;
    public ScreenManager screens;
    public VRCameraFade fader;
    public RewardScreen reward;
    public FailScreen fail;
    public RestartWarning restartWarning;
    public RemoveHeadsetWarning removeHeadset;
    public UIPopUp popup;
    public UILevels hud;
    public UIInfo info;
    public IAPManager store;

    public static GameObject Make(string name, Transform parent = null, string tag = "Untagged", float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static T Child<T>(string name, Transform parent) where T : Component, new()
    {
        return Make(name, parent).AddComponent<T>();
    }

    /// <summary>An object kept out of the scene, with a sound of the given length when there is one.</summary>
    public static GameObject Prefab(string name, string tag = "Untagged", float soundLength = 0f)
    {
        GameObject go = Engine.MakePrefab(Make(name, null, tag));
        if (soundLength > 0f)
        {
            go.AddComponent<AudioSource>().clip = new AudioClip(soundLength);
        }
        return go;
    }

    static Image Panel(string name)
    {
        GameObject go = Make(name);
        go.AddComponent<UIFaceCamera>().distanceFromCamera = 3f;
        return go.AddComponent<Image>();
    }

    public static Barrel MakeBarrel(string name, float x, float y, float zAngle)
    {
        GameObject go = Make(name, null, "Barrel", x, y);
        go.transform.rotation = Quaternion.Euler(0f, 0f, zAngle);
        go.AddComponent<Collider>();
        Barrel barrel = go.AddComponent<Barrel>();
        barrel.m_arrows = Make("Arrows", go.transform);
        return barrel;
    }

    public static LevelScene Load(string sceneName = "Level1")
    {
        SceneManager.LoadScene(sceneName);
        Engine.Step();
        LevelScene s = new LevelScene();

        GameObject rig = Make("CameraRig", null, "Untagged", 0f, 2f, -10f);
        GameObject cam = Make("Main Camera", rig.transform, "MainCamera");
        cam.AddComponent<Camera>();
        s.fader = cam.AddComponent<VRCameraFade>();
        s.screens = cam.AddComponent<ScreenManager>();
        cam.AddComponent<GvrHead>().trackRotation = false;
        cam.AddComponent<CamaraParticles>().m_celebrationParticles = Make("Celebration", cam.transform);
        cam.GetComponent<CamaraParticles>().m_celebrationParticles.SetActive(false);
        StartLevel start = rig.AddComponent<StartLevel>();
        start.screenManager = s.screens;
        s.intro = rig.GetComponent<InitSceneController>();
        s.intro.gameCamera = cam.GetComponent<Camera>();
        rig.GetComponent<AutomaticRotationFacingTarget>().radius = 10f;
        rig.GetComponent<AutomaticRotationFacingTarget>().time = 5f;
        rig.AddComponent<ChapterRotator>().enabled = false;
        rig.GetComponent<ChapterRotator>().axis = Vector3.up;
        rig.AddComponent<FaceTarget>();

        s.screens.fader = s.fader;
        s.screens.fadeImage = s.fader.defaultImage = Panel("FadeImage");
        s.screens.endImage = Panel("EndImage");
        s.reward = s.screens.endImage.gameObject.AddComponent<RewardScreen>();
        s.reward.screenManager = s.screens;
        s.reward.coins = Child<Text>("Coins", s.reward.transform);
        s.reward.stars = Child<Text>("Stars", s.reward.transform);
        s.reward.totalCoins = Child<Text>("TotalCoins", s.reward.transform);
        s.reward.totalStars = Child<Text>("TotalStars", s.reward.transform);
        s.reward.time = Child<Text>("Time", s.reward.transform);

        s.removeHeadset = Make("RemoveHeadsetWarning").AddComponent<RemoveHeadsetWarning>();
        s.removeHeadset.gameObject.AddComponent<UIFaceCamera>();
        s.removeHeadset.message = Child<Text>("Message", s.removeHeadset.transform);
        s.removeHeadset.timeText = Child<Text>("Time", s.removeHeadset.transform);
        s.removeHeadset.gameObject.SetActive(false);
        s.restartWarning = Make("RestartWarning").AddComponent<RestartWarning>();
        s.restartWarning.gameObject.AddComponent<UIFaceCamera>();
        s.restartWarning.message = Child<Text>("Message", s.restartWarning.transform);
        s.restartWarning.removeHeadsetWarning = s.removeHeadset;
        s.restartWarning.gameObject.SetActive(false);

        s.popup = Make("PopUp").AddComponent<UIPopUp>();
        s.popup.popup = Make("Panel", s.popup.transform);
        s.popup.popup.AddComponent<UIFaceCamera>();
        s.popup.button = Child<Button>("Accept", s.popup.popup.transform);
        s.popup.button.onClick.AddListener(s.popup.HideMessage);
        s.popup.label = Child<Text>("Label", s.popup.popup.transform);
        s.popup.popup.SetActive(false);
        s.popup.gameObject.AddComponent<IAPPopUpMessages>().popup = s.popup;

        s.screens.failImage = Panel("FailImage");
        s.fail = s.screens.failImage.gameObject.AddComponent<FailScreen>();
        s.fail.warning = s.restartWarning;
        s.fail.screenManager = s.screens;
        s.fail.uiPopup = s.popup;
        s.fail.popupMsgLabel = Child<Text>("Message", s.fail.transform);
        s.fail.nextButtonLabel = Child<Text>("Next", s.fail.transform);
        s.fail.restartButtonLabel = Child<Text>("Restart", s.fail.transform);
        s.fail.priceLabel = Child<Text>("Price", s.fail.transform);

        HelpArrowBehavior arrow = Make("HelpArrow").AddComponent<HelpArrowBehavior>();
        arrow.arrowRenderer = Child<SpriteRenderer>("Arrow", arrow.transform);
        arrow.arrow2Renderer = Child<SpriteRenderer>("Arrow2", arrow.transform);
        arrow.flickingTime = 0.5f;
        s.screens.helpArrowGO = arrow.gameObject;

        s.hud = Make("HUD").AddComponent<UILevels>();
        s.hud.m_coinsTxt = Child<EasyFontTextMesh>("Coins", s.hud.transform);
        s.hud.m_livesTxt = Child<EasyFontTextMesh>("Lives", s.hud.transform);
        s.info = s.hud.gameObject.AddComponent<UIInfo>();
        s.info.image = Child<Image>("Achievement", s.hud.transform);
        s.info.image.gameObject.SetActive(false);
        s.info.label = Child<Text>("Count", s.info.image.transform);

        s.store = Make("IAPManager").AddComponent<IAPManager>();

        s.firstBarrel = MakeBarrel("Barrel1", 0f, 0f, -90f);
        s.firstBarrel.m_checkPoint = true;
        s.secondBarrel = MakeBarrel("Barrel2", 8f, 0f, 0f);
        GameObject playerGO = Make("Player", s.firstBarrel.transform, "Player");
        PlayerController p = s.player = playerGO.AddComponent<PlayerController>();
        p.m_rigidbody = playerGO.AddComponent<Rigidbody>();
        p.m_rigidbody.isKinematic = true;
        playerGO.AddComponent<Collider>();
        p.m_animator = playerGO.AddComponent<Animator>();
        p.audioSource = playerGO.AddComponent<AudioSource>();
        p.charaterSFX = new[] { new AudioClip(), new AudioClip(), new AudioClip() };
        p.m_pawn = Make("Pawn", playerGO.transform);
        p.m_ringParticles = Make("Ring", playerGO.transform);
        p.starSFX = Prefab("StarSFX", "Untagged", 0.5f);
        p.coinSFX = Prefab("CoinSFX", "Untagged", 0.3f);
        p.outSFX = Prefab("OutSFX", "Untagged", 0.4f);
        p.inSFX = Prefab("InSFX", "Untagged", 0.4f);
        p.crashSFX = Prefab("CrashSFX", "Untagged", 1f);
        p.wellSFX = Prefab("WellSFX", "Untagged", 1f);
        p.m_coinParticles = Prefab("CoinParticles");
        p.m_destroyParticles = Prefab("DestroyParticles");
        p.m_starParticles = Prefab("StarParticles");
        p.m_inParticles = Prefab("InParticles");
        p.m_outParticles = Prefab("OutParticles");
        p.m_wellParticles = Prefab("WellParticles");
        p.m_levelEndParticles = Prefab("LevelEndParticles");
        p.m_currentBarrel = s.firstBarrel;
        s.firstBarrel.m_currentPlayer = p;

        CoinGenerator coins = Make("CoinRow", null, "Untagged", 2f).AddComponent<CoinGenerator>();
        coins.coinPrefab = Prefab("Coin", "Coin");
        coins.coinPrefab.AddComponent<Collider>();
        coins.numCoins = 3;
        coins.coinSeparation = 1f;
        coins.direction = CoinGenerator.EDirection.HORIZONTAL;

        GameObject star = Make("Star", null, "Star", 8f, 3f);
        star.AddComponent<Star>();
        star.AddComponent<Collider>();
        Make("Well", null, "Well", 8f, 6f).AddComponent<Collider>();
        return s;
    }

    /// <summary>A click, as the engine turns the player's mouse click into input for the next frame.</summary>
    public static void Click()
    {
        Input.Press("mouse 0");
        Engine.Step();
    }
}

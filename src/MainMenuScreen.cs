/*
 * Main menu screen that owns an instance of a background prefab. The prefab's child camera renders
 * into charTexture at screen size and tilts with the look stick. OnEnable and OnDisable show and
 * hide that background together with the screen. OnPush plays the push animation and sets the
 * version label, skybox, render camera and menu music. The buttons push the next screens; credits
 * set up the mode, rider and level and load them through LoadingScreen.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuScreen : FrontendMenuScreen {
    [SerializeField]
    private TextMeshProUGUI versionText;

    [SerializeField]
    private GameObject charBGPrefab;
    [HideInInspector]
    public GameObject charBG;

    [SerializeField]
    private float tiltIntensity = 3f;

    [SerializeField]
    private Material screenSkybox;

    [SerializeField]
    private CharacterData creditsRider;
    [SerializeField]
    private Level creditsLevel;
    [SerializeField]
    private Level tutorialLevel;

    /// <summary>
    /// Latest look-axis values, read every frame in Update.
    /// </summary>
    float rx;
    float ry;

    Vector3 initialLogoPos;
    Transform cam;

    [SerializeField]
    private Image logo;

    [SerializeField]
    private RenderTexture charTexture;

    private Animator anim;
    /// <summary>
    /// Awake creates the background before InitializeCam, which searches it for a camera.
    /// </summary>
    protected void Awake() {
        charBG = Instantiate(charBGPrefab);
        initialLogoPos = logo.rectTransform.position;

        InitializeCam();
        anim = GetComponent<Animator>();
    }

    protected override void Update() {
        base.Update();

        rx = GameManager.Instance.player.GetAxis("UILookHorizontal");
        ry = GameManager.Instance.player.GetAxis("UILookVertical");

        // The rotation is set outright rather than added to. With tiltIntensity 3, full stick up
        // gives a -3° pitch, and releasing the stick returns the camera to level.
        Quaternion target = Quaternion.Euler(-ry * tiltIntensity, rx * tiltIntensity, 0f);
        cam.rotation = target;
    }

    protected override void OnEnable() {
        base.OnEnable();

        // Unity runs Awake before OnEnable, so the background normally exists already. This branch
        // only rebuilds it if it has been destroyed.
        if (charBG != null) {
            charBG.SetActive(true);
        } else {
            charBG = Instantiate(charBGPrefab);
            cam = charBG.GetComponentInChildren<Camera>().transform;
        }
    }
    protected override void OnDisable() {
        base.OnDisable();
        if(charBG != null) {
            charBG.SetActive(false);
        }
    }

    public override void OnPush() {
        base.OnPush();
        anim.SetTrigger("Push");
        if (GameManager.Instance.version.demo) {
            GameManager.Instance.GetComponent<DemoResetter>().StartTimer();
        }
        if (GameManager.Instance.version != null) {
            versionText.text = "demo ver." + GameManager.Instance.version.thisVersion.ToString();
        }
        RenderSettings.skybox = screenSkybox;

        InitializeCam();

        GameManager.Instance.music.PlayMenuMusic();
    }

    private void InitializeCam() {
        Camera backgroundCam = charBG.GetComponentInChildren<Camera>();
        if (backgroundCam != null) {
            // A created RenderTexture cannot be resized, so it is released, given the current
            // screen size and created again before the camera targets it.
            charTexture.Release();
            charTexture.width = Screen.width;
            charTexture.height = Screen.height;
            charTexture.Create();

            backgroundCam.targetTexture = charTexture;
            cam = backgroundCam.transform;
            backgroundCam.gameObject.SetActive(true);
        }
    }

    public void OnLetsRideButton() {
        GameManager.Instance.sfx.PlayMenuConfirm();
        if (GameManager.Instance.version.demo) {
            // Demo builds go to fidelity selection as a fresh start instead of StartScreen.
            ScreenManager.Instance.Push<FidelitySelectScreen>().fromOptions = false;
            return;
        }
        ScreenManager.Instance.Push<StartScreen>();
    }
    public void OnOptionsButton() {
        GameManager.Instance.sfx.PlayMenuConfirm();
        ScreenManager.Instance.Push<MainOptionsScreen>();
    }
    public void OnCreditsButton() {
        // this is dumb, but we gotta do this cause we only
        // load from the loading screen (really dumb)
        GameManager.Instance.sfx.PlayMenuConfirm();
        // Credits skip the usual selection screens, so the save, mode, rider and level are all set
        // here before the load. The load then pushes GameScreen and starts it.
        GameManager.Instance.saver.Load("main");
        GameManager.Instance.SetGameMode(GameManager.GameMode.Credits);
        GameManager.Instance.SetCharacter(creditsRider);
        GameManager.Instance.selectedLevel = creditsLevel;
        ScreenManager.Instance.Push<LoadingScreen>().
            LoadAsync(creditsLevel.Scene, LoadingScreen.ScreenToLoad.GameScreen);
        GameManager.Instance.sfx.PlayMenuLevelSelect();
    }
    public void OnQuitButton() {

    }
    public void OnFidelityButton() {
        ScreenManager.Instance.Push<FidelitySelectScreen>();
    }

    public void OnConfirmExit() {
        // Music is stopped before the power-off screen is pushed.
        MusicManager.StopMusic();
        ScreenManager.Instance.Push<PowerOffScreen>();
    }
    private void OnCancelExit() {
    }
}

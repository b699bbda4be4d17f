using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Loads a scene while showing a progress bar, then rebuilds the screen stack to fit the loaded
/// scene.
/// </summary>
public class LoadingScreen : UIScreen {
    [SerializeField]
    private RectTransform barFill;
    private Vector3 barFillLocalScale;

    [SerializeField]
    private Image loadingBG;
    [SerializeField]
    private Sprite defaultBG;

    private string prevScene;

    public enum ScreenToLoad {
        GameScreen,
        GoalCamScreen,
        MainMenuScreen,
        InsertDiscScreen,
        LevelSelectScreen,
        RiderSelectScreen,

        END_STATE
    }

    private void Awake() {
        barFillLocalScale = barFill.localScale;
    }

    public override void OnPush() {
        base.OnPush();
        loadingBG.sprite = defaultBG;
    }

    public LoadingScreen SetBackground(Sprite bg) {
        if(bg != null) {
            loadingBG.sprite = bg;
        }
        return this;
    }

    /// <summary>
    /// Takes the previous scene from the active one; loading the scene that is already active does
    /// nothing, leaving this screen pushed.
    /// </summary>
    public void LoadAsync(string scene, ScreenToLoad screenToLoad = ScreenToLoad.MainMenuScreen, LoadSceneMode mode = LoadSceneMode.Additive) {
        // figure out what the previously loaded scene is
        prevScene = SceneManager.GetActiveScene().name;

        // we only wanna load the scene if it isn't already loaded
        if (prevScene != scene) {
            SetProgress(0f);
            StartCoroutine(DoLoading(scene, screenToLoad, mode));
        }
    }

    public void LoadDumb(string scene) {
        // The load finishes a frame later, so the scene is set active once it has loaded.
        SceneManager.LoadSceneAsync(scene).completed += op =>
            SceneManager.SetActiveScene(SceneManager.GetSceneByName(scene));
    }

    IEnumerator DoLoading(string sceneToLoad, ScreenToLoad screenToLoad = ScreenToLoad.MainMenuScreen, LoadSceneMode mode = LoadSceneMode.Additive) {
        // Clears screens above this one and waits a frame so the loading screen is drawn before
        // loading starts.
        ScreenManager.Instance.PopAllAbove<LoadingScreen>(false);

        yield return null;

        // loading the new scene!
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneToLoad, mode);

        // while loading, track the progress and update the bar
        while (!asyncLoad.isDone) {
            // Unity reports progress up to 0.9 while loading, so the bar may not reach full before
            // isDone.
            SetProgress(asyncLoad.progress);
            yield return null;
        }

        // loading done, so set the loaded scene as active
        SceneManager.SetActiveScene(SceneManager.GetSceneByName(sceneToLoad));

        // can now unload scenes
        if(mode == LoadSceneMode.Additive) {
            asyncLoad = SceneManager.UnloadSceneAsync(prevScene);
            while (!asyncLoad.isDone) {
                yield return null;
            }
        }

        // now clean up the screen lineup for clean loading (clean that up, chucklehead!)
        ScreenManager.Instance.PopAllScreens();

        // and push the screen that connects to the loaded scene
        switch (screenToLoad) {
            case ScreenToLoad.GoalCamScreen:
                ScreenManager.Instance.Push<GoalCamScreen>().PlayPreCams();
                break;
            case ScreenToLoad.GameScreen:
                ScreenManager.Instance.Push<GameScreen>().StartGame();
                break;
            case ScreenToLoad.InsertDiscScreen:
                ScreenManager.Instance.Push<InsertDiscScreen>();
                break;
            case ScreenToLoad.MainMenuScreen:
                ScreenManager.Instance.Push<MainMenuScreen>();
                GameManager.Instance.music.PlayMenuMusic();
                break;
            // Rebuilds the menu stack underneath so going back from level select passes through
            // rider and mode select.
            case ScreenToLoad.LevelSelectScreen:
                ScreenManager.Instance.Push<MainMenuScreen>();
                ScreenManager.Instance.Push<ModeSelectScreen>();
                ScreenManager.Instance.Push<RiderSelectScreen>();
                ScreenManager.Instance.Push<LevelSelectScreen>();
                GameManager.Instance.music.PlayMenuMusic();
                break;
            case ScreenToLoad.RiderSelectScreen:
                ScreenManager.Instance.Push<MainMenuScreen>();
                ScreenManager.Instance.Push<ModeSelectScreen>();
                ScreenManager.Instance.Push<RiderSelectScreen>();
                GameManager.Instance.music.PlayMenuMusic();
                break;
            default:
                ScreenManager.Instance.Push<MainMenuScreen>();
                GameManager.Instance.music.PlayMenuMusic();
                break;
        }
    }

    private void SetProgress(float progress) {
        barFillLocalScale.x = progress;
        barFill.localScale = barFillLocalScale;
    }
}

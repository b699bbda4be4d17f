/*
 * Holds game-wide state that outlives scene loads: the current GameState and GameMode, the career
 * countdown and its overtime extension, saved audio, vibration and HUD settings, and references
 * that other code reaches through the singleton Instance. SetGameMode and SetCharacter choose the
 * mode and rider. StartGame then sets up the mode, spawns the player when none exists, caches
 * movement, combo and animator references from it and raises onStartGame. Update runs the career
 * clock, the free-mode playlist and pause input only while Playing. PauseGame and ResumeGame pair
 * around prevAnimSpeed, and EndGame halts the rider, shows an end screen and saves.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// Only Playing, Paused and Over are assigned in this class, and Update does its timing and
    /// input work only while the state is Playing.
    /// </summary>
    public enum GameState { Over, Playing, Paused, InCountdown, Provisional }

    public GameState gameState { get; private set; }
    /// <summary>
    /// Static events let listeners subscribe without a reference to the manager; each is raised
    /// only after a null check, so having no subscribers is fine.
    /// </summary>
    public static event Action onStartGame;
    public static event Action onRestartGame;
    public static event Action onEndGame;
    /// <summary>
    /// Raised only when StartGame spawns a new player object, after mc, vc, combo and special point
    /// at it.
    /// </summary>
    public static event Action onInstantiatePlayer;
    public static event Action onPauseGame;
    public static event Action onUnpauseGame;

    public enum GameMode
    {
        Menu,
        Career,
        Free,
        Session,
        Adventure,
        Tutorial,
        Credits
    }

    public GameMode gameMode { get; private set; }

    //other player settings
    public float gameTimer { get; private set; }
    /// <summary>
    /// Career run length in seconds, copied into gameTimer by StartGame; Update counts it down to
    /// zero.
    /// </summary>
    public float careerTime = 121;
    //overtime
    public float overTimer { get; private set; }
    /// <summary>
    /// Set while the career clock is at zero but a combo is still running; while it is true, Update
    /// will not call EndGame.
    /// </summary>
    public bool overtime;

    //VIBRATION
    public bool vibeOn = true;

    public bool showDirectionInputs = true;
    public bool showScoreDisplay = true;
    public bool showComboTricks = true;
    public bool showComboScore = true;
    public bool showHeatMeter = true;
    public bool showBailMessage = true;
    public bool showCoastBalance = true;
    public bool showGrindBalance = true;
    /// <summary>
    /// Starts false here, but LoadPlayerPrefs turns it on when no saved value exists, since its
    /// default there is 1.
    /// </summary>
    public bool showTips;



    /// <summary>
    /// Found on the first StartGame that has no anim yet; initialAnimSpeed is its speed at that
    /// moment, and every StartGame restores it, undoing the zero left by PauseGame or EndGame.
    /// </summary>
    private Animator anim;
    private float initialAnimSpeed;
    public UIAudioController sfx;
    public MusicController music;
    public ComboController combo;
    public GoalController gc;
    public MovementController mc;
    public ScoreController sc;
    public VirtualController vc;
    public VersionChecker version;
    public SaveDataController saver;
    public UIScreen initialScreen;
    public CheatController cheat;
    public UnlockablesController rewards;
    private PlayerController pc;
    public GraphicsController graphics;
    public SpecialController special;
    public SMSNetworkController sms;
    public SteamAchievements steam;
    public GamepadInfo gamepad;

    //the current setup character/deck to load
    public CharacterData selectedCharacter;
    //the currently selected level
    public Level selectedLevel;
    /// <summary>
    /// Spawn point found by StartGame; RestartGame respawns here, or searches again if it is null.
    /// </summary>
    SpawnPoint levelSpawn;

    public GameObject playerGO;
    public GameObject charModel;

    //tutorial
    public CharacterData tutorialRider;
    public Level tutorialLevel;

    public Player player;


    private int playerID;

    void Awake()
    {
        // Kept across scene loads, so the gameplay objects of each level are looked up again when
        // StartGame spawns a player.
        DontDestroyOnLoad(this.gameObject);

        // Get the Player object of the Player with id 0
        player = ReInput.players.GetPlayer(playerID);

        //get all components
        version = GetComponent<VersionChecker>();
        // These controllers sit on the manager's own GameObject; sfx, music, steam and gamepad are
        // not fetched here and must already be set when Start and StartGame use them.
        sc = GetComponent<ScoreController>();
        gc = GetComponent<GoalController>();
        saver = GetComponent<SaveDataController>();
        cheat = GetComponent<CheatController>();
        rewards = GetComponent<UnlockablesController>();
        graphics = GetComponent<GraphicsController>();
        sms = GetComponent<SMSNetworkController>();
    }

    void Start()
    {
        LoadPlayerPrefs();
        // The screen is pushed by its runtime type, so any UIScreen subclass assigned in the
        // inspector can be the first screen.
        ScreenManager.Instance.Push(initialScreen.GetType());

        if(GameManager.Instance.version.demo)
        {
            GameManager.Instance.GetComponent<DemoResetter>().RegisterDDOL(gameObject);
            // The demo asks whether a newer demo is out.
            version.GetLatestVersion();
        }

    }

    void Update()
    {
        // Timers, pause input and play time all advance only in this branch, so a paused or ended
        // game freezes them.
        if (gameState == GameState.Playing)
        {
            //common game timer
            switch (gameMode)
            {
                //timed modes
                case GameMode.Career:
                    //count down timer
                    if (gameTimer > 0)
                        gameTimer -= Time.deltaTime;
                    //stop at 0
                    if (gameTimer < 0)
                    {
                        // Runs only on the frame the clock drops below zero, e.g. 0.01 minus a
                        // 0.016 frame gives -0.006; the reset to 0 then stops both the countdown
                        // and this fade from repeating.
                        if (music.isPlaying)
                        {
                            music.FadeOutMusic(1.5f);
                        }
                        gameTimer = 0;
                    }
                    
                    //start overtime
                    if (gameTimer <= 0 && gameState != GameState.Over && !overtime)
                    {
                        // Overtime begins only if a combo is live when the clock reaches zero;
                        // with no combo, the end check below can finish the run this frame.
                        if (combo.comboing)
                        {
                            StartOvertime();
                        }
                    }
                    if (overtime)
                    {
                        //updateovertimer, check for end of overtime
                        overTimer += Time.deltaTime;
                        // overTimer is reset only by StartGame, not by StopOvertime, and the
                        // unlock is requested again on every frame past 60 seconds.
                        if (overTimer > 60)
                        {
                            //acheivement for overtime
                            steam.UnlockAchievement(SteamAchievements.Achievement.ACH_OVERTIME);
                        }
                        // Overtime ends with the combo, so the end check below can close the run
                        // on this same frame.
                        if(!combo.comboing)
                        {
                            StopOvertime();
                        }

                    }
                    //check for end
                    
                    if (gameTimer <= 0&& mc.movState != MovementController.MoveStates.Airborne 
                        && mc.movState != MovementController.MoveStates.Bailing
                        && mc.movState != MovementController.MoveStates.Recovering
                        && !combo.comboing)
                    {
                        // Reached only at zero time with the rider not airborne, bailing or
                        // recovering and no combo running, so a move still in progress delays the
                        // end.
                        if (!overtime)
                        {
                            gameTimer = 0;
                            // Passing true delays the end screen by a frame through
                            // DoPushGameEndScreen.
                            EndGame(true);
                        }
                    }
                    
                    break;

                
                case GameMode.Free:

                    //run through the playlist
                    if (!music.isPlaying&&!music.isPaused&&!music.isPlayingNext)
                    {
                        // Starts the next track only when nothing is playing, paused or already
                        // queued, so free mode keeps moving through the playlist.
                        music.PlayNext();
                    }
                    break;
            }


            // vc comes from the spawned player in StartGame, so it can still be null here.
            if(vc!=null)
            {
                if(vc.start.wasPressed)
                {
                    PauseGame();
                }
            }
            if (vc != null)
            {
                if (vc.messages.wasPressed)
                {
                    // PauseGame above changes the state, so this check stops a frame with both
                    // buttons pressed from pausing twice.
                    if(gameState == GameState.Playing)
                    {
                        PauseGame(true);
                    }
                }
            }

            saver.CurrentGameData.playTime += Time.deltaTime;
        }
        

    }

    //SAVING AND LOADING

    public bool LoadGame()
    {
        // Returns the saver's own result, or logs an error and returns false when Awake found no
        // SaveDataController.
        if (saver != null)
        {
            return saver.InitializeSaveData();
        }
        else
        {
            Debug.LogError("saver is null, something is wrong...");
            return false;
        }

    }
    public void SaveGame()
    {
        saver.Save(saver.CurrentGameData.fileName);

    }
    public void SetGameMode(GameMode mode)
    {
        gameMode = mode;
    }
    //sets the current rider
    public void SetCharacter(CharacterData character)
    {
        selectedCharacter = character;
    }

    public void StartTutorial()
    {
        //remove the fact that this save has started
        saver.CurrentGameData.newGame = false;

        sfx.PlayMenuConfirm();

        SetGameMode(GameMode.Tutorial);
        selectedLevel = tutorialLevel;
        // The tutorial scene loads additively behind a loading screen, which is told to follow
        // with the game screen.
        ScreenManager.Instance.Push<LoadingScreen>().
            LoadAsync(tutorialLevel.Scene, LoadingScreen.ScreenToLoad.GameScreen, LoadSceneMode.Additive);
        sfx.PlayMenuLevelSelect();       
    }

    /// <summary>
    /// Does mode setup like StartGame's, without spawning the player or changing gameState; Free,
    /// Session, Adventure and Menu get only the gamepad refresh, music fade and score reset, and
    /// Career loads goals without starting music.
    /// </summary>
    public void PrepareGame()
    {
        gamepad.RefreshGamepadInfo();
        music.FadeOutMusic(0.25f);

        //setup sc
        sc.score = 0;

        switch(gameMode)
        {
            case GameMode.Career:
                gc.LoadGoals(selectedLevel);
                break;
            case GameMode.Tutorial:
                gc.LoadGoals(selectedLevel);
                music.PlayTutorialMusic();
                break;
            case GameMode.Free:
                break;
            case GameMode.Session:
                break;
            case GameMode.Adventure:
                break;
            case GameMode.Credits:
                gc.LoadGoals(selectedLevel);
                music.PlayTutorialMusic();
                break;
        }
    }

    //initiates a new game, with a timer and goals
    public void StartGame()
    {
        //setup sc
        sc.score = 0;

        //refresh gamepad info
        gamepad.RefreshGamepadInfo();

        //fade out any music
        music.FadeOutMusic(0.25f);

        // start playing game
        gameState = GameState.Playing;

        //start game timer duration based upon game mode
        switch (gameMode)
        {
            // Career is the only mode that sets a countdown, so gameTimer keeps its old value in
            // other modes, and Update counts it down only in Career.
            case GameMode.Career:
                //load the goals
                gc.LoadGoals(selectedLevel);
                //start timer
                gameTimer = careerTime;
                overTimer = 0;

                //start music
                music.PlayNext();
                
                break;
            case GameMode.Free:
                //load the goals
                gc.LoadGoals(selectedLevel);
                gc.ClearGoals();
                //start music
                music.PlayNext();
                break;
            case GameMode.Tutorial:
                gc.LoadGoals(selectedLevel);
                music.PlayTutorialMusic();
                break;
            case GameMode.Credits:
                gc.LoadGoals(selectedLevel);
                music.PlayTutorialMusic();
                break;
        }

        //find spawn point
        levelSpawn = GameObject.Find("Restart_Start")?.GetComponent<SpawnPoint>();
        // Falls back to any SpawnPoint when no object named Restart_Start carries one; the spawn
        // below needs one of the two to exist.
        if(levelSpawn == null)
        {
            levelSpawn = FindObjectOfType<SpawnPoint>();
        }



        //spawn character
        if (playerGO == null)
        {
            //load prefab
            playerGO = Instantiate(Resources.Load("Player")
                , levelSpawn.transform.position
                , levelSpawn.transform.rotation) as GameObject;

            //create character model
            if (gameMode == GameMode.Tutorial)
            {
                //set to the tutorial model
                SetCharacter(tutorialRider);
                // The tutorial always uses tutorialRider; SetCharacter above makes the later
                // selectedCharacter reads, such as the animator setup, match it.
                charModel = Instantiate(tutorialRider.prefab, playerGO.transform);
            }
            else
            {
                charModel = Instantiate(selectedCharacter.prefab, playerGO.transform);
            }
            charModel.GetComponent<AnimController>().Initialize(selectedCharacter);

            //get important gameplay objects
            mc = FindObjectOfType<MovementController>();
            // References are taken from the MovementController's object, which must carry the
            // special, virtual controller, combo and PlayerSFX components; they are set only when
            // a new player is spawned.
            special = mc.GetComponent<SpecialController>();
            vc = mc.GetComponent<VirtualController>();
            combo = mc.GetComponent<ComboController>();
            PlayerSFX psfx = mc.GetComponent<PlayerSFX>();

            // Characters without vox data keep whatever bail clips PlayerSFX already has.
            if(selectedCharacter.vox != null)
            {
                psfx.SetBailVox(selectedCharacter.vox.bailClips);
            }

            if (onInstantiatePlayer != null)
            {
                onInstantiatePlayer();
            }
                
            



        }

        

        //reset score
        sc.score = 0;
        //reset speed
        if (anim == null)
        {
            //find animator
            anim = mc.GetComponentInChildren<Animator>();
            initialAnimSpeed = anim.speed;
        }

        //PLAYER CAN NOW MOVE AND BE AFFECTED BY GRAVITY (messy...?)
        mc.movementEnabled = true;
        // Movement and gravity are turned back on here because EndGame turns them off.
        mc.gravityEnabled = true;

        //player input maps
        player.controllers.maps.SetMapsEnabled(true, "Gameplay");

        //anim update ..... character init... some might be the wrong capacity
        anim.SetInteger("stance", (int)selectedCharacter.stance);
        anim.SetBool("standing", false);
        anim.speed = initialAnimSpeed;

        if (onStartGame != null)
        { 
            onStartGame();
        }
    }

    public void PauseGame(bool toSMS = false)
    {
        gameState = GameState.Paused;
        mc.Pause();
        music.Pause();
        // Saves the animator speed before freezing it at 0; ResumeGame puts it back.
        prevAnimSpeed = anim.speed;
        anim.speed = 0;

        ScreenManager.Instance.Push<PhonePauseScreen>();

        if (toSMS)
        {
            // With toSMS, the inbox is pushed after the pause screen, so both end up on the screen
            // stack.
            ScreenManager.Instance.Push<PhoneSMSInboxScreen>();
        }

        //player input maps
        player.controllers.maps.SetMapsEnabled(false, "Gameplay");

        if (onPauseGame != null)
        { 
            onPauseGame();
        }
    }
    float prevAnimSpeed;
    public void ResumeGame()
    {
        // Undoes PauseGame step by step: gameplay input, movement, animator speed, state and
        // music.
        player.controllers.maps.SetMapsEnabled(true, "Gameplay");
        mc.Resume();
        anim.speed = prevAnimSpeed;
        gameState = GameState.Playing;
        music.Resume();
        if (onUnpauseGame != null)
        {
            onUnpauseGame();
        }
    }

    /// <summary>
    /// Order matters: listeners hear onRestartGame first, then the rider respawns, ResumeGame
    /// undoes any pause, and StartGame reloads goals and timers. Because playerGO still exists,
    /// StartGame spawns no new player and sets the animator speed back to initialAnimSpeed.
    /// </summary>
    public void RestartGame()
    {
        if (onRestartGame!= null)
        { 
            onRestartGame();
        }
        //reset score
        sc.score = 0;

        if(levelSpawn!=null)
        {
            mc.Respawn(levelSpawn, true);
        }
        else
        {
            //find spawn point again
            mc.Respawn(FindObjectOfType<SpawnPoint>(), true);
        }
        //resume (if paused)
        ResumeGame();
        //start (starts goals)
        StartGame();

    }

    public void HardRestart()
    {
        ScreenManager.Instance.Push<InsertDiscScreen>();
    }

    /// <summary>
    /// gameState is set to Over and then to Paused within this call, so Update's Playing branch
    /// stays off; onPauseGame is raised as well as onEndGame, and the save happens at once even
    /// when the end screen is delayed.
    /// </summary>
    public void EndGame(bool delayed = true)
    {
        if (onEndGame != null)
        { 
            onEndGame();
        }

        if(overtime)
        {
            StopOvertime();
        }

        //end gamestate
        gameState = GameState.Over;

        //update screens with data & unlockables if game has them
        if (delayed)
            PushGameEndScreenDelayed();
        else
            PushGameEndScreenImmediate();

        //disable player movement
        mc.movementEnabled = false;
        mc.gravityEnabled = false;
        //reverts animation speed
        prevAnimSpeed = anim.speed;
        // Saves the speed before freezing, so a later ResumeGame can restore it.
        anim.speed = 0;

        gameState = GameState.Paused;

        if (onPauseGame != null)
        { 
            onPauseGame();
        }
        //transition idle back to idle
        anim.SetBool("standing", false);

        //save game
        SaveGame();


    }

    private void StartOvertime()
    {
        sfx.PlayOvertime();
        overtime = true;
    }
    private void StopOvertime()
    {
        sfx.StopOvertime();
        overtime = false;
    }


    private void Retry()
    {

    }

    void PushGameEndScreenDelayed()
    {
        StartCoroutine(DoPushGameEndScreen());
        
    }
    IEnumerator DoPushGameEndScreen()
    {
        // Waits until the end of the current frame before the jingle and screen push.
        yield return new WaitForEndOfFrame();
        //play jingle
        music.PlayPostRoundMusic();
        //if the game mode was career
        if (gameMode == GameMode.Career)
        {

            // Career runs go to the goal camera screen; every other mode gets the plain end
            // screen.
            ScreenManager.Instance.Push<GoalCamScreen>().PlayCompleteCams();
        }
        else
        {
            ScreenManager.Instance.Push<GameEndScreen>();
        }
    }
    void PushGameEndScreenImmediate()
    {
        //play jingle
        music.PlayPostRoundMusic();
        //if the game mode was career
        if (gameMode == GameMode.Career)
        {

            ScreenManager.Instance.Push<GoalCamScreen>().PlayCompleteCams();
        }
        else
        {
            ScreenManager.Instance.Push<GameEndScreen>();
        }
    }

    //return to the menu from gameplay
    public void ReturnToMenu()
    {
        // After Destroy, playerGO compares equal to null, so the next StartGame spawns a fresh
        // player.
        Destroy(playerGO);
        ScreenManager.Instance.Push<LoadingScreen>().
            LoadAsync("main-menu", LoadingScreen.ScreenToLoad.MainMenuScreen);
    }

    //return to the menu from gameplay
    public void ReturnToRiderSelect()
    {
        Destroy(playerGO);
        ScreenManager.Instance.Push<LoadingScreen>().
            LoadAsync("main-menu", LoadingScreen.ScreenToLoad.RiderSelectScreen);
    }

    //return to the menu from gameplay
    public void ReturnToLevelSelect()
    {
        Destroy(playerGO);
        ScreenManager.Instance.Push<LoadingScreen>().
            LoadAsync("main-menu", LoadingScreen.ScreenToLoad.LevelSelectScreen);
    }

    /// <summary>
    /// Each flag is read as 0 or 1; any other stored number leaves the field as it was, and a
    /// missing key uses the default given in each call.
    /// </summary>
    public void LoadPlayerPrefs()
    {

        sfx.UpdateSFXVolume(PlayerPrefs.GetFloat("sfxVolume", 1));

        float musicVolume = PlayerPrefs.GetFloat("musVolume", 0.7f);
        sfx.UpdateMusicVolume(musicVolume);
        // Music counts as muted at -80 or below; the default 0.7 leaves it unmuted, while a stored
        // -80 mutes it.
        if (musicVolume > -80)
        {
            sfx.musicMuted = false;
        }
        else
        {
            sfx.musicMuted = true;
        }

        int vibeRawInput = PlayerPrefs.GetInt("vibeOn", 1);
        if (vibeRawInput == 0)
        {
            vibeOn = false;
        }
        else if (vibeRawInput == 1)
        {
            vibeOn = true;
        }

        //load HUD on/off
        int showInputs = PlayerPrefs.GetInt("showDirectionInputs", 0);
        // Direction inputs are the only HUD item that defaults to hidden.
        if (showInputs == 0)
        {
            showDirectionInputs = false;
        }
        else if (showInputs == 1)
        {
            showDirectionInputs = true;
        }

        //load HUD on/off
        int showScore = PlayerPrefs.GetInt("showScoreDisplay", 1);
        if (showScore == 0)
        {
            showScoreDisplay = false;
        }
        else if (showScore == 1)
        {
            showScoreDisplay = true;
        }

        //load HUD on/off
        int showTotal = PlayerPrefs.GetInt("showComboScore", 1);
        if (showTotal == 0)
        {
            showComboScore = false;
        }
        else if (showTotal == 1)
        {
            showComboScore = true;
        }

        //load HUD on/off
        int showTricks = PlayerPrefs.GetInt("showComboTricks", 1);
        if (showTricks == 0)
        {
            showComboTricks = false;
        }
        else if (showTricks == 1)
        {
            showComboTricks = true;
        }
        //load HUD on/off
        int showHeat = PlayerPrefs.GetInt("showHeatMeter", 1);
        if (showHeat == 0)
        {
            showHeatMeter = false;
        }
        else if (showHeat == 1)
        {
            showHeatMeter = true;
        }
        int showBail = PlayerPrefs.GetInt("showBailMessage", 1);
        if (showBail == 0)
        {
            showBailMessage = false;
        }
        else if (showBail == 1)
        {
            showBailMessage = true;
        }
        //load HUD on/off
        int showBalance = PlayerPrefs.GetInt("showGrindBalance", 1);
        if (showBalance == 0)
        {
            showGrindBalance = false;
        }
        else if (showBalance == 1)
        {
            showGrindBalance = true;
        }

        //coast
        int showCoast = PlayerPrefs.GetInt("showCoastBalance", 1);
        if (showCoast == 0)
        {
            showCoastBalance = false;
        }
        else if (showCoast == 1)
        {
            showCoastBalance = true;
        }

        int showTip = PlayerPrefs.GetInt("showTips", 1);
        if (showTip == 0)
        {
            showTips = false;
        }
        else if (showTip == 1)
        {
            showTips = true;
        }



    }

    /// <summary>
    /// Writes the same keys LoadPlayerPrefs reads, booleans as 1 or 0, then flushes them to disk.
    /// </summary>
    public void SavePlayerPrefs()
    {
        //audio saving
        //sfx saving
        PlayerPrefs.SetFloat("sfxVolume", sfx.GetSFXVolume());
        PlayerPrefs.SetFloat("musVolume", sfx.GetMusicVolume());
        //vibration saving
        PlayerPrefs.SetInt("vibeOn", vibeOn ? 1 : 0);
        //HUD settings
        PlayerPrefs.SetInt("showTips", showTips ? 1 : 0);
        PlayerPrefs.SetInt("showDirectionInputs", showDirectionInputs ? 1 : 0);
        PlayerPrefs.SetInt("showScoreDisplay", showScoreDisplay ? 1 : 0);
        PlayerPrefs.SetInt("showComboScore", showComboScore ? 1 : 0);
        PlayerPrefs.SetInt("showComboTricks", showComboTricks ? 1 : 0);
        PlayerPrefs.SetInt("showHeatMeter", showHeatMeter ? 1 : 0);
        PlayerPrefs.SetInt("showBailMessage", showBailMessage ? 1 : 0);
        PlayerPrefs.SetInt("showGrindBalance", showGrindBalance ? 1 : 0);
        PlayerPrefs.SetInt("showCoastBalance", showCoastBalance ? 1 : 0);
        //save
        PlayerPrefs.Save();
    }

    //player input shenanigans
    public void LoadPlayerInputMap(string mapName)
    {
        // Only the UI and Gameplay map names are accepted; any other name is logged and nothing
        // loads.
        if(mapName=="UI"||mapName=="Gameplay")
        {
            Debug.Log("loading player map " + mapName);
            foreach (Joystick joystick in player.controllers.Joysticks)
            {
                // Loads the map with its Default layout, enabled, for each joystick the Rewired
                // player has; keyboard maps are left untouched.
                player.controllers.maps.LoadMap(ControllerType.Joystick, joystick.id, mapName, "Default", true);
            }
        }
        else
        {
            Debug.Log("Map of name '" + mapName + "' not recognized");
        }
    }

    /// <summary>
    /// A duration of -1 means no duration is passed to Rewired; e.g. DoVibration(0, 0.5f) calls
    /// SetVibration(0, 0.5f). Nothing happens when vibration is off or the last active controller
    /// is not a joystick.
    /// </summary>
    public void DoVibration(int motor, float intensity, float duration = -1)
    {
        if (!GameManager.Instance.vibeOn)
        {
            return;
        }

        Controller lastController = player.controllers.GetLastActiveController();
        if (lastController != null)
        {
            switch(lastController.type)
                {
                case ControllerType.Joystick:
                    //vibrate all for now....
                    if (duration != -1)
                    {
                        player.SetVibration(motor, intensity, duration);
                    }
                    else
                    {
                        player.SetVibration(motor, intensity);
                    }
                    break;
                default:
                    break;
            }
            
        }
    }

    public void CheckForUnlocks()
    {

    }
}

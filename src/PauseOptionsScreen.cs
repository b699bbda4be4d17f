/*
 * Pause options hub. Buttons push the controls, graphics, ScreenOptionsScreen, sound and interface
 * submenus, and two toggles flip GameManager's vibration and tips flags. Each toggle plays a
 * sound, flips its flag, refreshes its on/off label pair and saves player prefs at once. Both
 * label pairs are refreshed on every enable, so they follow changes made while the screen was
 * hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseOptionsScreen : PhoneUIScreen
{
    [SerializeField] Text vibeOnLabel;
    [SerializeField] Text vibeOffLabel;
    [SerializeField] Text tipsOnLabel;
    [SerializeField] Text tipsOffLabel;

    //-------------------------------------------------------
    protected override void OnEnable() {
        base.OnEnable();
        UpdateVibeLabel();
        UpdateTipsLabel();
    }

    //-------------------------------------------------------
    protected override void Update() {
        base.Update();
        if (GameManager.Instance.player.GetButtonDown("UICancel"))
        {
            OnReturnButton();
        }
    }

    //-------------------------------------------------------
    public void OnControlsButton()
    {
        ScreenManager.Instance.Push<PauseControlsScreen>();
    }

    //-------------------------------------------------------
    public void OnGraphicsButton()
    {
        ScreenManager.Instance.Push<PauseGraphicsOptionsScreen>();
    }

    //-------------------------------------------------------
    public void OnColourButton()
    {
        ScreenManager.Instance.Push<ScreenOptionsScreen>();
    }

    //-------------------------------------------------------
    public void OnAudioButton()
    {
        ScreenManager.Instance.Push<PauseSoundOptionsScreen>();
    }

    //-------------------------------------------------------
    public void OnInterfaceButton()
    {
        ScreenManager.Instance.Push<PauseUIOptionsScreen>();
    }

    //-------------------------------------------------------
    public void OnReturnButton()
    {
        // Pops without a sound or a save; each toggle has already saved its own change.
        ScreenManager.Instance.Pop();
    }

    //-------------------------------------------------------
    public void OnToggleVibrate()
    {
        GameManager.Instance.sfx.PlayMenuLevelNext();
        GameManager.Instance.vibeOn = !GameManager.Instance.vibeOn;
        // test vibration
        if (GameManager.Instance.vibeOn) 
        {
            // A test pulse fires only when vibration has just been switched on, so turning it off
            // stays silent.
            GameManager.Instance.DoVibration(0, 1.0f, 0.5f);
        }
        UpdateVibeLabel();
        // Saved on each toggle rather than on leaving the screen.
        GameManager.Instance.SavePlayerPrefs();
    }

    //-------------------------------------------------------
    private void UpdateVibeLabel()
    {
        // Exactly one label of the pair is active, matching the current flag.
        if (GameManager.Instance.vibeOn)
        {
            vibeOnLabel.gameObject.SetActive(true);
            vibeOffLabel.gameObject.SetActive(false);
        }
        else
        {
            vibeOnLabel.gameObject.SetActive(false);
            vibeOffLabel.gameObject.SetActive(true);
        }
    }

    //-------------------------------------------------------
    public void OnToggleTips()
    {
        GameManager.Instance.sfx.PlayMenuLevelNext();
        GameManager.Instance.showTips = !GameManager.Instance.showTips;
        UpdateTipsLabel();
        GameManager.Instance.SavePlayerPrefs();
    }


    //-------------------------------------------------------
    private void UpdateTipsLabel()
    {
        if (GameManager.Instance.showTips)
        {
            tipsOnLabel.gameObject.SetActive(true);
            tipsOffLabel.gameObject.SetActive(false);
        }
        else
        {
            tipsOnLabel.gameObject.SetActive(false);
            tipsOffLabel.gameObject.SetActive(true);
        }
    }
}

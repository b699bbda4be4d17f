/*
 * Provides two parameterless public hooks: one plays the BIOS screen's sound, and the other pushes
 * the IntroScreen.
 */
using UnityEngine;

public class IntroAnimController : MonoBehaviour
{
    [SerializeField] BiosScreen biosScreen;

    public void PlayBiosAudio()
    {
        biosScreen.PlayBiosSound();
    }

    public void PushIntroScreen()
    {
        ScreenManager.Instance.Push<IntroScreen>();
    }
}

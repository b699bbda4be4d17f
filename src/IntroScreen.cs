/*
 * Spawns a logo prefab and plays its animation. LogoDone needs ShowLogo to have run first, because
 * it destroys that instance, then pops BiosScreen and pushes IntroVideoScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class IntroScreen : UIScreen {
    [SerializeField]
    private GameObject logoPrefab;

    private GameObject logoInstance;
    private Animator logoAnim;
    private void Awake() {
    }

    public override void OnPush() {
        base.OnPush();
    }
    public override void OnPop() {
        base.OnPop();
    }

    private void ShowLogo() {
        logoInstance = Instantiate(logoPrefab);
        if (logoInstance != null) {
            logoAnim = logoInstance.GetComponentInChildren<Animator>();
        }

        logoInstance.gameObject.SetActive(true);
        // The animation is played by state name, so the prefab's Animator must have a state with
        // exactly this name.
        logoAnim.Play("elnoza-logo-anim");
    }
    private void HideLogo() {
    }

    public void LogoDone() {
        Destroy(logoInstance.gameObject);

        ScreenManager.Instance.Pop<BiosScreen>();
        ScreenManager.Instance.Push<IntroVideoScreen>();
    }
}

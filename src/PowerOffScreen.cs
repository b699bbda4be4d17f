/*
 * On push, plays the "tv-poweroff" animation; OnAnimOver quits the application.
 */
using UnityEngine;

public class PowerOffScreen : UIScreen {

    Animator anim;
    protected void Awake() {
        anim = GetComponent<Animator>();
    }
    
    public override void OnPush() {
        base.OnPush();
        anim?.Play("tv-poweroff");
    }
    public void OnAnimOver() {
        Application.Quit();
    }
}

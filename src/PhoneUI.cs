/*
 * Opens and closes the phone by driving the child Animator's "open" bool, tracking the state in
 * phoneOpen and playing the matching PhoneSFX sound.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class PhoneUI : MonoBehaviour {

    Animator anim;

    [SerializeField]
    public RectTransform screenContainer;

    public bool phoneOpen { get; private set; }

    PhoneSFX sfx;

    public void Awake() {
        anim = GetComponentInChildren<Animator>();
        sfx = GetComponent<PhoneSFX>();
    }
    protected void Update() {

    }

    public void OpenPhone() {
        phoneOpen = true;
        anim.SetBool("open", phoneOpen);
        sfx.PlayOpen();
    }

    public void ClosePhone() {
        phoneOpen = false;
        anim.SetBool("open", phoneOpen);
        sfx.PlayClose();
    }

    /// <summary>
    /// Flips the state like OpenPhone and ClosePhone do, but plays no sound.
    /// </summary>
    void TogglePhone() {
        phoneOpen = !phoneOpen;
        anim.SetBool("open", phoneOpen);
    }
}

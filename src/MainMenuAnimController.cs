/*
 * When its menu item is selected, tells the main menu's background character animator which item
 * it is through the selection integer.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MainMenuAnimController : MonoBehaviour, ISelectHandler
{
    [SerializeField] private int selectionID;
    private MainMenuScreen menuScreen;
    [SerializeField] private Animator anim;

    public void Start()
    {
        menuScreen = GetComponentInParent<MainMenuScreen>();
        anim = menuScreen.charBG.GetComponentInChildren<Animator>();
    }

    public void OnSelect(BaseEventData eventData)
    {
        // Looked up again here when the lookup in Start found no animator.
        if (anim == null)
        {
            anim = menuScreen.charBG.GetComponentInChildren<Animator>();
        }

        anim.SetInteger("selection", selectionID);
    }
}

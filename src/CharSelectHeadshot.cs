/*
 * Shows one character's headshot on a selection screen. Select sets the animator's selected flag
 * and tints the background, and Deselect reverses both. Hide and Show toggle the two images
 * without touching the selection.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharSelectHeadshot : MonoBehaviour
{
    [SerializeField] public Image bg;
    [SerializeField] public Image face;

    /// <summary>
    /// Deselect restores this grey. selectedColour has no default, so unless it is set in the
    /// inspector it stays transparent black.
    /// </summary>
    [SerializeField] private Color defaultColour = new Color(0.3294f,0.3294f,0.3294f,1f);
    [SerializeField] private Color selectedColour;

    [SerializeField] private Animator anim;

    bool selected = false;

    public void Awake()
    {
        // Falls back to an Animator on the same object. Without one, Select and Deselect still
        // recolor the background.
        if (anim == null)
        {
            anim = GetComponent<Animator>();
        }
    }

    public void Select()
    {
        selected = true;
        if (anim != null)
        {
            anim.SetBool("selected", true);
        }

        bg.color = selectedColour;
    }

    public void Deselect()
    {
        selected = false;
        if (anim != null)
        {
            anim.SetBool("selected", false);
        }

        bg.color = defaultColour;
    }

    public void Hide()
    {
        bg.enabled = false;
        face.enabled = false;
    }

    public void Show()
    {
        bg.enabled = true;
        face.enabled = true;
    }
}

/*
 * Keeps a TextMeshPro text's sprite asset matched to the current controller's input glyphs,
 * applying the current set in Start and again whenever the gamepad reports a controller change.
 */
using TMPro;
using UnityEngine;

public class GlyphRefresher : MonoBehaviour
{
    private TMP_Text text;
    private void OnEnable()
    {
        GamepadInfo.onControllerChanged += RefreshTextGlyphs;
    }
    private void OnDisable()
    {
        GamepadInfo.onControllerChanged -= RefreshTextGlyphs;
    }
    private void Start()
    {
        text = GetComponent<TMP_Text>();

        if(text == null) { return; }

        RefreshTextGlyphs(GameManager.Instance.gamepad.currentInputGylphs);
    }
    private void RefreshTextGlyphs(TMP_SpriteAsset newGlyphs)
    {
        // The event can arrive before Start has fetched the text, or on an object that has none.
        if(text == null) { return; }

        text.spriteAsset = newGlyphs;
    }
}

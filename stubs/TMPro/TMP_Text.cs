// Stand-in for TMPro.TMP_Text, TextMeshProUGUI and TMP_SpriteAsset (TextMeshPro): the text and
// the sprite asset for inline icons are held; nothing is laid out or drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] private string m_text = "";
        [SerializeField] private TMP_SpriteAsset m_spriteAsset;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value ?? ""; }
        }

        public TMP_SpriteAsset spriteAsset
        {
            get { return m_spriteAsset; }
            set { m_spriteAsset = value; }
        }
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    // An asset (a ScriptableObject in TextMeshPro), so data files may name one by Resources path.
    public class TMP_SpriteAsset : ScriptableObject
    {
    }
}

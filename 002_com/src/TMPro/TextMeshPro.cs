// Stand-in for the TextMesh Pro types that the shipped TMPro files and the game use but that are
// not shipped: TMP_Text, TextMeshProUGUI and TMP_FontAsset. A label holds its text and colour;
// nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;

        public virtual string text { get { return m_text; } set { m_text = value ?? string.Empty; } }

        /// <summary>The colour that tweens read and fade from.</summary>
        public Color colorForTween { get { return color; } }
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_FontAsset : Object { }
}

// Stand-in for TextMesh Pro's text components (TMPro): TMP_Text holding text, color and fontSize; TextMeshPro
// (world-space text) and TextMeshProUGUI (UI text) are its two kinds.
using UnityEngine;

namespace TMPro
{
    public abstract class TMP_Text : MonoBehaviour
    {
        [SerializeField] protected string m_text = string.Empty;

        public Color color = new Color(1f, 1f, 1f, 1f);

        public float fontSize = 36f;

        public virtual string text
        {
            get => m_text;
            set => m_text = value ?? string.Empty;
        }
    }

    public class TextMeshPro : TMP_Text
    {
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }
}

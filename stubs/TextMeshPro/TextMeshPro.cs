// Stand-in for TextMesh Pro's world-space text (TMPro.TextMeshPro): a component holding its text.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        public string text = string.Empty;
    }
}

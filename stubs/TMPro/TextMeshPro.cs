// Stand-in for TextMesh Pro (TMPro): the UI text (TextMeshProUGUI) and the world-space text
// (TextMeshPro) as components keeping their text, color (Graphic's) and sorting layer; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TextMeshPro : TMP_Text
    {
        public int sortingLayerID;
    }
}

// Stand-in for TextMesh Pro (TMPro): a UI text with its string and colour; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : Graphic
    {
        public string text = "";
    }

    public class TextMeshProUGUI : TMP_Text { }
}

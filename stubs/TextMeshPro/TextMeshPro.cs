// Stand-in for TextMeshPro (TMPro): the UI text component holds its text and font material only.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        public string text { get; set; } = "";

        public Material fontMaterial { get; set; }
    }
}

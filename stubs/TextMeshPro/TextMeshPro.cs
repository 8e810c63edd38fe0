// Stand-in for TextMeshPro (TMPro): the UI text component holds its text and font material only.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic
    {
        private string _text = "";
        private Material _fontMaterial;

        public string text
        {
            get { return _text; }
            set { _text = value; }
        }

        public Material fontMaterial
        {
            get { return _fontMaterial; }
            set { _fontMaterial = value; }
        }
    }
}

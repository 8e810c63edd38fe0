/*
 * Sizes a 1080×1920 startup background once at Start so that it covers the whole canvas at its own
 * aspect ratio. It matches whichever side keeps the other side at least as large as the canvas.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBUtil
{
    /// <summary>
    /// 重新设置一下启动图的大小
    /// </summary>
    public class CNBBGSizeReset : MonoBehaviour
    {
        public RectTransform _canvas;
        public RectTransform background;
        
        void Start()
        {
            SetLoadingImgSize();
        }
        
        private void SetLoadingImgSize()
        {
            var newSize = new Vector2();
            var bgSize = new Vector2(1080, 1920);
            var canvasSize = _canvas.sizeDelta;
            
            // Example: a 1080×2400 canvas has a ratio of 2.22, above 1.78, so it takes the else
            // branch. Height becomes 2400 and width becomes 1080×2400/1920 = 1350.
            if (bgSize.y / bgSize.x > canvasSize.y / canvasSize.x)
            {
                newSize.x = canvasSize.x;
                newSize.y = bgSize.y * (newSize.x / bgSize.x);
            }
            else
            {
                newSize.y = canvasSize.y;
                newSize.x = bgSize.x * (newSize.y / bgSize.y);
            }
            background.sizeDelta = newSize;
        }
    }
}

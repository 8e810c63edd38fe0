/*
 * Tweens an Image's fillAmount with a DOTween sequence, either from empty to full or between two
 * given values. The optional callback fires once the fill tween completes. Neither method returns
 * the sequence, so a caller cannot stop it early.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBUtil
{
    public static class CNBProgressBarAnimationUtil
    {
        /// <summary>
        /// 进度条图片动画
        /// </summary>
        /// <param name="img"></param>
        /// <param name="time"></param>
        /// <param name="afterFinish"></param>
        public static void ProgressAnimation(Image img, float time, Action afterFinish = null)
        {
            // Reset first so the bar always fills from empty, even if it was full.
            img.fillAmount = 0;
            Sequence progressSequence = DOTween.Sequence();
            // The getter and setter read and write the image directly. The appended callback runs
            // only after the full duration has elapsed.
            progressSequence.Append(DOTween.To(() => img.fillAmount, x => { img.fillAmount = x; }, 1, time))
                .AppendCallback(()=>
                {
                    afterFinish?.Invoke();
                });
        }
        
        /// <summary>
        /// 进度条图片动画
        /// </summary>
        /// <param name="img"></param>
        /// <param name="time"></param>
        /// <param name="afterFinish"></param>
        public static void ProgressAnimationSetValue(Image img, float start, float end,float time, Action afterFinish = null)
        {
            // Jumps to start before tweening. Example: 0.3 to 0.8 over 1 second animates only that
            // half of the bar.
            img.fillAmount = start;
            Sequence progressSequence = DOTween.Sequence();
            progressSequence.Append(DOTween.To(() => img.fillAmount, x => { img.fillAmount = x; }, end, time))
                .AppendCallback(()=>
                {
                    afterFinish?.Invoke();
                });
        }
    }
}

using System;
using DG.Tweening;
using UnityEngine;

namespace EvveRix
{
    /// <summary>
    /// Full-screen cover for screen changes: it fades in, runs the change while the screen is
    /// hidden, then fades out. It runs on unscaled time, so it also plays while the game is paused.
    /// </summary>
    public class CNBTransitionMask : MonoSingleton<CNBTransitionMask>
    {
        private const float FadeTime = 0.2f;

        private CanvasGroup _canvasGroup;

        private void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            _canvasGroup.alpha = 0;
            _canvasGroup.blocksRaycasts = false;
        }

        /// <summary>
        /// onCovered runs once the screen is fully covered; onFinish, when given, once it is
        /// uncovered again. Input is blocked in between.
        /// </summary>
        public void PlayOnce(Action onCovered, Action onFinish = null)
        {
            _canvasGroup.blocksRaycasts = true;
            DOTween.Sequence()
                .Append(_canvasGroup.DOFade(1f, FadeTime))
                .AppendCallback(() => onCovered())
                .Append(_canvasGroup.DOFade(0f, FadeTime))
                .AppendCallback(() =>
                {
                    _canvasGroup.blocksRaycasts = false;
                    if (onFinish != null)
                    {
                        onFinish();
                    }
                })
                .SetUpdate(true);
        }
    }
}

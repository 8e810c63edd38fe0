/*
 * Plays the same looping line sweep and flash pulse as the scaling version, without the bounce, on
 * unscaled time. The sequence is created in Start and killed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBBtnFlashNoScaleAnimation : MonoBehaviour
    {
        [SerializeField] private Transform line;
        [SerializeField] private Image flash;
        [SerializeField] private Image line1;
        [SerializeField] private Image line2;
        private Image mask;
        
        private float posX = 180f;
        private Sequence _sequence;
        
        void Start()
        {
            _sequence = DOTween.Sequence();
            // The last tween to end is the flash fade-out, at 0.36 + 0.3 = 0.66 s, so each loop
            // with its two-second interval lasts about 2.66 s.
            _sequence.Append(line.DOLocalMoveX(posX, 0.55f)).Insert(0, line1.DOFade(1, 0.3f)).Insert(0, line2.DOFade(1, 0.3f))
                .Insert(0.36f, line1.DOFade(0, 0.1f)).Insert(0.36f, line2.DOFade(0, 0.1f))
                .Insert(0.23f, flash.DOFade(0.9f, 0.1f)).Insert(0.36f, flash.DOFade(0, 0.3f))
                .AppendInterval(2f)
                .SetLoops(-1)
                .SetEase(Ease.Linear)
                .SetUpdate(true);
        }

        private void OnDestroy()
        {
            _sequence.Kill();
        }
    }
}

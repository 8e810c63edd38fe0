/*
 * Plays a looping flash on the no-ads button: a highlight line slides across while two line images
 * and a flash image fade in and out and the button pulses in scale, followed by a 3 s rest. The
 * sequence is built once in Start and killed in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace FennoTro
{
    public class CNBNoAdsFlashAnimation : MonoBehaviour
    {
        [SerializeField]
        private Transform line;

        [SerializeField]
        private Image flash;

        [SerializeField]
        private Image line1;

        [SerializeField]
        private Image line2;


        private Transform _transform;
        private Sequence _sequence;

        private const float posX = 110f;

        private void Start()
        {
            _transform = transform;
            _sequence = DOTween.Sequence();
            // The moves and scale pulses end at 0.77 s (last scale starts at 0.57 s for 0.2 s), so
            // AppendInterval makes each loop about 3.77 s.
            _sequence.Append(line.DOLocalMoveX(posX, 0.325f))
                .InsertCallback(0f, () =>
                {
                    // These fades run as separate tweens started by callbacks, so they fire again
                    // each loop rather than being rewound with the sequence.
                    line1.DOFade(1f, 0.15f).SetUpdate(true).SetEase(Ease.Linear);
                    line2.DOFade(1f, 0.15f).SetUpdate(true).SetEase(Ease.Linear);
                })
                .InsertCallback(0.25f, () =>
                {
                    line1.DOFade(0, 0.15f).SetUpdate(true).SetEase(Ease.Linear);
                    line2.DOFade(0, 0.15f).SetUpdate(true).SetEase(Ease.Linear);
                    flash.DOFade(0, 0.15f).SetUpdate(true).SetEase(Ease.Linear);
                })
                .Insert(0.16f, flash.DOFade(1f, 0.08f)).Insert(0.15f, _transform.DOScale(0.9f, 0.1f)).Insert(0.25f, _transform.DOScale(1.1f, 0.15f))
                .Insert(0.4f, _transform.DOScale(0.95f, 0.17f)).Insert(0.57f, _transform.DOScale(Vector3.one, 0.2f))
                .AppendInterval(3f).SetLoops(-1, LoopType.Restart).SetEase(Ease.Linear).SetUpdate(true);
        }

        private void OnDestroy()
        {
            _sequence.Kill(false);
        }
    }
}

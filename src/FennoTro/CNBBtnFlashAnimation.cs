/*
 * Plays a looping highlight on a button: a line sweeps sideways while two line images fade in and
 * out, a flash image pulses, and the grandparent transform bounces in scale. After each pass there
 * is a two-second pause. The DOTween sequence is built once in Start and runs on unscaled time.
 * StopFlashAnimation hides the object and pauses the sequence, and OnDestroy kills it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBBtnFlashAnimation : MonoBehaviour
    {
        [SerializeField] private Transform line;
        [SerializeField] private Image flash;
        [SerializeField] private Image line1;
        [SerializeField] private Image line2;
        private Transform grandparent;
        
        private float posX = 180f;
        private Image mask;
        private Sequence _sequence;
        
        void Start()
        {
            // Needs at least two parent levels above this object; the scale bounce is applied to
            // the grandparent, not to this object.
            grandparent = transform.parent.parent;
            _sequence = DOTween.Sequence();
            // The longest tween ends at 0.57 + 0.2 = 0.77 s and the interval is appended after it,
            // so each loop of the endless cycle lasts about 2.77 s.
            _sequence.Append(line.DOLocalMoveX(posX, 0.55f)).Insert(0, line1.DOFade(1, 0.3f)).Insert(0, line2.DOFade(1, 0.3f))
                .Insert(0.36f, line1.DOFade(0, 0.1f)).Insert(0.36f, line2.DOFade(0, 0.1f))
                .Insert(0.23f, flash.DOFade(0.9f, 0.1f)).Insert(0.36f, flash.DOFade(0, 0.3f))
                .Insert(0.15f, grandparent.DOScale(0.9f, 0.1f))
                .Insert(0.25f, grandparent.DOScale(1.1f, 0.15f))
                .Insert(0.4f, grandparent.DOScale(0.95f, 0.17f))
                .Insert(0.57f, grandparent.DOScale(Vector3.one, 0.2f))
                .AppendInterval(2f)
                .SetLoops(-1)
                .SetEase(Ease.Linear).SetUpdate(true);
        }
        
        public void StopFlashAnimation()
        {
            gameObject.SetActive(false);
            _sequence.Pause();
            transform.localScale = Vector3.one;
        }

        private void OnDestroy()
        {
            _sequence.Kill();
        }
    }
}

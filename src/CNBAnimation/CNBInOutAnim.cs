using DG.Tweening;
using UnityEngine;

namespace CNBAnimation
{
    /// <summary>
    /// Scales its object in (Show) and out (Dismiss) on unscaled time. The object stays active, so
    /// coroutines on it keep running, as CNBDailyTasksTip waits on its own after Dismiss.
    /// </summary>
    public class CNBInOutAnim : MonoBehaviour
    {
        public float Duration = 0.3f;

        private Vector3 _showScale;

        private void Awake()
        {
            _showScale = transform.localScale;
        }

        public void Show()
        {
            transform.DOKill();
            transform.DOScale(_showScale, Duration).SetEase(Ease.OutQuad).SetUpdate(true);
        }

        public void Dismiss()
        {
            transform.DOKill();
            transform.DOScale(Vector3.zero, Duration).SetEase(Ease.InQuad).SetUpdate(true);
        }
    }
}

/*
 * Loops a squash-and-stretch on the upgrade arrow. Over each 2-second cycle its Y scale eases to
 * 0.86 and then 1.14, while its X scale bulges to 1.1 and back to 1. The sequence repeats
 * indefinitely and ignores Time.timeScale.
 */
using UnityEngine;
using DG.Tweening;

namespace FennoTro
{
    public class PNBUpgradeArrowAnimation : MonoBehaviour
    {
        [SerializeField] private Transform _arrowTra;

        private void Start()
        {
            Sequence upgradeArrowSeq = DOTween.Sequence();
            upgradeArrowSeq.Append(_arrowTra.DOScaleY(0.86f, 1f).SetEase(Ease.InOutQuad));
            // Inserted at 0.5 s so the X bulge peaks just as the Y squash ends at 1 s.
            upgradeArrowSeq.Insert(0.5f, _arrowTra.DOScaleX(1.1f, 0.5f).SetEase(Ease.OutQuad));
            upgradeArrowSeq.Append(_arrowTra.DOScaleY(1.14f, 1f).SetEase(Ease.InOutQuad));
            upgradeArrowSeq.Insert(1f, _arrowTra.DOScaleX(1f, 0.5f).SetEase(Ease.InQuad));
            upgradeArrowSeq.SetLoops(-1).SetUpdate(true).SetAutoKill(true);
        }
    }
}

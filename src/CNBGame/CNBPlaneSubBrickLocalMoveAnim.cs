/*
 * Moves its object from where it starts to an offset of (xDistance, yDistance) and back, forever:
 * each pass waits 0.5 s, moves linearly over 0.3 s and waits 0.5 s, and the Yoyo loop plays every
 * other pass in reverse.
 */
using UnityEngine;
using DG.Tweening;

namespace CNBGame
{
    public class CNBPlaneSubBrickLocalMoveAnim : CNBGameBaseObject
    {
        [SerializeField] private float xDistance;
        [SerializeField] private float yDistance;
        private Sequence _sequence;

        void Start()
        {
            _sequence = DOTween.Sequence().AppendInterval(0.5f)
                .Append(transform.DOLocalMove(new Vector3(transform.localPosition.x + xDistance, transform.localPosition.y + yDistance,transform.localPosition.z), 0.3f).SetEase(Ease.Linear))
                .AppendInterval(0.5f).SetLoops(-1, LoopType.Yoyo);
        }

        private void OnDestroy()
        {
            // The sequence has no target, so it is killed by reference.
            _sequence.Kill();
        }
    }
}

/*
 * Rotates its object to a local z angle of angel degrees over one second and back to zero over one
 * second, restarting forever, and kills the sequence on destroy.
 */
using UnityEngine;
using DG.Tweening;

namespace CNBGame
{
    public class CNBPlaneSubBrickWingMove : MonoBehaviour
    {
        [SerializeField] private int angel;
        private Sequence _sequence;

        void Start()
        {
            _sequence = DOTween.Sequence().Append(transform.DOLocalRotate(new Vector3(0, 0, angel), 1f).SetEase(Ease.Linear)).Append(transform.DOLocalRotate(new Vector3(0, 0, 0), 1f).SetEase(Ease.Linear)).SetLoops(-1);
        }

        private void OnDestroy()
        {
            _sequence.Kill();
        }
    }
}

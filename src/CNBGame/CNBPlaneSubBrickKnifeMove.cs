/*
 * Rocks its object between its starting rotation and a local z angle of angel degrees, 0.5 s each
 * way, forever, and kills the tween on destroy.
 */
using UnityEngine;
using DG.Tweening;

namespace CNBGame
{
    public class CNBPlaneSubBrickKnifeMove : MonoBehaviour
    {
        [SerializeField] private int angel;

        void Start()
        {
            transform.DOLocalRotate(new Vector3(0, 0, angel), 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }

        private void OnDestroy()
        {
            transform.DOKill();
        }
    }
}

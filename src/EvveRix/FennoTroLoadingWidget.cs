/*
 * Spins the object endlessly at two turns a second and linear speed, on unscaled time so pauses
 * don't stop it.
 */
using UnityEngine;
using DG.Tweening;

namespace EvveRix
{
    public class FennoTroLoadingWidget : MonoBehaviour
    {
        void Start()
        {
            transform.DORotate(new Vector3(0,0,-720),1,RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1).SetUpdate(true);
        }
    }
}

/*
 * Dims the attached image to half opacity and slows game time to one tenth while the object
 * exists. Normal speed comes back on destroy. SetUpdate(true) lets the fade run on unscaled time,
 * so the slowdown does not affect it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace FennoTro
{
    public class PNBFingerUpSlowView : MonoBehaviour
    {
        Image _mask;

        void Start()
        {
            _mask = GetComponent<Image>();
            _mask.DOFade(0.5f, 0.3f).SetAutoKill(true).SetUpdate(true);
            Time.timeScale = 0.1f;
        }

        void OnDestroy()
        {
            Time.timeScale = 1f;
        }
    }
}

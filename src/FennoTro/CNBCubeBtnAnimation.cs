/*
 * Adds press feedback to a Button. Pointer down plays a click sound, except in Plane game mode,
 * and shrinks the object. Pointer up runs a short damped wobble back to normal size. Both handlers
 * do nothing while the button is not interactable, and both tweens use unscaled time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using EvveRix;
using CNBGame;

namespace FennoTro
{
    public class CNBCubeBtnAnimation : MonoBehaviour,
        IPointerDownHandler, IPointerUpHandler
    {
        private Button curBtn;
        private Transform _transform;
        
        void Start()
        {
            // Requires a Button on the same object; it is read on every pointer event to check
            // interactable.
            curBtn = GetComponent<Button>();
            _transform = transform;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!curBtn.interactable) return;
            if (MonoSingleton<CNBGameController>.Instance.CurGameMode != CNBGameModeConfig.CNBGameModeType.Plane)
            {
                HQSound.PlaySound("CNBButtonClickAudio");
            }
            // Shrinks to 0.9 over 0.1 s; SetUpdate(true) keeps the press visible while the game is
            // paused.
            _transform.DOScale(new Vector3(0.9f, 0.9f, 0.9f), 0.1f).SetAutoKill().SetUpdate(true);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!curBtn.interactable) return;
            // The scale overshoots to 1.05, then 0.95, 1.025 and 0.975, and settles at 1, over 0.1
            // + 0.08 + 0.06 + 0.04 + 0.1 = 0.38 s.
            DOTween.Sequence().Append(_transform.DOScale(new Vector3(1.05f, 1.05f, 1.05f), 0.1f))
                .Append(_transform.DOScale(new Vector3(0.95f, 0.95f, 0.95f), 0.08f))
                .Append(_transform.DOScale(new Vector3(1.025f, 1.025f, 1.025f), 0.06f))
                .Append(_transform.DOScale(new Vector3(0.975f, 0.975f, 0.975f), 0.04f))
                .Append(_transform.DOScale(Vector3.one, 0.1f)).SetAutoKill().SetUpdate(true);
        }
    }
}

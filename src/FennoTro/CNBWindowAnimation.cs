/*
 * Plays the open and close animations of a popup made of a fading mask Image on this object and a
 * scaled container child. Start fades the mask to 0.7 alpha, pops the container in and then calls
 * FinishStartAnim. QuitWindowAni fades the mask out and shrinks the container before running the
 * caller's action. Every tween uses SetUpdate(true), so it runs on unscaled time and still plays
 * when the time scale is 0.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBWindowAnimation : MonoBehaviour
    {
        [SerializeField] private Transform container;

        [HideInInspector] public Action FinishStartAnim;

        private void Start()
        {
            GetComponent<Image>().DOFade(0.7f, 0.5f).SetUpdate(true);
            container.gameObject.SetActive(true);
            // The container scales from 0 up to its current scale, overshoots to 1.1, dips to 0.9
            // and settles at 1, taking 0.5 s in total.
            DOTween.Sequence()
                .Append(container.DOScale(0, 0.1f).SetEase(Ease.InOutQuad).From())
                .Append(container.DOScale(new Vector3(1.1f, 1.1f, 1f), 0.1f).SetEase(Ease.InOutQuad))
                .Append(container.DOScale(new Vector3(0.9f, 0.9f, 1f), 0.1f).SetEase(Ease.InOutQuad))
                .Append(container.DOScale(Vector3.one, 0.2f).SetEase(Ease.InOutQuad))
                .SetUpdate(true).AppendCallback(() =>
                {
                    if (FinishStartAnim != null)
                    {
                        FinishStartAnim();
                    }
                });
        }
        
        public void QuitWindowAni(Action action = null, bool needHideMask = true)
        {
            HideMask(null, needHideMask);

            // If the container is already hidden, the action runs at once instead of after a
            // tween.
            if (container.gameObject.activeSelf)
            {
                DOTween.Sequence()
                    .Append(container.DOScale(0.9f, 0.1f).SetEase(Ease.InOutQuad))
                    .Append(container.DOScale(1.1f, 0.1f).SetEase(Ease.InOutQuad))
                    .Append(container.DOScale(0, 0.2f).SetEase(Ease.InOutQuad))
                    .AppendCallback(() =>
                    {
                        container.gameObject.SetActive(false);
                        if (action != null)
                            action();
                    }).SetUpdate(true);
            }
            else
            {
                if (action != null)
                    action();
            }
        }

        public void HideMask(Action action = null, bool needHideMask = true)
        {
            // When needHideMask is false the method returns at once, so the given action is never
            // run.
            if (!needHideMask)
            {
                return;
            }

            GetComponent<Image>().DOFade(0, 0.3f).SetUpdate(true).OnComplete(() =>
            {
                if (action != null)
                {
                    action();
                }
            });
        }
    }
}

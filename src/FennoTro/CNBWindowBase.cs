/*
 * Base for popup windows that have an optional fading mask Image on the same object and a
 * container that pops in and out. Subclasses must call OnAwake before OnStart so that the mask is
 * found; OnStart fades the mask in and animates the container. Close and Dismiss both shrink the
 * container and fade the mask. Close then removes the object through the overridable
 * DestroyAction, while Dismiss leaves the object in place and only fires the callbacks. Each
 * After* action runs when its matching tween finishes.
 */
using System;
using CNBGame;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    /// <summary>
    /// 窗体基类
    /// </summary>   
    public class CNBWindowBase : MonoBehaviour
    {
        private Image mask;
        
        [SerializeField] private Transform container;

        [HideInInspector] public Action AfterShowAnim;
        [HideInInspector] public Action AfterDismissAnim;
        [HideInInspector] public Action AfterMaskHideAnim;
        [HideInInspector] public Action AfterCloseAnim;

        /// <summary>
        /// If the object has no Image, the mask stays null and all mask methods do nothing.
        /// </summary>
        protected void OnAwake()
        {
            mask = GetComponent<Image>();
        }

        protected void OnStart()
        {
            ShowMask();
            ShowContainer();
        }

        public void ShowMask()
        {
            if (mask != null)
            {
                mask.DOFade(0.8f, 0.4f).SetUpdate(true);
            }
        }

        public void ShowContainer()
        {
            container.gameObject.SetActive(true);
            // The pop-in goes from 0 up to the current scale, then through BigScale and SmallScale
            // to 1, taking 0.1 + 3 × 0.08 = 0.34 s; AfterShowAnim runs at the end.
            DOTween.Sequence()
                .Append(container.DOScale(0, 0.1f).SetEase(Ease.InOutQuad).From())
                .Append(container.DOScale(CNBGameDataSetting.BigScale, 0.08f).SetEase(Ease.InOutQuad))
                .Append(container.DOScale(CNBGameDataSetting.SmallScale, 0.08f).SetEase(Ease.InOutQuad))
                .Append(container.DOScale(Vector3.one, 0.08f).SetEase(Ease.InOutQuad))
                .SetUpdate(true).AppendCallback(() =>
                {
                    if (AfterShowAnim != null)
                    {
                        AfterShowAnim();
                    }
                });
        }

        public void CloseContainer(bool destroy = true)
        {
            // Nothing happens and no callback fires when the container is missing or already
            // inactive.
            if (container != null && container.gameObject.activeSelf)
            {
                DOTween.Sequence()
                    .Append(container.DOScale(CNBGameDataSetting.SmallScale, 0.08f).SetEase(Ease.InOutQuad))
                    .Append(container.DOScale(CNBGameDataSetting.BigScale, 0.08f).SetEase(Ease.InOutQuad))
                    .Append(container.DOScale(1, 0.08f).SetEase(Ease.InOutQuad))
                    .Append(container.DOScale(0, 0.1f).SetEase(Ease.InOutQuad))
                    .AppendCallback(() =>
                    {
                        try
                        {
                            if (AfterDismissAnim != null)
                            {
                                AfterDismissAnim();
                            }
                            container.gameObject.SetActive(false);
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                        finally
                        {
                            // The finally block runs even if AfterDismissAnim throws. With no
                            // mask, this is the only place a closing window is destroyed, because
                            // CloseMask does nothing without a mask.
                            if (mask == null && destroy)
                            {
                                DestroyAction();
                            }
                        }
                    }).SetUpdate(true);
            }
        }

        public void HideMask()
        {
            if (mask != null)
            {
                // This fade only notifies AfterMaskHideAnim and never destroys the object; Dismiss
                // relies on that.
                mask.DOFade(0f, 0.34f).SetUpdate(true).OnComplete(() =>
                {
                    if (AfterMaskHideAnim != null)
                    {
                        AfterMaskHideAnim();
                    }
                });
            }
        }

        public void CloseMask(float time = 0.34f)
        {
            if (mask != null)
            {
                // With a mask present, destruction happens here when the fade ends, and the
                // finally block makes it happen even if AfterCloseAnim throws.
                mask.DOFade(0f, time).SetUpdate(true).OnComplete(() =>
                {
                    try
                    {
                        if (AfterCloseAnim != null)
                        {
                            AfterCloseAnim();
                        }
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                    finally
                    {
                        DestroyAction();
                    }
                });
            }
        }

        /// <summary>
        /// Subclasses override this to change what closing does with the object in place of
        /// destroying it.
        /// </summary>
        protected virtual void DestroyAction()
        {
            Destroy(gameObject);
        }
        
        /// <summary>
        /// Both tweens start together. The container's shrink lasts 0.34 s, the same as the default
        /// mask fade. The mask fade destroys the object when a mask exists, and the container
        /// callback destroys it otherwise.
        /// </summary>
        public void Close()
        {
            CloseContainer();
            CloseMask();
        }

        public void Dismiss()
        {
            CloseContainer(false);
            HideMask();    
        }
    }
}

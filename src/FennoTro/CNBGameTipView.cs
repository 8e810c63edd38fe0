/*
 * Shows a blinking text tip for a set time, optionally with a warning sound, then hides the text,
 * closes the tip view and calls the given callback.
 */
using System;
using UnityEngine;
using FennoTro;
using CNBGame;
using EvveRix;
using DG.Tweening;
using UnityEngine.UI;
using CNBUtil;
using CNBData;

namespace FennoTro
{
    public class CNBGameTipView : MonoBehaviour
    {
        [SerializeField]
        Text _tip;

        public void Init(string description, float time, bool needAudio, Action OnTipDisappear = null)
        {
            _tip.text = description;

            // Loops the alpha to 0.6 and back forever; only the Kill below stops it.
            _tip.DOFade(0.6f, 0.5f).SetLoops(-1, LoopType.Yoyo);
            if (needAudio)
            {
                HQSound.PlayMusic("PNBWarningAudio", 1f,true);
                // The warning audio stops after 2 s regardless of the tip's own duration.
                StartCoroutine(CNBCoroutineUtil.DelayAction(2f, delegate
                {
                    HQSound.StopAudio("PNBWarningAudio");
                }));
            }

            DOTween.Sequence().AppendInterval(time).AppendCallback(delegate
            {
                DOTween.Kill(_tip, false);
                _tip.gameObject.SetActive(false);
                WindowManager.CloseView("CNBGameTipView");
                if (OnTipDisappear != null)
                {
                    OnTipDisappear();
                }
            });
        }
    }
}

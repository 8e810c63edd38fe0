/*
 * A fill image between map levels. SetProgressOnOrOff sets it full or empty from the level number.
 * DoProgressAnimation fills it linearly over 0.5 s after a 0.3 s delay and then runs the optional
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using CNBData;

namespace PNBViewMap
{
    public class PNBMapProgress : MonoBehaviour
    {
        [SerializeField] private Image _progressImg;

        public void DoProgressAnimation(Action afterAction)
        {
            _progressImg.DOFillAmount(1f, 0.5f)
            .OnComplete(() =>
            {
                if (afterAction != null)
                {
                    afterAction();
                }
            })
            .SetEase(Ease.Linear)
            .SetDelay(0.3f)
            .SetAutoKill(true);
        }

        public void SetProgressOnOrOff(int levelNum, bool needShowAnimation)
        {
            // When animating, the current level's bar starts empty so DoProgressAnimation can fill
            // it. Example: at GameLevel 5, level 5 gets 0 when animating and 1 otherwise.
            if (needShowAnimation)
            {
                _progressImg.fillAmount = levelNum < MonoSingleton<CNBGameData>.Instance.GameLevel ? 1 : 0;
            }
            else
            {
                _progressImg.fillAmount = levelNum <= MonoSingleton<CNBGameData>.Instance.GameLevel ? 1 : 0;
            }
        }
    }
}

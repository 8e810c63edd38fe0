/*
 * One map list item: a fixed row of level slots, each with a progress bar, filled with consecutive
 * levels starting at minLevelInCurItem. Slots beyond levelMax are hidden. The slot showing the
 * current game level is remembered. When animation is requested, its bar fills under an input
 * mask, and then the level plays its reveal. _hasShowAnimation limits that reveal to the first
 * refresh on each item instance. _progressObjs must be at least as long as _levelObjs.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using CNBUtil;
using CNBData;
using DG.Tweening;

namespace PNBViewMap
{
    public class PNBMapItemBase : MonoBehaviour
    {
        [SerializeField] private PNBMapSingleLevel[] _levelObjs;
        [SerializeField] private PNBMapProgress[] _progressObjs;
        private PNBMapSingleLevel _curAniLevelObj;
        private PNBMapProgress _curAniProgressObj;
        private bool _hasShowAnimation;

        public void RefreshUI(int minLevelInCurItem, int levelMax, bool needShowAnimation, Action OnClickLevelBtn)
        {
            // Example: start 25, max 30, seven slots gives 6 levels to show, so slot 6 is hidden.
            // A start beyond levelMax + 1 makes this negative and hides every slot.
            var maxShowLevels = levelMax + 1 - minLevelInCurItem;
            var unitLength = _levelObjs.Length;
            var showMaxLevelsNum = maxShowLevels < unitLength ? maxShowLevels : unitLength;

            // Once the reveal has played, later refreshes of a recycled item draw the final state
            // and skip the animation.
            if (_hasShowAnimation)
            {
                needShowAnimation = false;
            }
            // Slots remembered by an earlier refresh may now show other levels.
            _curAniLevelObj = null;
            _curAniProgressObj = null;
            for (int i = 0; i < unitLength; i++)
            {
                if (showMaxLevelsNum > i)
                {
                    var levelNum = minLevelInCurItem + i;
                    var levelObj = _levelObjs[i];
                    var progressObj = _progressObjs[i];
                    levelObj.SetLevelStatus(levelNum, needShowAnimation, OnClickLevelBtn);
                    levelObj.gameObject.SetActive(true);
                    progressObj.SetProgressOnOrOff(levelNum, needShowAnimation);
                    progressObj.gameObject.SetActive(true);
                    if (levelNum == MonoSingleton<CNBGameData>.Instance.GameLevel)
                    {
                        _curAniLevelObj = levelObj;
                        _curAniProgressObj = progressObj;
                    }
                }
                else
                {
                    _progressObjs[i].gameObject.SetActive(false);
                    _levelObjs[i].gameObject.SetActive(false);
                }
            }
            // This overrides the loop's activation: the first bar is hidden only on the item whose
            // first level is 1.
            _progressObjs[0].gameObject.SetActive(minLevelInCurItem != 1);
            // The reveal needs the current level to fall inside this item; otherwise no mask is
            // shown and nothing animates.
            if (needShowAnimation && _curAniLevelObj != null && _curAniProgressObj)
            {
                _hasShowAnimation = true;
                // The mask stays up for the whole fill and is closed in the completion callback,
                // right before the level reveal.
                CNBMaskUtil.ShowMask();
                _curAniProgressObj.DoProgressAnimation(() =>
                {
                    CNBMaskUtil.CloseMask();
                    _curAniLevelObj.ShowAnimation();
                });
            }
        }
    }
}

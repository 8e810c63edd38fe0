/*
 * Shows a badge for each timed bonus that starts, and toggles the in-game pause widget as the game
 * status changes. Both handlers are attached to manager events in Start and detached in OnDestroy.
 * The bonus types already shown are kept in a shared list on CNBGameData rather than on this view,
 * so a type gets at most one badge while it stays in that list.
 */
using UnityEngine;
using CNBGame;
using CNBData;
using CNBUtil;

namespace FennoTro
{
    public class CNBDoubleStatuView : MonoBehaviour
    {
        [SerializeField]
        Transform statusContent;
        [SerializeField]
        GameObject pauseWidgetPre;
        [SerializeField]
        GameObject statuPlane;

        CNBGamePauseWidget _pauseWidget;

        // Use this for initialization
        void Start()
        {
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
            MonoSingleton<CNBGameController>.Instance.OnGameStatusChange += WhenGameStatuChange;
        }

        private void OnDestroy()
        {
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
            MonoSingleton<CNBGameController>.Instance.OnGameStatusChange -= WhenGameStatuChange;
        }

        void OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            // A bonus type already in the list is ignored, so a second start of the same type adds
            // no badge; a new badge receives the type and the time value passed with the event.
            if (!MonoSingleton<CNBGameData>.Instance.doubleFunctionTypeList.Contains(type))
            {
                MonoSingleton<CNBGameData>.Instance.doubleFunctionTypeList.Add(type);
                GameObject badge = Instantiate(statuPlane, statusContent);
                badge.GetComponent<CNBStatusPlaneWidget>().Init(type, time);
            }
        }

        void WhenGameStatuChange(CNBGameStatus statu, CNBGameStatus newStatu)
        {
            // Wait is treated the same as Gaming: both lead to GameStatuIsGaming on an existing
            // widget.
            if (newStatu == CNBGameStatus.Gaming || newStatu == CNBGameStatus.Wait)
            {
                // The pause widget is created on the first Gaming or Wait status, half a second
                // later, and then reused. The callback does nothing if the status has moved on to
                // another within that delay.
                StartCoroutine(CNBCoroutineUtil.DelayAction(0.5f, delegate
                {
                    var cur = MonoSingleton<CNBGameController>.Instance.CurGameStatus;
                    if (cur != CNBGameStatus.Gaming && cur != CNBGameStatus.Wait) return;
                    if (_pauseWidget == null)
                    {
                        _pauseWidget = Instantiate(pauseWidgetPre, this.transform).GetComponent<CNBGamePauseWidget>();
                    }
                    else
                    {
                        _pauseWidget.GameStatuIsGaming();
                    }
                }));
            }
            else if (_pauseWidget != null)
            {
                // Any other status is passed to an existing widget at once, with no delay; before
                // the first widget exists, nothing happens.
                _pauseWidget.GameStatuIsOther();
            }
        }
    }
}

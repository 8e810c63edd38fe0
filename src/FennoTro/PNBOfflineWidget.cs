/*
 * Shows offline earnings progress and a reward countdown, and opens the offline-coin view when the
 * reward button is pressed. Start fills the time text and progress bar once, then subscribes
 * OneSecondsRefresh to the manager's countdown event, which OnDestroy removes. A DOTween fill on
 * _countDownImg drives TenSecondsRefresh: each time the image fills over RefreshInterval seconds,
 * the reward text is refreshed and the fill is reset to zero. After the reward view closes, the
 * image's tweens are killed and the countdown is rebuilt from the new remaining time.
 */
using CNBData;
using CNBWindow;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace FennoTro
{
    public class PNBOfflineWidget : MonoBehaviour
    {
        /// <summary>
        /// Seconds per fill cycle of the countdown image; the reward text is refreshed once per
        /// cycle.
        /// </summary>
        private const int RefreshInterval = 10;
        [SerializeField] private Image _progressImg;
        [SerializeField] private Image _countDownImg;
        [SerializeField] private Text _timeText;
        [SerializeField] private Text _rewardText;
        [SerializeField] private Button _getRewardBtn;

        private void Start()
        {
            OneSecondsRefresh();
            TenSecondsRefresh();
            _getRewardBtn.onClick.AddListener(GetOfflineCoins);
            CNBOfflineDataManager.Instance.OnRewardTimeCountDown += OneSecondsRefresh;
            SetShowCountDown();
        }

        private void OnDestroy()
        {
            CNBOfflineDataManager.Instance.OnRewardTimeCountDown -= OneSecondsRefresh;
        }

        private void OneSecondsRefresh()
        {
            _timeText.text = CNBDataMananger.TimeFormat(CNBOfflineDataManager.Instance.GetOfflineRemainTime());
            // Progress is measured against the offline maximum of 86400 seconds, so 43200 seconds of
            // offline time fills half the bar.
            _progressImg.fillAmount = CNBOfflineDataManager.Instance.CurOfflineTime / (float)CNBOfflineDataManager.OfflineEarningMaxTime;
        }

        private void TenSecondsRefresh()
        {
            // Clears the fill so the bar starts empty each time the reward text refreshes.
            _countDownImg.fillAmount = 0;
            _rewardText.text = CNBDataMananger.DoubleNumberFormat(CNBOfflineDataManager.Instance.OfflineCoins(), false);
        }
        
        private void GetOfflineCoins()
        {
            // Without coins the button does nothing and no view is opened.
            if (!CNBOfflineDataManager.Instance.HasOfflineCoins()) return;

            var tmpOfflineCoinView = CNBTopWindow.Instance.ShowView("CNBOfflineCoinView");
            tmpOfflineCoinView.GetComponent<CNBOfflineCoinView>().InitUI(CNBOfflineDataManager.Instance.OfflineCoins());
            // On close, both displays are refreshed and the old tweens are killed before
            // SetShowCountDown, so two tween chains never fill the image at once.
            tmpOfflineCoinView.GetComponent<CNBOfflineCoinView>().OnCloseWindow = () =>
            {
                OneSecondsRefresh();
                TenSecondsRefresh();
                _countDownImg.DOKill();
                SetShowCountDown();
            };
        }

        private void SetShowCountDown()
        {
            var remainTime = CNBOfflineDataManager.Instance.GetOfflineRemainTime();
            if (remainTime > 0)
            {
                // For 25 seconds remaining, cycle is 2 and time is 5: two looped 10-second fills
                // refresh the reward twice, then a 5-second fill delayed by 20.1 seconds ends with
                // a last refresh.
                var cycle = remainTime / RefreshInterval;
                var time = remainTime % RefreshInterval;
                if (cycle > 0)
                {
                    // SetUpdate(true) runs the tween on unscaled time, so it keeps going while
                    // Time.timeScale is zero.
                    _countDownImg.DOFillAmount(1, RefreshInterval).SetEase(Ease.Linear).OnStepComplete(TenSecondsRefresh)
                        .SetUpdate(true)
                        .SetLoops(cycle)
                        .SetAutoKill();
                }
                _countDownImg.DOFillAmount(1, time).SetEase(Ease.Linear).SetDelay(cycle * RefreshInterval + 0.1f)
                    .OnComplete(TenSecondsRefresh)
                    .SetUpdate(true);
            }
        }
    }
}

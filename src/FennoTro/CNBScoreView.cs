/*
 * Drives the in-game HUD: score, level number, upgrade-progress bar, boss icon and a running coin
 * count. Start registers this component for game notifications, and OnDestroy removes the same
 * list. Start also calls several handlers directly, so the HUD shows current values before any
 * notification arrives. Game over hands off to the result view, a boss appearance hides the score
 * until play resumes after a level-up, and coin notifications add to a count kept only by this
 * view.
 */
using System;
using System.Collections;
using DG.Tweening;
using CNBGame;
using CNBUtil;
using CNBData;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBScoreView : MonoBehaviour
    {
        /// <summary>
        /// Key that a coin-change notification's data must carry to be counted.
        /// </summary>
        public const string AddScoreCoin = "AddScoreCoin";
        
        [SerializeField] private Text score;
        [SerializeField] private Text curLevel;
        [SerializeField] private Text coinNum;
        [SerializeField] private RectTransform process;
        [SerializeField] private Image bossIconRight;
        [SerializeField] private GameObject bg;

        [SerializeField] private Transform coinUI;

        /// <summary>
        /// Starts at 0 for each instance of this view, so it counts only coins announced since the
        /// HUD opened.
        /// </summary>
        private int _coinValue = 0;
        private void Start()
        {
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnGameOver);
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnBossShow);
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnGamingScoreChange);
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnUpGradeProcessChange);
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnGameContinue);
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnGameContinueAfterLevelUp);
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnMapSkinChange);
            // Registered by string instead of a constant; the same string is removed in OnDestroy.
            NotificationCenter.DefaultCenter.AddObserver(this, "OnScoreCoinNumChange");
            //初始化
            OnGamingScoreChange();
            OnUpGradeProcessChange();
            // Also resets the bar to full width and shows the score, so the HUD starts from the
            // level's initial state.
            OnGameContinueAfterLevelUp();
            OnMapSkinChange();
            coinNum.text = _coinValue.ToString();
        }
        
        private void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnGameOver);
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnBossShow);
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnGamingScoreChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnUpGradeProcessChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnGameContinue);
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnGameContinueAfterLevelUp);
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnMapSkinChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnScoreCoinNumChange");
        }

        //游戏结束
        public void OnGameOver()
        {
            // Closes the HUD and the boss HP window, then opens the result view at layer 10.
            WindowManager.CloseView("CNBScoreView");
            WindowManager.CloseWindow("CNBBossHPView");
            WindowManager.ShowView("CNBGameResultView", 10);
        }
        //boss来的时候
        public void OnBossShow()
        {
            // Hidden until OnGameContinueAfterLevelUp shows them again.
            bg.SetActive(false);
            score.gameObject.SetActive(false);
        }
        public void OnGameContinue(NotificationCenter.Notification notification)
        {
            GameObject view = WindowManager.ShowView("CNBContinueView", 10);
            CNBContinueView continueView = view.GetComponent<CNBContinueView>();
        }
        public void OnGamingScoreChange()
        {
            score.text = CNBDataMananger.DoubleNumberFormat(MonoSingleton<CNBGameController>.Instance.CurScore);
        }

        public void OnUpGradeProcessChange()
        {
            // Same capped and inverted width as the result screen: progress 0.5 gives 372 of 744,
            // tweened over 0.2 s.
            float width = MonoSingleton<CNBGameController>.Instance.CurUpGradeProcess >= 1? 1 : MonoSingleton<CNBGameController>.Instance.CurUpGradeProcess;
            width = 1 - width;
            process.DOSizeDelta(new Vector2(width * 744, 36), 0.2f);
        }
        public void OnGameContinueAfterLevelUp()
        {
            bg.SetActive(true);
            score.gameObject.SetActive(true);
            curLevel.text = MonoSingleton<CNBGameController>.Instance.CurrentGameLevel.ToString();
            // Width 744 is the zero-progress state of the bar, set without a tween.
            process.sizeDelta = new Vector2(744, 36);
            bossIconRight.gameObject.SetActive(Singleton<PNBLevelValueManager>.Instance.IsBossLevel);
        }
        public void OnMapSkinChange()
        {
            // White score text on a black map background; otherwise a dark grey.
            if (Singleton<CNBSkinManager>.Instance.BGIsBlack(Singleton<CNBDataMananger>.Instance.CurrentMapSkinID))
            {
                score.color = Color.white;

            }
            else
            {
                score.color = ColorUtil.HexToColor("#444444FF");
            }
        }

        private void OnScoreCoinNumChange(NotificationCenter.Notification notification)
        {
            Hashtable data = notification.data;
            // Notifications without data, or without the AddScoreCoin key, are ignored. The value
            // is unboxed as an int, so the sender must store an int.
            if (data != null && data.Contains(AddScoreCoin))
            {
                int num = (int)data[AddScoreCoin];
                _coinValue += num;
                coinNum.text = _coinValue.ToString();
                
                // A pulse: the coin icon grows to 1.2 times its size in 0.1 s, then returns in 0.1
                // s.
                DG.Tweening.Sequence pulseSequence = DOTween.Sequence();
                pulseSequence.Append(coinUI.DOScale(Vector3.one * 1.2f, 0.1f).SetEase(Ease.Linear));
                pulseSequence.Append(coinUI.DOScale(Vector3.one, 0.1f).SetEase(Ease.Linear));
            }
        }
    }
}

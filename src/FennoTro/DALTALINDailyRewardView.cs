/*
 * Shows the daily reward screen, a strip with one tile per reward day and a header for today's
 * reward, and handles today's claim. Awake binds the child objects and takes the reward list from
 * CNBDailyFunctionDataManager. Start posts notifications to the main tab and package display,
 * builds the tiles through CreatItem, which also records today's model and tile, and then lays out
 * the claim buttons. A claim runs OnClickClaim with rate 1 or 2, advances the manager's reward
 * day, and either plays the coin or diamond burst or opens the chest window. Each of these ends in
 * OnClickBack, which closes this view and fires OnCloseWindow.
 */
using CNBWindow;
using CNBData;
using CNBUtil;
using EvveRix;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace FennoTro
{
    public class DALTALINDailyRewardView : MonoBehaviour
    {
        private const string itemPrefabPath = "DailyReward/DALTALINDailyRewardItem";
        private const string nextIconPrefabPath = "DailyReward/DALTALINDailyRewardNext";
        private const string afterClaimBtnBgPath = "daltalin_dr_after_claim";
        private const string OnClickEffectPath = "DailyEffect/DALTALINOnClickEffect";
        private Dictionary<string, GameObject> _allObjects;
        private List<DALTALINDailyRewardItemModel> rewardList;

        /// <summary>
        /// Invoked by the second callback of the closing transition in OnClickBack; may be null.
        /// </summary>
        public System.Action OnCloseWindow;

        private Transform scrollContent;
        private Button claimBtn;
        private Button videoClaimBtn;
        /// <summary>
        /// Set by CreatItem for the tile whose index equals the manager's reward day; every claim
        /// path reads this and CurrentReward.
        /// </summary>
        private GameObject CurrentRewardObj;
        private DALTALINDailyRewardItemModel CurrentReward;
        private GameObject videoBtnTag;
        private CNBBtnFlashAnimation btnFlashAnimation;
        private CNBBtnFlashAnimation videoBtnFlashAnimation;
        private Text clickDes;
        private Text curRewardText;
        private Text videoDes;
        private GameObject onClickItemEffect;
        private Image curRewardIcon;
        void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            rewardList = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardList;
            scrollContent = _allObjects["Content"].transform;
            claimBtn = _allObjects["ClickBtn"].GetComponent<Button>();
            videoClaimBtn = _allObjects["DoubleBtn"].GetComponent<Button>();
            btnFlashAnimation = _allObjects["BtnFlashAnimation"].GetComponent<CNBBtnFlashAnimation>();
            videoBtnFlashAnimation = _allObjects["BtnFlashAnimation2"].GetComponent<CNBBtnFlashAnimation>();
            clickDes = _allObjects["ClickDes"].GetComponent<Text>();
            videoDes = _allObjects["VideoDes"].GetComponent<Text>();
            curRewardText = _allObjects["curRewardCount"].GetComponent<Text>();
            curRewardIcon = _allObjects["curRewardIcon"].GetComponent<Image>();
            videoBtnTag = _allObjects["VideoBtnTag"];
            onClickItemEffect = AssetUtils.GetParticle(OnClickEffectPath);
        }


        void Start()
        {
            Hashtable showTable = new Hashtable();
            showTable.Add("showDR", true);
            NotificationCenter.DefaultCenter.PostNotification(this, "OnMainTabHide", showTable);   
            // The day in analytics is capped at 30, so day 42 logs "day_30".
            int day = CNBDataMananger.Instance.GameDay;
            EventLogger.Instance.LogEvent("daily_gift", $"day_{(day > 30 ? 30 : day)}", "show", null);
            // Must run before the layout check below, which reads CurrentReward. If the reward day
            // lies outside 1 to the list's count, no current tile is set and CreatItem fails on
            // its last lines.
            CreatItem();
            claimBtn.onClick.AddListener(() =>
            {
                OnClickClaim(1);
            });
            // The doubled claim runs whether or not the video reports a reward, and also when no
            // video is ready; hasShowVideo only decides the extra log event.
            videoClaimBtn.onClick.AddListener(() =>
            {
                EventLogger.Instance.LogEvent("dialog_offline_earnings", "action", "video_double", null);
                if(CNBADShowManager.Instance.IsVideoReady())
                {
                    CNBADShowManager.Instance.ShowVideo("DailyGiftCoinsDouble",(reward,hasShowVideo)=>{
                        if(hasShowVideo)
                        {
                            EventLogger.Instance.LogEvent("dialog_offline_earnings", "action", "video_double_showed", null);
                        }
                        if(reward)
                        {
                            OnClickClaim(2);
                        }
                        else
                        {
                            OnClickClaim(2);
                        }
                    });
                }
                else
                {
                    OnClickClaim(2);
                }
            });
            Hashtable packageTable = new Hashtable();
            packageTable.Add("HideCoinsAdd", false);
            packageTable.Add("DiamondAddStatu", false);
            packageTable.Add("WithAnim", false);
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGame.CNBGameNotificationConst.OnUserPackageShowStateChange, packageTable);
            // Chests, or days with no video ready, get a single claim button: both x anchors at
            // 0.5 and a zero x position center it. Otherwise both buttons stay and only the video
            // button flashes.
            if (CurrentReward.Type == CNBData.DailyRewardType.Box || !(CNBADShowManager.Instance.IsVideoReady()))
            {
                videoClaimBtn.gameObject.SetActive(false);
                RectTransform rect = claimBtn.GetComponent<RectTransform>();
                rect.anchorMin = new Vector2(0.5f, rect.anchorMin.y);
                rect.anchorMax = new Vector2(0.5f, rect.anchorMax.y);
                rect.anchoredPosition = new Vector2(0, rect.anchoredPosition.y);
                btnFlashAnimation.gameObject.SetActive(true);
                videoBtnFlashAnimation.gameObject.SetActive(false);
                videoBtnFlashAnimation.StopFlashAnimation();
            }
            else
            {
                videoBtnFlashAnimation.gameObject.SetActive(true);
                btnFlashAnimation.gameObject.SetActive(false);
                btnFlashAnimation.StopFlashAnimation();
            }
        }

        /// <summary>
        /// 生成itemUI
        /// </summary>
        private void CreatItem()
        {
            GameObject itemPre = AssetUtils.GetView(itemPrefabPath, null, true);
            GameObject nextPre = AssetUtils.GetView(nextIconPrefabPath, null, true);
            int DayIndex = CNBDailyFunctionDataManager.Instance.DailyRewardDay;
            // Tile i, counted from 1, shows rewardList[i-1], and its state comes from comparing i
            // with the reward day. With day 3 and seven rewards, tiles 1-2 are claimed, 3 is today
            // and 4-7 are upcoming.
            for (int i = 1; i <= rewardList.Count; i++)
            {
                if (DayIndex > i)
                {
                    GameObject item = Instantiate(itemPre, scrollContent);
                    item.GetComponent<DALTALINDailyRewardItem>().RefreshUI(rewardList[i-1], DailyRewardStatus.HasGot, i);
                }
                else if (DayIndex == i)
                {
                    CurrentRewardObj = Instantiate(itemPre, scrollContent);
                    CurrentRewardObj.GetComponent<DALTALINDailyRewardItem>().RefreshUI(rewardList[i-1], DailyRewardStatus.CurReward, i);
                    CurrentReward = rewardList[i-1];
                }
                else if (DayIndex < i)
                {
                    GameObject item = Instantiate(itemPre, scrollContent);
                    item.GetComponent<DALTALINDailyRewardItem>().RefreshUI(rewardList[i-1], DailyRewardStatus.willGet, i);
                }
                //添加下一天箭头
                if (i != 5 && i != 10 && i!= 15)
                {
                    // An arrow follows every tile except tiles 5, 10 and 15.
                    Instantiate(nextPre,scrollContent);
                }
            }
            // The header copies today's count text and icon sprite, which RefreshUI has already
            // filled.
            curRewardText.text = CurrentRewardObj.GetComponent<DALTALINDailyRewardItem>().rewardCount.text;
            curRewardIcon.sprite = CurrentRewardObj.GetComponent<DALTALINDailyRewardItem>().rewardIcon.sprite;
        }
        /// <summary>
        /// 点击领取
        /// </summary>
        private void OnClickClaim(int rate)
        {
            // rate is 1 for the plain button and 2 for the video button; it multiplies coin and
            // diamond amounts, but the chest path ignores it.
            int day = CNBDataMananger.Instance.GameDay;
            switch (CurrentReward.Type)
            {
                case CNBData.DailyRewardType.Coin:
                    OnClickItemEffect();
                    // Coins are scaled and cut to an int before the multiply; diamonds are cast
                    // before the multiply, so 2.5 diamonds give 2, or 4 when doubled.
                    CoinDiamondAnimation(CNBUtil.AnimationType.coin, MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardCoinCount(CurrentReward.RewardCount)*rate);
                    break;
                case CNBData.DailyRewardType.Diamond:
                    OnClickItemEffect();
                    CoinDiamondAnimation(CNBUtil.AnimationType.diamond, (int)CurrentReward.RewardCount*rate);
                    break;
                case CNBData.DailyRewardType.Box:
                    // The chest window pays out on its own and returns through OnClickBack, set as
                    // OnBackToView, when its continue button is pressed.
                    GameObject rewardWindow = CNBTopWindow.Instance.ShowView("DailyReward/DALTALINDailyRewardBoxReward");
                    rewardWindow.GetComponent<DALTALINDailyRewardBoxReward>().ShowBoxReward(CurrentReward);
                    rewardWindow.GetComponent<DALTALINDailyRewardBoxReward>().OnBackToView = OnClickBack;
                    break;
            }
            EventLogger.Instance.LogEvent("daily_gift", $"day_{(day > 30 ? 30 : day)}", "claim", null);
            // The day advances and the tile turns claimed at once, while coins and diamonds are
            // credited only when the burst callback runs.
            MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardDay += 1;
            CurrentRewardObj.GetComponent<DALTALINDailyRewardItem>().UpdateStatu(DailyRewardStatus.HasGot);
            // Both buttons lock after one claim, so a claim can't repeat in this view.
            claimBtn.interactable = false;
            videoClaimBtn.interactable = false;
            // Only the pressed button is restyled as claimed; for the video button its tag is
            // hidden as well.
            if (rate == 1)
            {
                claimBtn.GetComponent<Image>().sprite = CNBSpriteLoadHelper.LoadSprite("DailyReward", afterClaimBtnBgPath);
                clickDes.text = "Claimed";
                clickDes.color = ColorUtil.HexToColor("#FFFFFF5C");
                btnFlashAnimation.StopFlashAnimation();
            }
            else
            {
                videoClaimBtn.GetComponent<Image>().sprite = CNBSpriteLoadHelper.LoadSprite("DailyReward", afterClaimBtnBgPath);
                videoDes.text = "Claimed";
                videoDes.color = ColorUtil.HexToColor("#FFFFFF5C");
                videoBtnTag.SetActive(false);
                videoBtnFlashAnimation.StopFlashAnimation();
            }

        }

        private void OnClickItemEffect()
        {
            // The effect is parented to today's tile icon, so it appears on that tile.
            Instantiate(onClickItemEffect, CurrentRewardObj.GetComponent<DALTALINDailyRewardItem>().rewardIcon.transform);
        }

        private void CoinDiamondAnimation(CNBUtil.AnimationType type,int reward)
        {
            // The mask stays up from here until 0.86 s after the amount is credited.
            CNBUtil.CNBMaskUtil.ShowMask();
            CNBUserPackage.PackageType packageType = CNBUserPackage.PackageType.Coin;
            if (type== CNBUtil.AnimationType.diamond)
            {
                packageType = CNBUserPackage.PackageType.Diamond;
            }
            // The burst starts at the header icon. Its callback credits the amount and plays the
            // matching package scale animation, then after 0.86 s closes the mask and leaves
            // through OnClickBack.
            CNBCoinAnimationUtil.BlastParticleEffect(curRewardIcon.transform, () =>
            {
                switch (type)
                {
                    case CNBUtil.AnimationType.coin:
                        MonoSingleton<CNBHomeUserPackage>.Instance.CoinScaleAnimation();
                        Singleton<CNBDataMananger>.Instance.Coin += reward;
                        break;
                    case CNBUtil.AnimationType.diamond:
                        MonoSingleton<CNBHomeUserPackage>.Instance.DiamondScaleAnimation();
                        Singleton<CNBDataMananger>.Instance.Diamond += reward;
                        break;
                }
                StartCoroutine(CNBCoroutineUtil.DelayAction(0.86f, () =>
                {
                    CNBUtil.CNBMaskUtil.CloseMask();
                    OnClickBack();
                }));
            }, type);
        }
        private void OnClickBack()
        {
            // PlayOnce gets two callbacks. The first posts notifications that mirror Start's, now
            // with the main tab flag "show" and the package flags true, and then closes this view.
            // The second fires OnCloseWindow.
            MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(()=> {
                Hashtable showTable = new Hashtable();
                showTable.Add("show", true);
                NotificationCenter.DefaultCenter.PostNotification(this, "OnMainTabHide", showTable);
                Hashtable packageTable = new Hashtable();
                packageTable.Add("HideCoinsAdd", true);
                packageTable.Add("DiamondAddStatu", true);
                packageTable.Add("WithAnim", true);
                NotificationCenter.DefaultCenter.PostNotification(this, CNBGame.CNBGameNotificationConst.OnUserPackageShowStateChange, packageTable);
                WindowManager.CloseView("DailyReward/DALTALINDailyRewardView");
            },()=> {
                OnCloseWindow?.Invoke();
            });
        }
    }
}

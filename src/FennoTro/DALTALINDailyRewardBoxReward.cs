/*
 * Plays the chest-opening sequence for a Box daily reward and pays out its coins when the player
 * continues. ShowBoxReward first binds the child objects by name through Init. It then reads the
 * model's BoxReward table in GetPropType, which fills coinValue and the prop fields. Timed
 * callbacks run the box animation, swap the box for the reward panel and fade in the texts. Only
 * the continue click adds coinValue to the player's coins, closes this window and calls
 * OnBackToView, which the daily reward view sets to its own return path.
 */
using CNBData;
using CNBUtil;
using CNBWindow;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class DALTALINDailyRewardBoxReward : MonoBehaviour
    {
        private const string coinSpritePath = "DailyReward/daltalin_dr_box_reward_coin";
        private const string propSpritePath = "Spin/daltalin_spin_icon_";
        /// <summary>
        /// Child objects keyed by name, filled by Init; the indexer lookups throw if the prefab
        /// lacks any of the named children.
        /// </summary>
        private Dictionary<string, GameObject> _allObjects;
        private string propSprite = string.Empty;
        private string propName = string.Empty;
        private GameObject reward;
        private GameObject coinView;
        private GameObject statuPre;
        private Animator boxAnimator;
        private Image rewardIcon;
        private Image coinIcon;
        private Button continueBtn;
        private ParticleSystem openEffect;
        private ParticleSystem rewardParticle;
        private Text continueText;
        private Text rewardDes;
        private Text rewardCount;
        private Transform statuTransform;
        /// <summary>
        /// Set by GetPropType from the last non-coin entry of BoxReward; propTime holds that
        /// entry's number.
        /// </summary>
        private CNBTimeLimitAdditionFunctionManager.DoubleFunctionType curPropType;
        private float propTime;
        /// <summary>
        /// Coins granted on continue, already converted by DailyRewardCoinCount from the raw table
        /// value.
        /// </summary>
        private int coinValue;

        /// <summary>
        /// Called after the continue click has credited the coins and closed the window; may be
        /// left null.
        /// </summary>
        public Action OnBackToView;

        private void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            reward = _allObjects["Reward"];
            boxAnimator = _allObjects["BoxIcon"].GetComponent<Animator>();
            rewardIcon = _allObjects["RewardIcon"].GetComponent<Image>();
            coinIcon = _allObjects["CoinIcon"].GetComponent<Image>();
            continueBtn = _allObjects["ContinueBtn"].GetComponent<Button>();
            continueText = _allObjects["Continue"].GetComponent<Text>();
            rewardDes = _allObjects["RewardDes"].GetComponent<Text>();
            rewardCount = _allObjects["RewardCount"].GetComponent<Text>();
            openEffect = _allObjects["OpenEffect"].GetComponent<ParticleSystem>();
            rewardParticle = _allObjects["RewardParticle"].GetComponent<ParticleSystem>();
            coinView = _allObjects["DALTALINCoinView"];
            statuTransform = _allObjects["StatusContent"].transform;
            statuPre = AssetUtils.GetGame("StatusWidget");
        }
        public void ShowBoxReward(DALTALINDailyRewardItemModel model)
        {
            // Init runs on every call, so references are fetched again each time the window is
            // shown.
            Init();
            // Reads the model before any delay so coinValue is set when the texts and the continue
            // handler use it.
            GetPropType(model);
            reward.SetActive(false);
            boxAnimator.gameObject.SetActive(true);
            // The callback below fires 0.95 s later, when the box is hidden and the opening effect
            // plays.
            boxAnimator.SetBool("IsStart", true);
            StartCoroutine(CNBCoroutineUtil.DelayAction(0.95f, () =>
            {
                openEffect.Play();
                // With the animator off, the animation no longer drives the box, so the scale
                // tween can shrink it.
                boxAnimator.enabled = false;
                boxAnimator.transform.DOScale(0, 0.1f).SetAutoKill().SetUpdate(true);
                rewardIcon.sprite = CNBSpriteLoadHelper.LoadSprite("DailyReward", "daltalin_dr_box_reward_coin");
                // Both inner delays count from this callback: the reward panel appears 0.6 s later
                // (1.55 s after the call) and the texts 1 s later (1.95 s).
                StartCoroutine(CNBCoroutineUtil.DelayAction(0.6f, () =>
                {
                    reward.transform.localScale = Vector3.zero;
                    reward.SetActive(true);
                    // Pops the panel from zero to 1.1 in 0.21 s, then settles it to 1 in 0.105 s,
                    // on unscaled time.
                    DOTween.Sequence().Append(reward.transform.DOScale(1.1f, 0.21f)).Append(reward.transform.DOScale(Vector3.one, 0.105f)).SetAutoKill().SetUpdate(true);
                    rewardParticle.Play();
                }));
                StartCoroutine(CNBCoroutineUtil.DelayAction(1f, () =>
                {
                    // The description shows the coin amount while the count text is emptied.
                    rewardDes.text = CNBDataMananger.NumberFormat(coinValue, false);
                    rewardCount.text = string.Empty;
                    DOTween.Sequence().Append(rewardDes.DOFade(1, 0.5f)).Append(continueText.DOFade(1, 0.5f));
                    coinIcon.DOFade(1, 0.5f);
                    rewardCount.DOFade(1, 0.5f);
                    // The handler is registered only once the texts fade in, so coins can't be
                    // credited through this button before then.
                    continueBtn.onClick.AddListener(() =>
                    {
                        // Disabling the button first keeps a second click from adding the coins
                        // twice.
                        continueBtn.interactable = false;

                        Singleton<CNBDataMananger>.Instance.Coin += coinValue;

                        Singleton<CNBTopWindow>.Instance.CloseView("DailyReward/DALTALINDailyRewardBoxReward");
                        if (OnBackToView != null)
                        {   
                            OnBackToView();
                        }
                    });
                }));
            }));
        }

        /// <summary>
        /// Walks every BoxReward entry: the "Coin" key sets coinValue, and any other key must be a
        /// DoubleFunctionType name, since Enum.Parse throws for a name it doesn't know. With
        /// several non-coin entries the last one wins, and only Coins and FireSpeed set the sprite
        /// and name; other members leave the previous values. For example {Coin: 100, Coins: 30}
        /// sets coinValue from 100 and selects double coins with propTime 30.
        /// </summary>
        private void GetPropType(DALTALINDailyRewardItemModel model)
        {
            foreach (var item in model.BoxReward)
            {
                if (item.Key == "Coin")
                {
                    coinValue = MonoSingleton<CNBDailyFunctionDataManager>.Instance.DailyRewardCoinCount(item.Value);
                }
                else
                {
                    propTime = item.Value;
                    CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type = (CNBTimeLimitAdditionFunctionManager.DoubleFunctionType)Enum.Parse(typeof(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType), item.Key);
                    curPropType = type;
                    switch (type)
                    {
                        case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins:
                            propSprite = "double_coins";
                            propName = "Double coins";
                            break;
                        case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed:
                            propSprite = "double_fire_speed";
                            propName = "Double fire speed";
                            break;
                        
                    }
                }
            }
        }
    }
}

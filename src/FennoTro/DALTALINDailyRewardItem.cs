/*
 * Draws one day's tile in the daily reward strip. RefreshUI must run first: it binds the child
 * objects, stores the day and works out the icon's base sprite name and the count text from the
 * reward type. UpdateStatu then picks the sprite variant, label, colors and sizes for the claimed,
 * today or upcoming state and hands them to OnChangeStatu, which writes them onto the tile. The
 * reward view calls RefreshUI once per tile and calls UpdateStatu again on today's tile after a
 * claim, relying on the day and sprite name kept from the first call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class DALTALINDailyRewardItem : MonoBehaviour
    {
        private const string BackgroundPath = "daltalin_reward_bg";
        private const string SelectBgPath = "daltalin_current_reward_bg";
        private const string FramePath = "daltalin_reward_frame";
        private const string CurFramePath = "daltalin_current_reward_frame";
        private int rewardIconIndex;
        private int rewardFontSize = 24;
        private int selectRewardFontSize = 30;
        /// <summary>
        /// Base sprite name built in RefreshUI: the chest name, or a coin or diamond name with its
        /// tier digit; UpdateStatu appends "_got" or "_cur" to it.
        /// </summary>
        private string rewardIconPath;
        /// <summary>
        /// Two layouts: today's tile uses the larger container, icon, offset and text sizes, and
        /// the other states use the smaller ones.
        /// </summary>
        private Vector2 currentRewardSize = new Vector2(176, 183);
        private Vector2 rewardSize = new Vector2(145, 145);
        private Vector2 _iconSize = new Vector2(120, 120);
        private Vector2 curIconSize = new Vector2(155, 155);
        private Vector2 curIconPos = new Vector2(0, -10f);
        private Vector2 textSelectSize = new Vector2(60, 48);
        private Vector2 textSize = new Vector2(50, 48);
        private Dictionary<string, GameObject> _allObjects;
        /// <summary>
        /// 一星期的每一天
        /// </summary>
        private int curDay = 1;
       /// <summary>
       /// Public so the reward view can copy this tile's icon sprite and count text into its
       /// header.
       /// </summary>
       [HideInInspector]public Image rewardIcon;
        private Image background;
        private Image frame;
        private Text dayNum;
        [HideInInspector]public Text rewardCount;
        private GameObject star;
        private RectTransform container;

        private void Init()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            rewardIcon = _allObjects["RewardIcon"].GetComponent<Image>();
            background = _allObjects["Background"].GetComponent<Image>();
            frame = _allObjects["Frame"].GetComponent<Image>();
            rewardCount = _allObjects["RewardCount"].GetComponent<Text>();
            dayNum = _allObjects["DayNum"].GetComponent<Text>();
            star = _allObjects["star"];
            container = _allObjects["Container"].GetComponent<RectTransform>();
        }
        /// <summary>
        /// 刷新UI
        /// </summary>
        /// <param name="model"></param>
        /// <param name="status"></param>
        /// <param name="day">一星期第几天</param>
        public void RefreshUI(DALTALINDailyRewardItemModel model, DailyRewardStatus status, int day)
        {
            // Binding here means the tile's references exist only after the first RefreshUI; an
            // UpdateStatu before it would find them null.
            Init();
            curDay = day;
            switch (model.Type)
            {
                case CNBData.DailyRewardType.Coin:
                    rewardIconPath = "daltalin_dr_reward_coins";
                    // Coin amounts pass through DailyRewardCoinCount before formatting; diamonds
                    // are truncated to an int, so 3.9 shows as 3.
                    rewardCount.text = CNBData.CNBDataMananger.NumberFormat(MonoSingleton<CNBData.CNBDailyFunctionDataManager>.Instance.DailyRewardCoinCount(model.RewardCount), true);
                    break;
                case CNBData.DailyRewardType.Diamond:
                    rewardIconPath = "daltalin_dr_reward_diamonds";
                    rewardCount.text = CNBData.CNBDataMananger.NumberFormat((int)model.RewardCount, true);
                    break;
                case CNBData.DailyRewardType.Box:
                    rewardIconPath = "daltalin_dr_reward_chest";
                    // Chests show a fixed label instead of a number.
                    rewardCount.text = " chest ";
                    break;
            }
            // Coin and diamond icons come in three tiers by day: 1-5 gives suffix 1, 6-10 gives 2,
            // 11 and up gives 3. Day 7 coins load "daltalin_dr_reward_coins2". Chests have a single
            // icon.
            if (model.Type != CNBData.DailyRewardType.Box)
            {
                if (curDay > 10)
                {
                    rewardIconIndex = 3;
                }
                else if (curDay > 5)
                {
                    rewardIconIndex = 2;
                }
                else
                {
                    rewardIconIndex = 1;
                }
                rewardIconPath += rewardIconIndex;
            }
            UpdateStatu(status);
        }
        /// <summary>
        /// 更新状态
        /// </summary>
        /// <param name="status"></param>
        public void UpdateStatu(DailyRewardStatus status)
        {
            // Uses rewardIconPath and curDay from RefreshUI. Claimed adds "_got" to the sprite
            // name, today adds "_cur" and upcoming uses the base name, so day 7 coins once claimed
            // load "daltalin_dr_reward_coins2_got".
            switch (status)
            {
                case DailyRewardStatus.HasGot:
                    // All three states load the same background sprite; today alone gets the
                    // current frame, and the others share the plain frame.
                    OnChangeStatu("Claimed", ColorUtil.HexToColor("#619cca"),
                        CNBUtil.CNBSpriteLoadHelper.LoadSprite("DailyReward", rewardIconPath + "_got"),
                        CNBUtil.CNBSpriteLoadHelper.LoadSprite("DailyReward", SelectBgPath), CNBUtil.CNBSpriteLoadHelper.LoadSprite("DailyReward", FramePath), rewardFontSize, _iconSize, Vector2.zero, rewardSize, ColorUtil.HexToColor("#6dbbf9ff"), textSize);
                    // Only the claimed state touches the star; the other states leave it as it is.
                    star.SetActive(false);
                    break;
                case DailyRewardStatus.CurReward:
                    OnChangeStatu("Today", Color.white,
                       CNBUtil.CNBSpriteLoadHelper.LoadSprite("DailyReward", rewardIconPath + "_cur"),
                       CNBUtil.CNBSpriteLoadHelper.LoadSprite("DailyReward", SelectBgPath), CNBUtil.CNBSpriteLoadHelper.LoadSprite("DailyReward", CurFramePath), selectRewardFontSize, curIconSize, curIconPos, currentRewardSize, ColorUtil.HexToColor("#e89202ff"), textSelectSize);
                    break;
                case DailyRewardStatus.willGet:
                    // Upcoming tiles label themselves by day, such as "Day 4"; claimed and today
                    // use fixed words.
                    OnChangeStatu("Day " + curDay, ColorUtil.HexToColor("#619cca"),
                        CNBUtil.CNBSpriteLoadHelper.LoadSprite("DailyReward", rewardIconPath),
                        CNBUtil.CNBSpriteLoadHelper.LoadSprite("DailyReward", SelectBgPath), CNBUtil.CNBSpriteLoadHelper.LoadSprite("DailyReward", FramePath), rewardFontSize, _iconSize, Vector2.zero, rewardSize, Color.white, textSize);
                    break;

            }
        }
        /// <summary>
        /// 刷新UI样式
        /// </summary>
        /// <param name="day"></param>
        /// <param name="icon"></param>
        /// <param name="bgSprite"></param>
        /// <param name="frameSprite"></param>
        /// <param name="fontSize"></param>
        /// <param name="containerSize"></param>
        private void OnChangeStatu(string day, Color dayNumColor, Sprite icon, Sprite bgSprite, Sprite frameSprite, int fontSize,Vector2 iconSize, Vector2 iconPos,
            Vector2 containerSize, Color fontColor, Vector2 textSize)
        {
            // Copies one state's look onto the tile, replacing text, colors, sprites and sizes
            // together.
            dayNum.text = day;
            dayNum.color = dayNumColor;
            rewardIcon.sprite = icon;
            background.sprite = bgSprite;
            rewardCount.fontSize = fontSize;
            // Setting the best-fit maximum to the same size keeps auto-sizing from growing the
            // text past it: 30 for today, 24 otherwise.
            rewardCount.resizeTextMaxSize = fontSize;
            rewardCount.color = fontColor;
            // Text box is 60x48 for today and 50x48 otherwise.
            rewardCount.GetComponent<RectTransform>().sizeDelta = textSize;
            frame.sprite = frameSprite;
            // Today's icon is 155x155 and sits 10 units lower; other states use 120x120 centered
            // at zero.
            rewardIcon.GetComponent<RectTransform>().sizeDelta = iconSize;
            rewardIcon.GetComponent<RectTransform>().anchoredPosition = iconPos;
            // Container is 176x183 for today and 145x145 otherwise.
            container.sizeDelta = containerSize;
        }
    }
}

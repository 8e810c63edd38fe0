using System.Collections.Generic;

namespace GiftClient
{
    /// <summary>
    /// Plain data holder for remote switches; each field stays null when its key is missing from
    /// the config, so readers must check before use.
    /// </summary>
    public class GiftSwitcherConfig
    {
        /// <summary>
        /// 显示右侧视频免费金币icon
        /// </summary>
        public GiftSingleSwitcher show_video_icon_switcher;

        /// <summary>
        /// 离线收益，复活，浪人时刻三个页面广告是否免除  true不免广告，false免广告
        /// </summary>
        public GiftSingleSwitcher offline_no_ads_switcher;

        /// <summary>
        /// 盒子奖励免除广告    true不免广告，false免广告
        /// </summary>
        public GiftSingleSwitcher bonus_no_ads_switcher;

        /// <summary>
        /// 生蛋免广告     true不免广告，false免广告
        /// </summary>
        public GiftSingleSwitcher spin_no_ads_switcher;

        /// <summary>
        /// 升级跳弹免读广告  true不免广告，false免广告
        /// </summary>
        public GiftSingleSwitcher upgrade_no_ads_switcher;

        /// <summary>
        /// 复活连续4条免广告  true不免广告，false免广告
        /// </summary>
        public GiftSingleSwitcher relive_no_ads_switcher;

        /// <summary>
        /// 每日礼包是否无限领取  true无限领取，false只能领取1次
        /// </summary>
        public GiftSingleSwitcher daily_gift_unlimited_switcher;

        /// <summary>
        /// 订阅VIP文本描述显示控制开关
        /// </summary>
        public GiftSingleSwitcher subscribe_vip_text_description_switcher;

        /// <summary>
        /// 离线收益翻倍按钮配置
        /// </summary>
        public GiftSingleSwitcher offline_multiple_reward_switcher;

        /// <summary>
        /// 最后一个奖励类型翻盘按钮配置(升级检查)
        /// </summary>
        public GiftSingleSwitcher levelup_multiple_reward_switcher;

        /// <summary>
        /// 失败奖励翻盘按钮配置
        /// </summary>
        public GiftSingleSwitcher gameover_multiple_reward_switcher;

        /// <summary>
        /// 审核模式功能开关   true显示，false隐藏
        /// </summary>
        public GiftSingleSwitcher review_mode_on_switcher;

        public GiftSingleSwitcher special_home;

        public GiftSingleSwitcher harmless_style; // rank排行榜；redeem:兑换码；restore:恢复内购；

        public GiftSingleSwitcher redeem;

        public GiftSingleSwitcher rank; // true是排行榜UI  false是普通好玩闪耀UI

        public GiftSingleSwitcher restore;

        public GiftSingleSwitcher feedback;

        public GiftSingleSwitcher reward_reminder;

        public GiftSingleSwitcher bgm; // bgm总开关

        public GiftSingleSwitcher bomb_click; // 游戏中点击爆炸总开关；ios的发射爆炸都受控，android发射爆炸都不受控

        public GiftSingleSwitcher bomb_click_android_fakeios; // 只针对android  之前的fakeios版本  发射爆炸受控
    }

    public class GiftUIParamsConfig
    {
        /// <summary>
        /// Each inner list is one group of store items, kept in the order the config lists them.
        /// </summary>
        public List<List<GiftStoreIapUIParams>> store_iap_list_diamond;

        public List<List<GiftStoreIapUIParams>> store_iap_list_coin;
    }

    /// <summary>
    /// Layout entry for one store product, matched by sku.
    /// </summary>
    public class GiftStoreIapUIParams
    {
        // 商品SKU
        public string sku;

        /// <summary>
        /// 商品图标tag，可为空
        /// </summary>
        public string tag;
    }
}

/*
 * Keeps view and animation names as string constants so callers share one spelling. Some values
 * carry a folder prefix such as "HomeView/", "StoreView/" or "Animation/", and others are bare
 * names. Several constant names differ from their values; for example, CNBLevelUpView holds
 * "CNBLevelUpResultView" and CNBPlayGameGuideView holds "CNBGuideView", so trace a view by its
 * value.
 */
using UnityEngine;


namespace CNBData
{
    public class FennoTroTypeConst
    {
		public const string PNBHomeView = "HomeView/PNBHomeView";
        public const string CNBGameView = "CNBGameView";
        public const string CNBUserPackageView = "CNBUserPackageView";
        public const string CNBLevelUpView = "CNBLevelUpResultView";
        public const string CNBOfflineCoinView = "CNBOfflineCoinView";
		public const string CNBContinueView = "CNBContinueView";
		/// <summary>
		/// The constant's name and its value differ here.
		/// </summary>
		public const string CNBGameOverResultView = "CNBGameResultView";
		public const string CNBScoreView = "CNBScoreView";
		public const string CNBBossHPView = "CNBBossHPView";
		public const string CNBGameTipView = "CNBGameTipView";
		public const string CNBSettingView = "CNBSettingView";
		public const string CNBUnlockMapView = "CNBUnlockMapView";
		public const string CNBPlayGameGuideView = "CNBGuideView";
		public const string PNBUpgradeGuideView = "PNBUpgradeGuideView";
		public const string CNBSpinGuideView = "CNBSpinGuideView";
		public const string CNBDoubleStatuView = "CNBDoubleStatuView";
		public const string CNBDiamondStoreView = "StoreView/CNBDiamondStoreView";
		public const string CNBInternetLoadingView = "CNBInternetLoadingView";
		public const string CNBDailyRewardView = "DailyReward/CNBDailyRewardView";
		public const string CNBDailyTasksView = "DailyTasks/CNBDailyTasksView";
		public const string CNBDailyTasksTip = "DailyTasks/CNBDailyTasksTip";
		public const string CNBDailyRewardBoxReward = "DailyReward/CNBDailyRewardBoxReward";
		public const string CNBMaskView = "CNBMaskView";
		public const string CNBStoreView = "StoreView/CNBStoreView";
        public const string CNBPauseView = "CNBPauseView";
        public const string CNBCannonGuideView = "CNBCannonGuideView";
        /// <summary>
        /// Shares its final name with CNBHomePlaneUpgradeView, but this value has no "HomeView/"
        /// prefix, so the two are distinct strings.
        /// </summary>
        public const string CNBPlaneUpgradeView = "CNBPlaneUpgradeView";
		public const string PNBMapView = "Map/PNBMapView";
		public const string PNBLeaveGameView = "PNBLeaveGameView";
		public const string PNBEnergyStoreView = "PNBEnergyStoreView";
		public const string PNBFingerUpSlowView = "PNBFingerUpSlowView";
		/// <summary>
		/// The same view name as CNBPlaneUpgradeView, but under the "HomeView/" prefix.
		/// </summary>
		public const string CNBHomePlaneUpgradeView = "HomeView/CNBPlaneUpgradeView";
		public const string CNBBtnFlashAnimation = "Animation/BtnFlashAnimation";
		public const string CNBBtnFlashNoScaleAnimation = "Animation/BtnFlashNoScaleAnimation";
		public const string CNBUpgradeTagPoint = "Animation/upgradeTagPoint";
		public const string FennoTroLoadingWidget = "Animation/FennoTroLoadingWidget";
    }
}

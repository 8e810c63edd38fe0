/*
 * String keys shared across the game: CNBGameViewConst holds prefab names passed to the TrashMan
 * pool, and CNBGameNotificationConst holds event names for NotificationCenter. A poster reaches
 * its listeners only when both use the same string, and a spawn finds its prefab only when the
 * string matches the pooled name. Changing a value here therefore changes every use at once.
 */
namespace CNBGame
{
   /// <summary>
   /// CoinCollection is the name CNBGameCoinCollectionLauncher uses to spawn each reward drop.
   /// </summary>
   public class CNBGameViewConst
   {
      /// <summary>
      /// 子弹
      /// </summary>
      public static readonly string Bullet = "CNBBullet";

      /// <summary>
      /// 飞机砖块
      /// </summary>
      public static readonly string PlaneBrick = "CNBPlaneBrick";
      /// <summary>
      /// Each numbered brick name is a separate field; PlaneBrick8 to PlaneBrick16 continue the
      /// same suffix pattern.
      /// </summary>
      public static readonly string PlaneBrick1 = "CNBPlaneBrick1";
      public static readonly string PlaneBrick2 = "CNBPlaneBrick2";
      public static readonly string PlaneBrick3 = "CNBPlaneBrick3";
      public static readonly string PlaneBrick4 = "CNBPlaneBrick4";
      public static readonly string PlaneBrick5 = "CNBPlaneBrick5";
      public static readonly string PlaneBrick6 = "CNBPlaneBrick6";
      public static readonly string PlaneBrick7 = "CNBPlaneBrick7";

      public static readonly string PlaneBrick8 = "CNBPlaneBrick8";
      public static readonly string PlaneBrick9 = "CNBPlaneBrick9";
      public static readonly string PlaneBrick10 = "CNBPlaneBrick10";
      public static readonly string PlaneBrick11 = "CNBPlaneBrick11";
      public static readonly string PlaneBrick12 = "CNBPlaneBrick12";
      public static readonly string PlaneBrick13 = "CNBPlaneBrick13";
      public static readonly string PlaneBrick14 = "CNBPlaneBrick14";
      public static readonly string PlaneBrick15 = "CNBPlaneBrick15";
      public static readonly string PlaneBrick16 = "CNBPlaneBrick16";

      /// <summary>
      /// 金币
      /// </summary>
      public static readonly string CoinCollection = "CNBGameCoinCollection";

      /// <summary>
      /// 道具
      /// </summary>
      public static readonly string GameTool = "CNBGameTool";
   
      /// <summary>
      /// 砖块粒子特效
      /// </summary>
      public static readonly string BrickSplitWhiteEffect = "CNBBrickSplitWhiteEffect";
      
      /// <summary>
      /// UpgradeEffect's value lacks the CNB prefix that the other names in this class carry, and
      /// it must be matched exactly as written.
      /// </summary>
      public static readonly string BulletHitBrickEffect = "CNBBulletHitBrickEffect";
   
      /// <summary>
      /// 升级特效
      /// </summary>
      public static readonly string UpgradeEffect = "upgradeEffect";
   }
   
   /// <summary>
   /// Each value here equals its field name, so a notification string seen at run time leads
   /// straight to its field.
   /// </summary>
   public class CNBGameNotificationConst
   {
      public static readonly string OnGameOver = "OnGameOver";
      public static readonly string OnGameStart = "OnGameStart";
      public static readonly string OnGameContinue = "OnGameContinue";

      public static readonly string OnBossShow = "OnBossShow";
      public static readonly string OnBossRealShow = "OnBossRealShow";

      public static readonly string OnResetGame = "OnResetGame";
      public static readonly string OnGamingScoreChange = "OnGamingScoreChange";

      /// <summary>
      /// Fields declared const are compile-time constants that can serve as switch case labels and
      /// attribute arguments. The static readonly ones are read at run time and cannot be used
      /// there.
      /// </summary>
      public const string OnCannonPropertyUpgrade = "OnCannonPropertyUpgrade";
      public static readonly string OnUpGradeProcessChange = "OnUpGradeProcessChange";
      
      public const string OnGetRemoteConfig = "OnGetRemoteConfig";
      public const string OnLoadingProgressChange = "OnLoadingProgressChange";
      public static readonly string OnReadyToStarGame = "OnReadyToStarGame";

      public const string OnBossHPChange = "OnBossHPChange";
      
      // 地面类型改变
      public static readonly string OnMapSkinChange = "OnMapSkinChange";
   
      // 等级进阶
      public static readonly string OnLevelUpGrade = "OnLevelUpGrade";
      public static readonly string OnGameContinueAfterLevelUp = "OnGameContinueAfterLevelUp";
      
      

      public const string OnEnterGame = "OnEnterGame";
      public const string OnShowStore = "OnShowStore";
   
      public const string OnMainTabHide = "OnMainTabHide";
      public static readonly string OnBackToMainUI = "OnBackToMainUI";

      // 加个性化礼包通知
      public const string ChangeMainTab = "ChangeMainTab";
      public static readonly string OnUserPackageShowStateChange = "OnUserPackageShowStateChange";
      public static readonly string OnUserPackageColorChange = "OnUserPackageColorChange";

      public const string OnCurMapLevelIsVisible = "OnCurMapLevelIsVisible";
      
      public const string OnRankCountDownFinish = "OnRankCountDownFinish";
      
      public const string UpgradePlaneFunction = "UpgradePlaneFunction";
      
      /// <summary>
      /// Posted by each coin drop on payout, with a Hashtable whose "AddScoreCoin" entry holds the
      /// credited value.
      /// </summary>
      public const string OnScoreCoinNumChange = "OnScoreCoinNumChange";
      
      public const string OnUpgradeWingPlane = "OnUpgradeWingPlane";

   }
   

}

using System;
using System.Collections;
using CNBData;
using CNBGame;
using CNBUtil;
using CNBWindow;
using FennoTro;
using GiftClient;
using PNBRank;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EvveRix
{
    /// <summary>
    /// The start scene's set-up. It takes the remote config, initialises the data and managers one
    /// step per frame while the loading view follows the progress, and sets the game going once
    /// the loading view has loaded the main scene.
    /// </summary>
    public class CNBGameSetUp : MonoSingleton<CNBGameSetUp>
    {
        private const string MainSceneName = "CNB_Main";

        public CNBGameModeConfig.CNBGameModeType CurGameMode
        {
            get { return CNBGameModeConfig.CNBGameModeType.Plane; }
        }

        private void Awake()
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void Start()
        {
            DoSetup();
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        /// <summary>
        /// A config already held is kept; otherwise it is fetched. Without one nothing is
        /// initialised: the loading view shows its no-network view, and dismissing that calls this
        /// again.
        /// </summary>
        public void DoSetup()
        {
            var configCache = Singleton<GiftConfigCache>.Instance;
            if (configCache.RemoteConfig == null && !configCache.LoadRemoteConfig())
            {
                PostLoadingChange(CNBLoadingViewNotificationConst.NetworkError, true);
                return;
            }
            StartCoroutine(SetUpSteps());
        }

        /// <summary>
        /// The order matters: the skin manager reads the data manager and the upgrade tables, so
        /// they come first. One step runs per frame, and the progress after the last one is 1.
        /// </summary>
        private IEnumerator SetUpSteps()
        {
            Action[] steps =
            {
                CNBGameDataSetting.Init,
                () => Singleton<CNBDataMananger>.Instance.Init(),
                () => Singleton<CNBGlobalFunctionSwitchManager>.Instance.Init(),
                () => Singleton<CNBUpgradeManager>.Instance.Init(),
                () => Singleton<CNBSkinManager>.Instance.Init(),
                () => MonoSingleton<CNBOfflineDataManager>.Instance.Init(),
                () => MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.Init(),
                () => Singleton<CNBIapStoreManager>.Instance.InitIAP(),
                () => Singleton<PNBWingPlaneManager>.Instance.InitData(),
                () => MonoSingleton<PNBRankManager>.Instance.InitRemoteConfig(),
                CNBSpriteLoadHelper.Init,
                () => Singleton<CNBEventHelper>.Instance.InitEvent(),
                CNBUpdateDataHelper.UpdateGameDay,
            };
            for (var i = 0; i < steps.Length; i++)
            {
                steps[i]();
                PostLoadingChange(CNBLoadingViewNotificationConst.Progress, (float) (i + 1) / steps.Length);
                yield return null;
            }
        }

        private void PostLoadingChange(string key, object value)
        {
            var data = new Hashtable
            {
                {key, value}
            };
            NotificationCenter.DefaultCenter.PostNotification(this, "OnLoadingProgressChange", data);
        }

        /// <summary>
        /// The main scene starts on the home view, shown in window layer 10 as on the way back
        /// from the map, with the top window ready for the dialogs above it.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != MainSceneName)
            {
                return;
            }
            MonoSingleton<CNBGameController>.Instance.LoadGame();
            Singleton<CNBTopWindow>.Instance.CreateWindow();
            WindowManager.ShowView("HomeView/PNBHomeView", 10);
        }
    }
}

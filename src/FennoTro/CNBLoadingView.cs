/*
 * Drives the loading screen. NotificationCenter progress messages set a target, Update moves the
 * bar toward it by a fixed step per frame, and the main scene loads once the bar is full. A
 * network-error message toggles the no-network window, whose hide animation triggers another setup
 * attempt after 1 s. Start sizes the background to cover the canvas at a fixed 9:16 reference.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace FennoTro
{
    /// <summary>
    /// Keys looked up in the Hashtable carried by the loading notifications.
    /// </summary>
    public class CNBLoadingViewNotificationConst
    {
        public const string Progress = "progress";
        public const string NetworkError = "NetworkError";
    }

    public class CNBLoadingView : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private RectTransform process;
        private RectTransform _canvas;
        private RectTransform background;

        private float time = 0f;
        /// <summary>
        /// Latest target from notifications, snapped to 1 at 0.9 or above, so it never exceeds 1.
        /// </summary>
        private float targetProgress = 0;
        /// <summary>
        /// Starts at 0.1 so the bar has a visible fill before any notification arrives.
        /// </summary>
        private float currentProgress = 0.1f;

        public CNBWindowBase noNetworkView;

        void Awake()
        {
            // Registers by method name; the matching RemoveObserver in OnDestroy keeps the center
            // from calling a destroyed view.
            NotificationCenter.DefaultCenter.AddObserver(this, "OnLoadingProgressChange");
            // Children are found by name, so missing "Process" or "Loading" objects throw when the
            // dictionary is indexed.
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            process = _allObjects["Process"].GetComponent<RectTransform>();
            background = _allObjects["Loading"].GetComponent<RectTransform>();
            _canvas = GetComponent<RectTransform>();

            // When the no-network window's mask finishes hiding, the window is deactivated and
            // game setup runs again 1 s later.
            noNetworkView.AfterMaskHideAnim += () =>
            {
                noNetworkView.gameObject.SetActive(false);
                MonoSingleton<DelayInvokeUtils>.Instance.DelayInvoke(() =>
                {
                    MonoSingleton<EvveRix.CNBGameSetUp>.Instance.DoSetup();
                }, 1f);
            };
        }

        void Start()
        {
            SetLoadingImgSize();
        }

        /// <summary>
        /// Cover-fits the 1080×1920 background. A canvas of 1080×1620 (ratio 1.5 &lt; 1.78) keeps
        /// the width at 1080 and height at 1920. A canvas of 1080×2340 keeps the height and widens
        /// to 1316.25.
        /// </summary>
        private void SetLoadingImgSize()
        {
            Vector2 realSize = new Vector2();
            Vector2 loadingBgSize = new Vector2(1080f, 1920f);
            Vector2 canvasSize = _canvas.sizeDelta;
            if ((loadingBgSize.y / loadingBgSize.x) > (canvasSize.y / canvasSize.x))
            {
                realSize.x = canvasSize.x;
                realSize.y = loadingBgSize.y * (realSize.x / loadingBgSize.x);
            }
            else
            {
                realSize.y = canvasSize.y;
                realSize.x = loadingBgSize.x * (realSize.y / loadingBgSize.y);
            }

            background.sizeDelta = realSize;
        }


        private void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnLoadingProgressChange");
        }


        /// <summary>
        /// A progress key takes precedence over an error key. The progress value must be a boxed
        /// float, or the cast throws. An error flag of false hides the window again.
        /// </summary>
        public void OnLoadingProgressChange(NotificationCenter.Notification notification)
        {
            var data = notification.data;
            if (data != null)
            {
                var dict = data as Hashtable;
                if (dict != null)
                {
                    if (dict.ContainsKey(CNBLoadingViewNotificationConst.Progress))
                    {
                        targetProgress = (float) dict[CNBLoadingViewNotificationConst.Progress];
                        if (targetProgress >= 0.9f)
                        {
                            targetProgress = 1.0f;
                        }
                    }
                    else if (dict.ContainsKey(CNBLoadingViewNotificationConst.NetworkError))
                    {
                        var hasError = (bool) dict[CNBLoadingViewNotificationConst.NetworkError];
                        noNetworkView.gameObject.SetActive(hasError);
                    }
                }
            }
        }

        void StartMainScene()
        {
            SceneManager.LoadScene("CNB_Main");
        }

        /// <summary>
        /// Adds 0.01 per frame, so from 0.1 a full bar takes about 90 frames regardless of frame
        /// rate. The clamp makes the equality test hit exactly 1. Because the target never exceeds
        /// 1, the scene load runs once.
        /// </summary>
        void Update()
        {
            if (currentProgress < targetProgress)
            {
                currentProgress += 0.01f;
                if (currentProgress >= 1)
                    currentProgress = 1;
                process.sizeDelta = new Vector2(currentProgress * 866f, 76f);
                if (currentProgress == 1)
                {
                    StartMainScene();
                }
            }
        }
    }
}

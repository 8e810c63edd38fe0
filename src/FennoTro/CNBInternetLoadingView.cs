/*
 * A top-window overlay that either spins a loading icon or shows a tip box with a title, text and
 * OK button. Awake finds each part by child name, hides both, and starts the spinner. Callers then
 * pick a mode: ShowLoading or JustShowLoading for the spinner alone, OpenTip to switch to the tip,
 * AutoOpenTip to show the tip after a wait, or OnNoVideo for the fixed no-video message. The OK
 * button calls Dismiss, and the mask-hide callback closes the view through CNBTopWindow.
 */
using CNBUtil;
using CNBWindow;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBInternetLoadingView : CNBWindowBase
    {
        private Dictionary<string, GameObject> _allObjects;

        private Button backBtn;
        private Transform loading;
        private Transform tipWindow;
        private Text titleText;
        private Text contentText;

        public void Init(string title, string content)
        {
            this.titleText.text = title;
            this.contentText.text = content;
        }

        private void Awake()
        {
            this.OnAwake();
            // Children are looked up by name in the collected dictionary; each of the five names
            // must be present or the indexer throws.
            this._allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
            this.backBtn = this._allObjects["okBtn"].GetComponent<Button>();
            this.loading = this._allObjects["Loading"].transform;
            this.tipWindow = this._allObjects["TipWindow"].transform;
            
            this.titleText = this._allObjects["Title"].GetComponent<Text>();
            this.contentText = this._allObjects["contentText"].GetComponent<Text>();

            this.loading.gameObject.SetActive(false);
            this.tipWindow.gameObject.SetActive(false);

            // Starts the tip window at scale 0 and sets the spinner turning a full circle per
            // second forever. SetUpdate(true) keeps it turning while Time.timeScale is zero, and
            // SetAutoKill(false) stops it from being killed automatically.
            this.tipWindow.DOScale(0, 0);
            this.loading.DOLocalRotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear)
                .SetLoops(-1).SetAutoKill(false).SetUpdate(true);

            this.AfterMaskHideAnim = delegate {
                Singleton<CNBTopWindow>.Instance.CloseView("CNBInternetLoadingView");
            };
            this.backBtn.onClick.AddListener(this.Dismiss);
        }

        public void ShowLoading()
        {
            this.loading.gameObject.SetActive(true);
        }

        public void OpenTip()
        {
            this.loading.gameObject.SetActive(false);
            this.ShowContainer();
        }

        public void AutoOpenTip(float delay = 2f)
        {
            // With a delay, the spinner shows while waiting. With 0, as OnNoVideo passes, the
            // spinner stays off and the tip is shown after the zero-length wait.
            if (delay > 0)
            {
                this.loading.gameObject.SetActive(true);
            }
            StartCoroutine(CNBCoroutineUtil.DelayAction(delay, delegate {
                Singleton<EventLogger>.Instance.LogEvent("video_not_ready", "action", "video_not_show", null);
                this.loading.gameObject.SetActive(false);

                this.ShowContainer();
            }));
        }

        public void OnNoVideo()
        {
            this.Init("OOPS!", "Video not ready.");
            Singleton<EventLogger>.Instance.LogEvent("video_not_ready", "action", "show", null);
            this.AutoOpenTip(0f);
        }

        public void JustShowLoading(float time = 2f)
        {
            this.loading.gameObject.SetActive(true);
            //视频加载延迟加载 
            StartCoroutine(CNBCoroutineUtil.DelayAction(time, delegate {
                Singleton<CNBTopWindow>.Instance.CloseView("CNBInternetLoadingView");

            }));
        }

    }
}

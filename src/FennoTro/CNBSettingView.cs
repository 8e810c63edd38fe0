/*
 * Runs the settings window: vibrate and sound toggles, purchase restore and a feedback e-mail.
 * Each toggle inverts a saved flag in CNBDataMananger and then redraws its label; the sound toggle
 * also sets HQSound's mute. Restore opens a loading view and asks GiftClient for the user's data.
 * A no-ads purchase in the reply sets isNoAds, and every result ends in a tip. Feedback builds a
 * mailto link whose subject and body are URL-escaped with spaces written as %20.
 */
using System;
using System.Collections;
using CNBGame;
using CNBUtil;
using CNBData;
using EvveRix;
using CNBWindow;
using GiftClient;
using GiftUnityNetwork;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBSettingView : CNBWindowBase
    {
        [SerializeField] private Button back;
        [SerializeField] private Button feedback;
        [SerializeField] private Button remind;
        [SerializeField] private Button restoreBtn;
        [SerializeField] private Button sound;
        [SerializeField] private Text virbrateText;
        [SerializeField] private Text soundText;

        private void Awake()
        {
            // Awake and Start hand over to the base window's OnAwake and OnStart before adding
            // this view's own setup.
            OnAwake();
        }

        private void Start()
        {
            OnStart();

            // Labels are drawn from the saved flags first. The sound call also applies the saved
            // mute state as soon as the window opens.
            OnChangeVibrateStatu();
            OnChangeSoundStatu();
            
            back.onClick.AddListener(Close);
            feedback.onClick.AddListener(SendEmail);
            remind.onClick.AddListener(() =>
            {
                Singleton<CNBDataMananger>.Instance.VibrateStatu = !Singleton<CNBDataMananger>.Instance.VibrateStatu;
                OnChangeVibrateStatu();
            });
            
            sound.onClick.AddListener(() =>
            {
                Singleton<CNBDataMananger>.Instance.SoundStatus = !Singleton<CNBDataMananger>.Instance.SoundStatus;
                OnChangeSoundStatu();
            });
            
            restoreBtn.onClick.AddListener(() =>
            {
                // The loading view doubles as the message box: Init sets a title and text, and
                // OpenTip shows it.
                var loading = Singleton<CNBTopWindow>.Instance.ShowView("CNBInternetLoadingView").GetComponent<CNBInternetLoadingView>();
                loading.GetComponent<CNBInternetLoadingView>().ShowLoading();
                GiftClient.Client.GetUserData(onSuccess =>
                {
					// A null reply counts as no purchase, so isNoAds only changes to true here and
					// is never cleared.
					if (onSuccess != null && onSuccess.is_Purchase_NoAds)
					{
						Singleton<CNBDataMananger>.Instance.isNoAds = true;
						loading.GetComponent<CNBInternetLoadingView>().Init("CONGRATULATION!", "Your purchases are restored.");
						loading.GetComponent<CNBInternetLoadingView>().OpenTip();
					}
					else
					{
						loading.GetComponent<CNBInternetLoadingView>().Init("NOTICE!", "No purchase restored.");
						loading.GetComponent<CNBInternetLoadingView>().OpenTip();
					}
                },onFail =>
                {
					// Failure code 601 shows the same "No purchase restored" notice as an empty
					// reply; any other code reports a failed restore.
					if (onFail.code == 601)
					{
						loading.GetComponent<CNBInternetLoadingView>().Init("NOTICE!", "No purchase restored.");
						loading.GetComponent<CNBInternetLoadingView>().OpenTip();
					}
					else
					{
						loading.GetComponent<CNBInternetLoadingView>().Init("OOPS!", "Restore failed.");
						loading.GetComponent<CNBInternetLoadingView>().OpenTip();
					}
                }, true);
            });
        }
        protected override void DestroyAction()
        {
            // Closes through CNBTopWindow under this window's name.
            Singleton<CNBTopWindow>.Instance.CloseView("CNBSettingView");
        }

        //展示顶部window
        private void ShowTopWindow(bool b)
        {
            // The "isShow" and "isShowCoin" flags both take the same value b.
            Hashtable value = new Hashtable() { { "isShow", b }, { "isShowCoin", b} };
            NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUserPackageShowStateChange, value);
        }

        private void OnDestroy()
        {
        }

        private void OnChangeVibrateStatu()
        {
            virbrateText.text = "Vibrate: " + ((Singleton<CNBDataMananger>.Instance.VibrateStatu)?"ON":"OFF");
        }
        
        private void OnChangeSoundStatu()
        {
            soundText.text = "Sound: " + ((Singleton<CNBDataMananger>.Instance.SoundStatus)?"ON":"OFF");
            // Mute is the inverse of the sound flag, so turning sound ON unmutes.
            HQSound.setMute(!Singleton<CNBDataMananger>.Instance.SoundStatus);
        }

        private void SendEmail()
        {
            // Uses the address from remote config when present, and the built-in address when the
            // config, its misc section or the field is null.
            string _mail_url = Singleton<GiftConfigCache>.Instance.RemoteConfig?.misc_config?.feedback_email;
            _mail_url = (_mail_url != null? _mail_url : "feedback@app.example");
            // The product name is followed directly by the version, with no separator.
            string subject = MyEscapeURL("Feedback for " + Application.productName + Application.version);
            string body = EmailBody();
            Application.OpenURL("mailto:"+_mail_url + "?subject=" + subject + "&body=" + body);
        }
		
        string EmailBody()
        {
            // An empty user id is replaced by "Anonymous".
            string _userId = ((Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id.Length > 0)? Singleton<GiftUserInfoCache>.Instance.CurrentUser.user_id : "Anonymous");
            string _device_model = SystemInfo.deviceModel;
            string _os_version = SystemInfo.operatingSystem;
            double width = Screen.currentResolution.width;
            double height = Screen.currentResolution.height;
            // The empty lines leave room for the user's message above the device details. The
            // resolution is written as width*height.
            string body = ("Please write your own message here." + "\n\n\n\n\n" + "User ID: " + _userId + "\n" + "Os version: " + _os_version + "\n" + "Device Model: " + _device_model + "\n" + "Device Resolution: " + width + "*" + height);
            return MyEscapeURL(body);
        }
		
        private string MyEscapeURL(string url)
        {
            return WWW.EscapeURL(url).Replace("+","%20");
        }
        
    }
}

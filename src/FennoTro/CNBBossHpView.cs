/*
 * A boss health bar. It first shows a blinking warning tip with a warning sound. When the boss
 * appears it switches to the bar, then scales the bar's x to the remaining health. It listens for
 * OnBossRealShow and OnBossHPChange through NotificationCenter from Start until OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBBossHPView : MonoBehaviour
    {
        public const string ShowHP = "ShowHP";
        
        [SerializeField]
        private Transform process;

        [SerializeField] 
        private GameObject processAll;

        [SerializeField] 
        private GameObject tipBg;
        
        [SerializeField]
        private Text tip;
        
        private void Start()
        {
            // The tip fades to grey and back forever until OnBossRealShow kills its tweens.
            tip.DOColor(Color.gray, 0.5f).SetLoops(-1, LoopType.Yoyo);
            
            HQSound.PlayMusic("PNBWarningAudio");

            // The warning sound is stopped after 2 real seconds.
            StartCoroutine(CNBUtil.CNBCoroutineUtil.DelayAction(2, () =>
            {
                HQSound.StopAudio("PNBWarningAudio");
            }));

            NotificationCenter.DefaultCenter.AddObserver(this,"OnBossHPChange");
            NotificationCenter.DefaultCenter.AddObserver(this,CNBGame.CNBGameNotificationConst.OnBossRealShow);
            
        }

        private void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver(this, "OnBossHPChange");
            NotificationCenter.DefaultCenter.RemoveObserver(this,CNBGame.CNBGameNotificationConst.OnBossRealShow);
        }

        public void OnBossRealShow()
        {
            // The tip's tweens are killed before it is hidden, so the endless blink stops.
            DOTween.Kill(tip,false);
            tipBg.gameObject.SetActive(false);
            processAll.SetActive(true);
            // The bar appears first and grows to full width one second later.
            StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(() =>
            {
                process.DOScale(new Vector3(1, 1, 1), 0.8f);
            }, 1.0f));
        }
        
        public void OnBossHPChange(NotificationCenter.Notification notification)
        {
            var ht = notification.data;
            if (ht != null)
            {
                // The data entry must be a boxed float, or the cast throws. It is used as the x
                // scale, so 0.25 shrinks the bar to a quarter of its width over 0.2 seconds.
                float bossHpRemainer =  (float)ht[ShowHP];
                process.DOScale(new Vector3(bossHpRemainer, 1, 1), 0.2f);
            }
        }
    }
}

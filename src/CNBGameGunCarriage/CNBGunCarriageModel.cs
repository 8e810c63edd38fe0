using System;
using System.Collections;
using System.Collections.Generic;
using CNBGame;
using CNBUtil;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBGameGunCarriage
{
    /// <summary>
    /// The craft inside prefab GunCarriageModel/CNBGunCarriageModel&lt;id&gt;. Children by name:
    /// "Body" (the Image that is tinted and blinks), "Shield" and "Fire" (shown while shielded or
    /// firing).
    /// </summary>
    public class CNBGunCarriageModel : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private Image _bodyImg;
        private GameObject _shield;
        private GameObject _fire;

        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _bodyImg = _allObjects["Body"].GetComponent<Image>();
            _shield = _allObjects["Shield"];
            _fire = _allObjects["Fire"];
        }

        public void ShowShield(bool show)
        {
            _shield.SetActive(show);
        }

        /// <summary>
        /// Shielded and blinking for AfterGameRevivalGunCarriageInvincibleTime seconds of game
        /// time, then onEnd.
        /// </summary>
        public void Invincible(Action onEnd)
        {
            StartCoroutine(InvincibleInTime(onEnd));
        }

        private IEnumerator InvincibleInTime(Action onEnd)
        {
            ShowShield(true);
            var blink = _bodyImg.DOFade(0.3f, 0.2f).SetLoops(-1, LoopType.Yoyo);
            yield return new WaitForSeconds(CNBGameDataSetting.AfterGameRevivalGunCarriageInvincibleTime);
            blink.Kill();
            ShowShield(false);
            if (onEnd != null)
            {
                onEnd();
            }
        }

        /// <summary>
        /// Otherwise the colour twinkles, as a brick's number does when hit.
        /// </summary>
        public void ChangeGunCarriageColor(Color changeColor, bool needChangeImmediately)
        {
            if (needChangeImmediately)
            {
                _bodyImg.DOKill();
                _bodyImg.color = changeColor;
            }
            else if (gameObject.activeSelf)
            {
                StartCoroutine(MonoSingleton<CNBGameController>.Instance.TargetColorTwinkle(_bodyImg, changeColor));
            }
        }

        /// <summary>
        /// A looping fire burns until StopFire; a single one goes out after one bullet's sideways
        /// move.
        /// </summary>
        public void StartFire(bool loop)
        {
            _fire.SetActive(true);
            if (!loop)
            {
                StartCoroutine(CNBCoroutineUtil.DelayAction(CNBGameDataSetting.BulletMoveXTime, StopFire));
            }
        }

        public void StopFire()
        {
            _fire.SetActive(false);
        }
    }
}

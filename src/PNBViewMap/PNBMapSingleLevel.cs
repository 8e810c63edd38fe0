/*
 * One level button on the map. SetLevelStatus sorts the level into boss or normal, and into
 * ongoing, passed or locked; from that it picks the sprite, text colour, outline, particle effect
 * and clickability. ShowAnimation later switches a slot to the ongoing look once its progress
 * animation ends. A tap opens the energy store when energy is short. Otherwise it plays a
 * transition, closes the map, sets the controller's level, and then runs the supplied callback or
 * posts enter-game notifications. While ongoing, Update posts a visibility notification only when
 * the button moves into or out of view.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using CNBGame;
using EvveRix;
using CNBUtil;
using CNBWindow;

namespace PNBViewMap
{
    public class PNBMapSingleLevel : MonoBehaviour
    {
        private const string PNBMapBossLevelOngoingSprName = "pnb_map_boss_level_ongoing";
        private const string PNBMapBossLevelLockSprName = "pnb_map_boss_level_lock";
        private const string PNBMapBossLevelPassingSprName = "pnb_map_boss_level_passing";
        private const string PNBMapNormalLevelPassingSprName = "pnb_map_normal_level_passing";
        private const string PNBMapNormalLevelLockSprName = "pnb_map_normal_level_lock";
        [SerializeField] private Text _levelNumText;
        private Image _curObjImg;
        private Button _curObjBtn;
        private bool _isBoss;
        private bool _isOngoing;
        /// <summary>
        /// Starts false, so the first frame the ongoing slot is in view posts a visible
        /// notification.
        /// </summary>
        private bool _isVisible;
        private GameObject _normalEffect;
        private GameObject _bossEffect;

        private void Awake()
        {
            // Both effects are created once for each slot and are only toggled afterwards, so
            // repeated refreshes create no new particles.
            _normalEffect = Instantiate(AssetUtils.GetParticle("Map/PNBMapNorLevelEffect"), transform);
            _bossEffect = Instantiate(AssetUtils.GetParticle("Map/PNBMapBossLevelEffect"), transform);
            _normalEffect.SetActive(false);
            _bossEffect.SetActive(false);
        }

        public void SetLevelStatus(int levelNum, bool needShowAnimation, Action OnClickLevelBtn)
        {
            // Here only multiples of five are boss levels: 10 is a boss level, 12 is not.
            _isBoss = levelNum % 5 == 0;
            // These references are fetched on every call, and ShowAnimation relies on them, so
            // SetLevelStatus must run first.
            _curObjImg = GetComponent<Image>();
            _curObjBtn = GetComponent<Button>();
            // While an animation is pending, the current level counts as neither ongoing nor
            // passed. It draws as locked and stays unclickable until ShowAnimation.
            _isOngoing = (!needShowAnimation && levelNum == MonoSingleton<CNBGameData>.Instance.GameLevel);
            var isPassed = levelNum < MonoSingleton<CNBGameData>.Instance.GameLevel;
            _normalEffect.SetActive(_isOngoing && !_isBoss);
            _bossEffect.SetActive(_isOngoing && _isBoss);
            if (_isBoss)
            {
                if (_isOngoing)
                {
                    _curObjImg.sprite = CNBSpriteLoadHelper.LoadSprite("Map", PNBMapBossLevelOngoingSprName);
                }
                else if (isPassed)
                {
                    _curObjImg.sprite = CNBSpriteLoadHelper.LoadSprite("Map", PNBMapBossLevelPassingSprName);
                }
                else
                {
                    _curObjImg.sprite = CNBSpriteLoadHelper.LoadSprite("Map", PNBMapBossLevelLockSprName);
                }
                // Boss slots show only their sprite, with no number.
                _levelNumText.gameObject.SetActive(false);
            }
            else
            {
                // The outline is cleared first so that only the ongoing normal level ends up with
                // one.
                _levelNumText.GetComponent<Outline>().enabled = false;
                if (_isOngoing)
                {
                    // An ongoing normal level reuses the passed sprite; only the yellow text and
                    // the outline set it apart.
                    _curObjImg.sprite = CNBSpriteLoadHelper.LoadSprite("Map", PNBMapNormalLevelPassingSprName);
                    _levelNumText.color = ColorUtil.HexToColor("#ffdc35");
                    _levelNumText.GetComponent<Outline>().enabled = true;
                }
                else if (isPassed)
                {
                    _curObjImg.sprite = CNBSpriteLoadHelper.LoadSprite("Map", PNBMapNormalLevelPassingSprName);
                    _levelNumText.color = ColorUtil.HexToColor("#26fdfe");
                }
                else
                {
                    _curObjImg.sprite = CNBSpriteLoadHelper.LoadSprite("Map", PNBMapNormalLevelLockSprName);
                    _levelNumText.color = ColorUtil.HexToColor("#7f7f7f");
                }
                _levelNumText.text = levelNum.ToString();
                _levelNumText.gameObject.SetActive(true);
            }
            // The sprites differ in size, so the image is resized to each sprite's native size.
            _curObjImg.SetNativeSize();
            // Slots are refreshed again with other levels, so old listeners are removed; otherwise
            // one tap would start several levels.
            _curObjBtn.onClick.RemoveAllListeners();
            _curObjBtn.onClick.AddListener(() =>
            {
                OnClickBtn(levelNum, OnClickLevelBtn);
            });
            // Locked levels cannot be tapped.
            _curObjBtn.interactable = _isOngoing || isPassed;
        }

        /// <summary>
        /// Puts the slot into the state SetLevelStatus would have drawn without animation. It turns
        /// on the effect and makes the button clickable.
        /// </summary>
        public void ShowAnimation()
        {
            if (_isBoss)
            {
                _curObjImg.sprite = CNBSpriteLoadHelper.LoadSprite("Map", PNBMapBossLevelOngoingSprName);
                _bossEffect.SetActive(true);
            }
            else
            {
                _curObjImg.sprite = CNBSpriteLoadHelper.LoadSprite("Map", PNBMapNormalLevelPassingSprName);
                _levelNumText.color = ColorUtil.HexToColor("#ffdc35");
                _levelNumText.GetComponent<Outline>().enabled = true;
                _normalEffect.SetActive(true);
            }
            _isOngoing = true;
            _curObjBtn.interactable = true;
        }

        private void OnClickBtn(int levelNum, Action OnClickLevelBtn)
        {
            // Only checks energy against the per-game cost; nothing is deducted here. The store is
            // drawn above the map through an overriding canvas sorting order of 24.
            if (Singleton<CNBDataMananger>.Instance.Vitality < CNBGameController.PNBEachGameNeedEnergy)
            {
                var view = Singleton<CNBTopWindow>.Instance.ShowView("PNBEnergyStoreView");
                view.GetComponent<Canvas>().overrideSorting = true;
                view.GetComponent<Canvas>().sortingOrder = 24;
                return;
            }
            MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
            {
                var ht = new Hashtable();
                ht.Add("show", true);
                NotificationCenter.DefaultCenter.PostNotification(this, "OnMainTabHide", ht);
                Singleton<CNBNormalWindow>.Instance.CloseView("Map/PNBMapView");
                // The level is set before the callback or the notifications, so whatever starts
                // the game reads the tapped level.
                MonoSingleton<CNBGameController>.Instance.CurrentGameLevel = levelNum;
                // When a callback is given, the user-package and OnEnterGame notifications are not
                // posted.
                if (OnClickLevelBtn != null)
                {
                    OnClickLevelBtn();
                }
                else
                {
                    var data = new Hashtable
                    {
                        {"isShowCoin", true},
                        {"isShow", true}
                    };
                    NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnUserPackageShowStateChange, data);
                    NotificationCenter.DefaultCenter.PostNotification(this, "OnEnterGame");
                }
            });
        }

        private void Update()
        {
            // Only the ongoing slot reports visibility, so the map's back-to-current button tracks
            // that one slot.
            if (_isOngoing)
            {
                var vpPos = Camera.main.WorldToViewportPoint(transform.position);
                // The 5% margin on both edges means a slot just past the edge still counts as
                // visible. Example: a viewport y of -0.1 reports hidden below the screen, and 1.1
                // reports hidden above it.
                if (vpPos.y < -0.05f)
                {
                    if (_isVisible)
                    {
                        _isVisible = false;
                        var data = new Hashtable
                        {
                            {PNBMapView.OnCurLevelIsVisible, false},
                            {PNBMapView.CurLevelIsDown, true }
                        };
                        NotificationCenter.DefaultCenter.PostNotification(this, "OnCurMapLevelIsVisible", data);
                    }
                }
                else if (vpPos.y > 1.05f)
                {
                    if (_isVisible)
                    {
                        _isVisible = false;
                        var data = new Hashtable
                        {
                            {PNBMapView.OnCurLevelIsVisible, false},
                            {PNBMapView.CurLevelIsDown, false }
                        };
                        NotificationCenter.DefaultCenter.PostNotification(this, "OnCurMapLevelIsVisible", data);
                    }
                }
                else
                {
                    // The visible message carries no direction, so the map keeps its last arrow
                    // sprite.
                    if (!_isVisible)
                    {
                        _isVisible = true;
                        var data = new Hashtable
                        {
                            {PNBMapView.OnCurLevelIsVisible, true}
                        };
                        NotificationCenter.DefaultCenter.PostNotification(this, "OnCurMapLevelIsVisible", data);
                    }
                }
            }
        }
    }
}

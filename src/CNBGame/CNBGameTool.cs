/*
 * Falling pickup that grants a timed effect when it touches the gun carriage. Launch resets the
 * reused object, picks its sprites from the prop type and sends it moving downward. Update then
 * tracks its age, and once the exit time passes it flashes for two real-time seconds and despawns.
 * Touching the carriage applies the effect through CNBTimeLimitAdditionFunctionManager and
 * despawns it, while reaching the bottom border despawns it with no effect.
 * PNBGameToolsPercentModel is a plain set of percentages, one per type.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CNBData;
using CNBUtil;

namespace CNBGame
{
    public class CNBGameTool : CNBGameBaseObject
    {
        [SerializeField] public Image image;

        [SerializeField] public Image outside;

        private Rigidbody2D _rb;

        private GamePropType itemType;

        /// <summary>
        /// UTC milliseconds at launch. Zero means the expiry check is off, either before Launch or
        /// once the flash has begun.
        /// </summary>
        private long _appearTime;

        private int _jumpTimes;

        public CNBGameTool()
        {
        }

        private void Awake()
        {
            // Awake sets the layer and object type once; Launch sets the layer again on each reuse
            // through RefreshPhysicsInfo.
            gameObject.layer = CNBGameController.CNBCollectionLayer;
            GameObjectType = CNBGameObjectType.Collection;
            _rb = GetComponent<Rigidbody2D>();
        }

        /// <summary>
        /// Must run on every spawn, because it resets the age timer, drag, gravity and velocity
        /// left from the previous use. itemType is set before RefreshUI because the sprites depend
        /// on it.
        /// </summary>
        public void Launch(GamePropType type, int gravityScale)
        {
            // A pooled pickup still spins from its last launch; that spin ends before the new one.
            outside.transform.DOKill();
            outside
                .gameObject
                .transform
                .DOLocalRotate(new Vector3(0, 0, 360), 1, RotateMode.LocalAxisAdd)
                .SetEase(Ease.Linear)
                .SetLoops(-1);
            _appearTime = TimeUtils.GetCurrentUTCMilliSeconds();
            _jumpTimes = 0;
            _rb.drag = 0;
            _rb.gravityScale = gravityScale;
            itemType = type;
            RefreshPhysicsInfo();
            RefreshUI();
            // Starts the pickup moving straight down at 10 units per second; gravityScale then
            // accelerates it from there.
            _rb.velocity = new Vector2(0, -10);
        }

        private void RefreshPhysicsInfo()
        {
            //layer
            gameObject.layer = CNBGameController.CNBCollectionLayer;
        }

        private void RefreshUI()
        {
            // Buff types get the buff frame, while ReducePlaneSpeed, AddBrickSize and
            // AddBrickSpeed get the debuff frame. A type not listed keeps the sprites from the
            // previous use.
            switch (itemType)
            {
                case GamePropType.Coins:
                    image.sprite = CNBSpriteLoadHelper.LoadSprite("Game", "cnb_gametool_icon_coins");
                    SetOutsideImg(false);
                    break;
                case GamePropType.FireSpeed:
                    image.sprite = CNBSpriteLoadHelper.LoadSprite("Game", "cnb_gametool_icon_fire");
                    SetOutsideImg(false);
                    break;
                case GamePropType.Power:
                    image.sprite = CNBSpriteLoadHelper.LoadSprite("Game", "cnb_gametool_icon_power");
                    SetOutsideImg(false);
                    break;
                case GamePropType.ReduceBrickSpeed:
                    image.sprite = CNBSpriteLoadHelper.LoadSprite("Game", "cnb_gametool_icon_reduceBrickSpeed");
                    SetOutsideImg(false);
                    break;
                case GamePropType.ReducePlaneSpeed:
                    image.sprite = CNBSpriteLoadHelper.LoadSprite("Game", "cnb_gametool_icon_reducePlaneSpeed");
                    SetOutsideImg(true);
                    break;
                case GamePropType.AddBrickSize:
                    image.sprite = CNBSpriteLoadHelper.LoadSprite("Game", "cnb_gametool_icon_addBrickSize");
                    SetOutsideImg(true);
                    break;
                case GamePropType.AddBrickSpeed:
                    image.sprite = CNBSpriteLoadHelper.LoadSprite("Game", "cnb_gametool_icon_addBrickSpeed");
                    SetOutsideImg(true);
                    break;
            }
        }

        private void Update()
        {
            //当出现时间超过n秒进入销毁判定
            if (_appearTime != 0 &&
                TimeUtils.GetCurrentUTCMilliSeconds() - _appearTime >=
                CNBGameDataSetting.CoinCollectionExitTime * 1000)
            {
                // Zeroed first so the flash starts only once. With an exit time of 5, a pickup
                // launched at t ms starts flashing on the first frame at or after t + 5000.
                _appearTime = 0;
                StartCoroutine(CoinImageFlash(image, () =>
                {
                    TrashMan.despawn(gameObject);
                }));
            }
        }

        private System.Collections.IEnumerator CoinImageFlash(Graphic target, System.Action end)
        {
            // Eight yoyo loops of 0.25 s take 2 s and, being an even count, end back at the
            // starting alpha. The realtime wait below matches that length and ignores timeScale.
            target.DOFade(0, 0.25f).SetLoops(8, LoopType.Yoyo).SetEase(Ease.InQuint);

            yield return new WaitForSecondsRealtime(2f);

            // Alpha is forced back to 1 so the pickup is fully visible the next time it is
            // launched.
            target.DOFade(1, 0);

            if (end != null)
            {
                end();
            }
        }

        //检测碰撞
        private void OnCollisionEnter2D(Collision2D other)
        {
            // Both type checks run on the same contact, and objects without a CNBGameBaseObject
            // are ignored.
            CNBGameBaseObject otherObject = other.gameObject.GetComponent<CNBGameBaseObject>();
            if (otherObject != null)
            {
                if (otherObject.GameObjectType == CNBGameObjectType.GunCarriage)
                {
                    AddItem();
                }

                if (otherObject.GameObjectType == CNBGameObjectType.Border)
                {
                    CNBBorder border = otherObject as CNBBorder;

                    if (border != null)
                    {
                        if (border.BorderType == CNBBorderType.Bottom)
                        {
                            // Reaching the bottom border removes the pickup without applying any
                            // effect.
                            TrashMan.despawn(gameObject);
                        }
                    }
                }
            }
        }

        private void AddItem()
        {
            // Each type passes 0.09 to its matching effect; 9 / 100f is a float division, whereas
            // 9 / 100 would be the integer 0. The last argument says whether the game was in the
            // Gaming state at pickup.
            switch (itemType)
            {
                case GamePropType.FireSpeed:
                    CNBTimeLimitAdditionFunctionManager.Instance
                        .AddAdditionFunctionTime(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed,
                            9 / 100f, CNBGameController.Instance.CurGameStatus == CNBGameStatus.Gaming);
                    break;
                case GamePropType.Coins:
                    CNBTimeLimitAdditionFunctionManager.Instance
                        .AddAdditionFunctionTime(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins,
                            9 / 100f, CNBGameController.Instance.CurGameStatus == CNBGameStatus.Gaming);
                    break;
                case GamePropType.Power:
                    CNBTimeLimitAdditionFunctionManager.Instance
                        .AddAdditionFunctionTime(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Power,
                            9 / 100f, CNBGameController.Instance.CurGameStatus == CNBGameStatus.Gaming);
                    break;
                case GamePropType.ReduceBrickSpeed:
                    CNBTimeLimitAdditionFunctionManager.Instance
                        .AddAdditionFunctionTime(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.ReduceBrickSpeed,
                            9 / 100f, CNBGameController.Instance.CurGameStatus == CNBGameStatus.Gaming);
                    break;
                case GamePropType.ReducePlaneSpeed:
                    CNBTimeLimitAdditionFunctionManager.Instance
                        .AddAdditionFunctionTime(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.ReducePlaneSpeed,
                            9 / 100f, CNBGameController.Instance.CurGameStatus == CNBGameStatus.Gaming);
                    break;
                case GamePropType.AddBrickSize:
                    CNBTimeLimitAdditionFunctionManager.Instance
                        .AddAdditionFunctionTime(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.AddBrickSize,
                            9 / 100f, CNBGameController.Instance.CurGameStatus == CNBGameStatus.Gaming);
                    break;
                case GamePropType.AddBrickSpeed:
                    CNBTimeLimitAdditionFunctionManager.Instance
                        .AddAdditionFunctionTime(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.AddBrickSpeed,
                            9 / 100f, CNBGameController.Instance.CurGameStatus == CNBGameStatus.Gaming);
                    break;
            }

            DOTween.Kill(outside);
            // The pickup is despawned whatever its type, including a type the switch does not
            // list.
            TrashMan.despawn(gameObject);
        }

        private void SetOutsideImg(bool isDebuff)
        {
            outside.sprite =
                CNBSpriteLoadHelper.LoadSprite("Game",
                    isDebuff ? "cnb_gametool_debuff_outside" : "cnb_gametool_buff_outside");
        }
    }

    /// <summary>
    /// Plain holder of one percentage per pickup type; nothing in it computes or checks the values.
    /// </summary>
    public class PNBGameToolsPercentModel
    {
        public float FireSpeedPercent;
        public float CoinPercent;
        public float PowerPercent;
        public float ReducePlaneSpeedPercent;
        public float ReduceBrickSpeedPercent;
        public float AddBrickSpeedPercent;
        public float AddBrickSizePercent;
    }
}

/*
 * Runs a drifting number brick: it moves by _curSpeed on every physics step, loses its number to
 * bullets and wing-plane bullets, bounces off other bricks and the borders, and despawns through
 * TrashMan once the number reaches zero. Launch resets number, color, size, spin and speed from
 * the brick info and the current boost factors, and ChangeAdditionFunction rescales speed and
 * scale when a boost starts or ends. Each hit goes through ChangeNumber for score and upgrade
 * progress, then OnReduceBrickScore updates text and color, checks for despawn and plays a scale
 * pulse. Bullet-type hits also halve the speed until no hit has landed for over 200 ms.
 */
using System;
using System.Collections;
using CNBData;
using EvveRix;
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using TapticPlugin;
using UnityEngine.UI;

namespace CNBGame
{
    public class CNBPlaneBrick : CNBBrickBase
    {
        /// <summary>
        /// Child objects gathered in Awake and looked up by key; BaseImage and Number must exist,
        /// while Frame is optional.
        /// </summary>
        public Dictionary<string, GameObject> _allObjects;
        /// <summary>
        /// Raised with the new hex color string, only when RefreshBrickColor moves the brick to a
        /// different color.
        /// </summary>
        public Action<string> OnRefreshBrickColor;
        protected Image _baseImg;
        /// <summary>
        /// Stays null without a Frame child, yet RefreshBrickColor colors it for every type 16
        /// brick, so those bricks need one.
        /// </summary>
        protected Image _frameImg;
        protected Text _numberText;
        [HideInInspector] public bool HasCheckGuide;
        /// <summary>
        /// UTC milliseconds of the last bullet hit; NormalSlowDown and RestoreSpeed both measure a
        /// 200 ms quiet window from it.
        /// </summary>
        private long lastAttackTime;
        /// <summary>
        /// Non-null while a halved speed is waiting to be restored; it blocks a second halving and
        /// tells brick-to-brick pushes to stay halved.
        /// </summary>
        protected Coroutine attackCoroutine;
        /// <summary>
        /// Base scale including the size boost; the hit pulse returns to it and
        /// ChangeAdditionFunction updates it.
        /// </summary>
        private Vector3 _curScale;
        /// <summary>
        /// Hex string of the color last applied, null until the first refresh, used to skip repeat
        /// updates.
        /// </summary>
        private string _curBrickColor;
        /// <summary>
        /// Velocity applied in FixedUpdate at one hundredth per step, so (200, 0) moves 2 units per
        /// physics step; zero also makes ChangeAdditionFunction do nothing.
        /// </summary>
        private Vector2 _curSpeed;
        /// <summary>
        /// Layer restored once OverLookGravityInTime lets the brick leave the top brick layer.
        /// </summary>
        private int curBrickLayer = CNBGameController.CNBBrickLayer;
        /// <summary>
        /// Each of these three is the boost factor currently baked into _curSpeed or _curScale,
        /// with 1 meaning none.
        /// </summary>
        private float _addSpeed = 1f;
        private float _reduceSpeed = 1f;
        private float _addBrickSize = 1f;
        /// <summary>
        /// The running hit pulse, kept so a new hit or a relaunch can kill it first.
        /// </summary>
        private Sequence _hitSequence;

        protected void Awake()
        {
            GameObjectType = CNBGameObjectType.Brick;
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _baseImg = _allObjects["BaseImage"].GetComponent<Image>();
            if (_allObjects.ContainsKey("Frame"))
            {
                _frameImg = _allObjects["Frame"].GetComponent<Image>();
            }
            _numberText = _allObjects["Number"].GetComponent<Text>();
            // Subscribed for the brick's lifetime and removed in OnDestroy, so the manager does
            // not keep calling a destroyed brick.
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
        }

        protected void OnDestroy()
        {
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
        }

        protected void OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            ChangeAdditionFunction(type);
        }

        protected void OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            ChangeAdditionFunction(type);
        }

        /// <summary>
        /// Called for both start and finish: it reads the manager's current factor for the type and
        /// compares it with the stored one to apply or undo the change. For AddBrickSpeed going
        /// from 1 to 1.5 the speed is multiplied by 1.5, and going from 1.5 back to 1 it is divided
        /// by 1.5, restoring it. The arithmetic lands back on the exact original value only when
        /// one side of each change is 1.
        /// </summary>
        protected void ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            // A still brick skips the update, leaving its stored factors as they were; Launch
            // reads fresh ones.
            if (_curSpeed == Vector2.zero)
            {
                return;
            }
            switch (type)
            {
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.ReduceBrickSpeed:
                    var reduceSpeed = _reduceSpeed;
                    _reduceSpeed = CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.ReduceBrickSpeed);
                    if (reduceSpeed > _reduceSpeed)
                    {
                        _curSpeed *= _reduceSpeed;
                    }
                    else if (reduceSpeed < _reduceSpeed)
                    {
                        _curSpeed /= reduceSpeed;
                    }
                    break;
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.AddBrickSpeed:
                    var addSpeed = _addSpeed;
                    _addSpeed = CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.AddBrickSpeed);
                    if (addSpeed > _addSpeed)
                    {
                        _curSpeed /= addSpeed;
                    }
                    else if (addSpeed < _addSpeed)
                    {
                        _curSpeed *= _addSpeed;
                    }
                    break;
                case CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.AddBrickSize:
                    var addBrickSize = _addBrickSize;
                    _addBrickSize = CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.AddBrickSize);
                    if (addBrickSize > _addBrickSize)
                    {
                        // Size changes scale the current transform scale, and _curScale follows so
                        // later hit pulses return to the new size.
                        _curScale = transform.localScale / addBrickSize;
                        transform.localScale = _curScale;
                    }
                    else if (addBrickSize < _addBrickSize)
                    {
                        _curScale = transform.localScale * _addBrickSize;
                        transform.localScale = _curScale;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Despawns the brick and returns true once its number is zero or below; otherwise returns
        /// false and changes nothing.
        /// </summary>
        protected override bool CheckSplit(long attackIndex)
        {
            if (_curNumber <= 0)
            {
                // Clears the pending speed restore and the spin so neither carries over into the
                // next Launch.
                if (attackCoroutine != null)
                {
                    StopCoroutine(attackCoroutine);
                    attackCoroutine = null;
                }
                _baseImg.transform.DOKill(false);
                // Stores the finishing hit's index; id 5 wing bullets pass their creation time
                // here, and OnTriggerEnter2D skips such a bullet when this already equals it.
                CurBrickInfo.AttackIndex = attackIndex;
                TrashMan.despawn(gameObject);
                // Light haptic feedback only when the vibration setting is on.
                if (CNBDataMananger.Instance.VibrateStatu)
                {
                    TapticManager.Impact(ImpactFeedback.Light);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The number and info must be set before the color and text refresh, which read them.
        /// </summary>
        public override void Launch(CNBBrickBaseInfo info, Vector2 initialSpeed)
        {
            // Re-read each launch so the layer OverLookGravityInTime restores matches the
            // controller's current value.
            curBrickLayer = CNBGameController.CNBBrickLayer;
            _curNumber = info.InitialNumber;
            CurBrickInfo = info;
            RefreshBrickColor();
            RefreshBrickUI();
            // Keeps the brick on the top brick layer until it is inside the screen band.
            StartCoroutine(OverLookGravityInTime());
            _addSpeed = CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.AddBrickSpeed);
            _reduceSpeed = CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.ReduceBrickSpeed);
            _addBrickSize = CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.AddBrickSize);
            // Boost factors are applied once here; ChangeAdditionFunction applies later changes
            // relative to these values.
            _curSpeed = initialSpeed * _reduceSpeed * _addSpeed;
            // BrickSizeNum is divided by 100: 120 with a size factor of 1.5 gives a scale of 1.2 ×
            // 1.5 = 1.8.
            _curScale = Vector2.one * (CurBrickInfo.BrickSizeNum / 100f) * _addBrickSize;
            // A hit pulse still running from before the despawn would scale it back to its old size.
            _hitSequence.Kill();
            transform.localScale = _curScale;
            // A brick cleared with the scene comes back with neither its old spin nor a pending
            // speed restore.
            _baseImg.transform.DOKill(false);
            attackCoroutine = null;
            // Spins the base image a full turn in a random direction every 5 to 10 seconds, adding
            // rotation forever until CheckSplit or the next Launch kills it.
            int angle = UnityEngine.Random.Range(0, 2) == 0 ? 360 : -360;
            var time = UnityEngine.Random.Range(5f, 10f);
            _baseImg.transform.DORotate(new Vector3(0f, 0f, angle), time, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);
        }

        public override void Split()
        {
            
        }

        ////只改编数字的颜色
        public override void ChangeNumberColor(Color changeColor, bool
            needChangeImmediately = true)
        {
            // With needChangeImmediately the color is set at once after killing tweens on the
            // text, so none can overwrite it; otherwise TargetColorTwinkle runs as a coroutine of
            // this brick, only while active, because Unity cannot start a coroutine on an inactive
            // object.
            if (needChangeImmediately)
            {
                _numberText.DOKill();
                _numberText.color = changeColor;
            }
            else
            {
                if (gameObject.activeSelf)
                {
                    StartCoroutine(MonoSingleton<CNBGameController>.Instance.TargetColorTwinkle(_numberText,
                        changeColor, 0.18f, 5));
                }
            }
        }

        //防止弹出屏幕
        private IEnumerator OverLookGravityInTime(bool isLoop = false)
        {
            // Uses the top brick layer while |y| is at or beyond (screen height - brick size - 10)
            // / 2; with height 1920 and size 120 that is 895, so a brick at y = 950 waits until it
            // drifts under 895 before returning to curBrickLayer.
            gameObject.layer = CNBGameController.CNBTopBrickLayer;
            while (Mathf.Abs(transform.localPosition.y) >= (CNBGameDataSetting.ScreenBorderSize.y - CurBrickInfo.BrickSizeNum -10) / 2)
            {
                yield return null;
            }
            gameObject.layer = curBrickLayer;
        }

        /// <summary>
        /// Sets the text and color, then resets the number color to the normal color at once.
        /// </summary>
        protected void RefreshBrickUI()
        {
            ShowBrickScore();
            RefreshBrickColor();
            ChangeNumberColor(CNBGameDataSetting.AfterBrickHitGunCarriageNormalColor);
        }

        protected void ShowBrickScore()
        {
            RefreshBrickColor();
            _numberText.text = CNBDataMananger.DoubleNumberFormat(_curNumber, false);
        }

        //子弹造成伤害
        private void ChangeNumber(CNBGameBaseObject cnbGameBaseObject,PNBWingPlaneBulletBase bulletBase = null)
        {
            // A brick already at zero takes no further score or damage.
            if (_curNumber > 0)
            {
                //大招伤害数值影响
                if (bulletBase != null)
                {
                    double bulletBaseProperty = bulletBase.PowerProperty;
                    bulletBaseProperty = _curNumber - bulletBaseProperty < 0 ? _curNumber : bulletBaseProperty; //子弹伤害和砖块血量至少应该相等
                    MonoSingleton<CNBGameController>.Instance.ChangeUpGradeProcess(bulletBaseProperty);
                    MonoSingleton<CNBGameController>.Instance.AddScore(bulletBaseProperty);
                    // The wing bullet loses life by the brick's number before the hit, not by the
                    // capped damage.
                    bulletBase.ReduceLife(_curNumber); //僚机子弹会影响砖块血量
                    _curNumber -= bulletBaseProperty;
                }
                else
                {
                    // Plain bullets deal the game's current fire power and spawn a hit effect from
                    // the bullet's and brick's positions.
                    double curPower = MonoSingleton<CNBData.CNBGameData>.Instance.GetGamingCurFirePower();
                    curPower = _curNumber - curPower < 0 ? _curNumber : curPower; //子弹伤害和砖块血量至少应该相等
                    MonoSingleton<CNBGameController>.Instance.ChangeUpGradeProcess(curPower);
                    MonoSingleton<CNBGameController>.Instance.AddScore(curPower);
                    _curNumber -= curPower;
                    MonoSingleton<CNBBulletHitBrickEffectLauncher>.Instance.
                        LaunchBulletHitBrickEffect(cnbGameBaseObject.transform.ConvertRectTransform().
                                anchoredPosition, transform.ConvertRectTransform().anchoredPosition, CurBrickInfo.BrickSize);
                }
                ShowBrickScore();
                // The boss HP bar shows the boss brick's remaining share of its number.
                if (CurBrickInfo == Singleton<PNBLevelValueManager>.Instance.GetBossBrickInfo())
                {
                    // For example, 250 left of 1000 posts 0.25.
                    NotificationCenter.DefaultCenter.PostNotification(this, CNBGameNotificationConst.OnBossHPChange, new Hashtable {{FennoTro.CNBBossHPView.ShowHP, (float) (_curNumber / CurBrickInfo.InitialNumber)}});
                }
            }
        }

        /// <summary>
        /// Walks BricksColorChangeLimit and uses the first index whose limit exceeds the number;
        /// with limits {10, 100, 1000}, a number of 55 picks index 1. A number at or above every
        /// limit changes nothing. Type 16 bricks take the diamond list and also color the frame.
        /// </summary>
        protected void RefreshBrickColor()
        {
            for (int i = 0; i < MonoSingleton<CNBBrickLauncher>.Instance.BricksColorChangeLimit.Length; i++)
            {
                if (_curNumber < MonoSingleton<CNBBrickLauncher>.Instance.BricksColorChangeLimit[i])
                {
                    var changeColor = CurBrickInfo.BrickType == 16
                        ? MonoSingleton<CNBBrickLauncher>.Instance.BrickDiamondColorList[i]
                        : MonoSingleton<CNBBrickLauncher>.Instance.BrickColorList[i];
                    // An unchanged color returns early, so the images and OnRefreshBrickColor are
                    // touched only on a real change.
                    if (_curBrickColor != null && _curBrickColor == changeColor)
                    {
                        return;
                    }
                    _curBrickColor = changeColor;
                    _baseImg.color = ColorUtil.HexToColor(_curBrickColor);
                    if (CurBrickInfo.BrickType == 16)
                    {
                        _frameImg.color =
                            ColorUtil.HexToColor(
                                MonoSingleton<CNBBrickLauncher>.Instance.BrickDiamondBlurColorList[i]);
                    }
                    if (OnRefreshBrickColor != null)
                    {
                        OnRefreshBrickColor(_curBrickColor);
                    }
                    return;
                }
            }
        }
        
        //点击砖块对应的效果
        private void HitBrickAni()
        {
            // Pulses from the base scale x: grow by HitBrickChangeSize, shrink to the same amount
            // below, then return to _curScale, taking 1, 2 and 1 times HitBrickChangeSizeTime; 1.2
            // with a change of 0.1 goes 1.3, 1.1, 1.2.
            var scale = _curScale.x;
            // Killing the previous pulse stops two pulses fighting over the scale; the new one
            // starts from wherever the old one stopped.
            _hitSequence.Kill();
            _hitSequence = DOTween.Sequence().Append(
                    transform.DOScale(Vector3.one * (scale + CNBGameDataSetting.HitBrickChangeSize),
                        CNBGameDataSetting.HitBrickChangeSizeTime))
                .Append(transform.DOScale(Vector3.one *
                                          (scale - CNBGameDataSetting.HitBrickChangeSize),
                    CNBGameDataSetting.HitBrickChangeSizeTime * 2))
                .Append(transform.DOScale(_curScale,
                    CNBGameDataSetting.HitBrickChangeSizeTime)).SetAutoKill();
        }

        /// <summary>
        /// Halves the speed only when no restore is pending, the last hit is over 200 ms old and
        /// the object is active, since StartCoroutine needs an active object. Because the caller
        /// stamps lastAttackTime after this, a steady stream of hits under 200 ms apart halves the
        /// speed once and keeps it halved.
        /// </summary>
        private void NormalSlowDown()
        {
            if (attackCoroutine == null &&
                TimeUtils.GetCurrentUTCMilliSeconds() - lastAttackTime > 200 &&
                gameObject.activeSelf)
            {
                _curSpeed = _curSpeed / 2;
                attackCoroutine = StartCoroutine(RestoreSpeed());
            }
        }

        /// <summary>
        /// Checks every 0.2 s and doubles the speed once over 200 ms have passed since the last
        /// hit; speed changes made meanwhile by boosts or borders are doubled as well.
        /// </summary>
        private IEnumerator RestoreSpeed()
        {
            while (true)
            {
                yield return new WaitForSeconds(0.2f);
                if (TimeUtils.GetCurrentUTCMilliSeconds() - lastAttackTime > 200)
                {
                    _curSpeed = _curSpeed * 2;
                    break;
                }
            }
            // Clearing the handle lets the next hit slow the brick again.
            attackCoroutine = null;
        }

        /// <summary>
        /// Runs after each hit: text and color first, then the zero check, then the pulse.
        /// </summary>
        private void OnReduceBrickScore(long attackIndex)
        {
            ShowBrickScore();
            CheckSplit(attackIndex);
            HitBrickAni();
        }

        /// <summary>
        /// Moves one hundredth of _curSpeed per physics step along the brick's own axes.
        /// </summary>
        private void FixedUpdate()
        {
            transform.Translate(_curSpeed * 0.01f);
        }

        //子弹射入砖块扣血
        public void OnTriggerEnter2D(Collider2D other)
        {
            // Wing-plane bullets that arrive as triggers are handled here, and only while the game
            // status is Gaming.
            var wingBullet = other.gameObject.GetComponent<PNBWingPlaneBulletBase>();
            if (wingBullet != null && wingBullet.GameObjectType == CNBGameObjectType.WingPlaneBullet)
            {
                if (MonoSingleton<CNBGameController>.Instance.CurGameStatus != CNBGameStatus.Gaming)
                {
                    return;
                }
                var bulletId = wingBullet.CurBulletId;
                // Bullet ids 1 and 7 also bounce the brick: x keeps its sign if the brick is right
                // of the bullet and flips otherwise, and y points down at or above
                // ScreenBorderSize.y / 2 - 100 (860 for a height of 1920) and up below it.
                if (bulletId == 1 || bulletId == 7)
                {
                    _curSpeed = new Vector2(transform.position.x - other.gameObject.transform.position.x > 0
                            ? _curSpeed.x
                            : -_curSpeed.x,
                        transform.localPosition.y >= CNBGameDataSetting.ScreenBorderSize.y / 2 - 100
                            ? -Mathf.Abs(_curSpeed.y)
                            : Mathf.Abs(_curSpeed.y));
                    ChangeNumber(null, wingBullet);
                    OnReduceBrickScore(0);
                }
                else if (bulletId == 5)
                {
                    // An id 5 bullet whose creation time already equals the brick info's
                    // AttackIndex does nothing.
                    if (CurBrickInfo.AttackIndex != wingBullet.CurCreatTime)
                    {
                        ChangeNumber(null, wingBullet);
                        OnReduceBrickScore(wingBullet.CurCreatTime);
                    }
                }
                else
                {
                    ChangeNumber(null, wingBullet);
                    OnReduceBrickScore(0); //三发子弹每发都对砖块造成伤害
                }
            }
        }

        /// <summary>
        /// Handles solid contacts, checked in order: other bricks, bullets, the gun carriage,
        /// wing-plane bullets, then borders; anything without a CNBGameBaseObject is ignored.
        /// </summary>
        public void OnCollisionEnter2D(Collision2D other)
        {
            var collisionObject = other.gameObject.GetComponent<CNBGameBaseObject>();
            if (collisionObject == null)
            {
                return;
            }
            //碰撞到其他砖块
            if (other.gameObject.layer == CNBGameController.CNBCollisionBrickLayer && gameObject.layer == CNBGameController.CNBCollisionBrickLayer)
            {
                var otherPosition = other.transform.localPosition;
                var curPosition = transform.localPosition;
                // Sends the brick straight away from the other one at the size's max speed; if the
                // vertical part is under a quarter of it, it becomes 2/5 of max in the same
                // vertical direction, with zero counting as down. Max 200 with the other brick
                // directly to the right gives (-200, -80).
                Vector2 changeDirection = new Vector2(otherPosition.x - curPosition.x, otherPosition.y - curPosition.y);
                var maxSpeed = CNBGameDataSetting.GetSinglePlaneBrickSpeedBySize(CurBrickInfo.BrickSize);
                Vector2 changeCurSpeed = -changeDirection.normalized * maxSpeed;
                if (Mathf.Abs(changeCurSpeed.y) < maxSpeed / 4f)
                {
                    changeCurSpeed.y = changeCurSpeed.y > 0 ? maxSpeed * 2 / 5f : -maxSpeed * 2 / 5f;
                }

                // The push replaces the old speed, with the active boost factors applied.
                _curSpeed = changeCurSpeed * _addSpeed * _reduceSpeed;
                // While a hit slowdown is pending the push stays halved, as the restore doubles it.
                if (attackCoroutine != null)
                {
                    _curSpeed /= 2;
                }
            }
            else if (collisionObject.GameObjectType == CNBGameObjectType.Bullet)
            {
                if (MonoSingleton<CNBGameController>.Instance.CurGameStatus != CNBGameStatus.Gaming)
                {
                    return;
                }
                ChangeNumber(collisionObject);
                OnReduceBrickScore(0);
                MonoSingleton<CNBGameCoinCollectionLauncher>.Instance.CheckCoinTool(GetComponent<RectTransform>().anchoredPosition);
                NormalSlowDown();
                // Stamped after the damage and the slowdown, for the slowdown timing.
                lastAttackTime = TimeUtils.GetCurrentUTCMilliSeconds();
            }
            else if (collisionObject.GameObjectType == CNBGameObjectType.GunCarriage)
            {
                // Touching the gun carriage moves it to its invincible layer and calls
                // Show(false); the brick itself is left unchanged.
                MonoSingleton<CNBGunCarriage>.Instance.ChangeLayer(CNBGameController.CNBGunCarriageInvincibleLayer);
                MonoSingleton<CNBGunCarriage>.Instance.Show(false);
            }
            else if (collisionObject.GameObjectType == CNBGameObjectType.WingPlaneBullet)
            {
                if (MonoSingleton<CNBGameController>.Instance.CurGameStatus != CNBGameStatus.Gaming)
                {
                    return;
                }
                // Same bounce rule as ids 1 and 7 in OnTriggerEnter2D.
                _curSpeed = new Vector2(transform.position.x - other.gameObject.transform.position.x > 0
                        ? _curSpeed.x
                        : -_curSpeed.x,
                    transform.localPosition.y >= CNBGameDataSetting.ScreenBorderSize.y / 2 - 100
                        ? -Mathf.Abs(_curSpeed.y)
                        : Mathf.Abs(_curSpeed.y));
                ChangeNumber(collisionObject);
                OnReduceBrickScore(0);
            }
            else
            {
                var border = collisionObject as CNBBorder;
                if (border)
                {
                    if (border.BorderType == CNBBorderType.Bottom)
                    {
                        // Placing y at size / 2 + height / 2 (1020 for size 120 and height 1920)
                        // puts the brick outside the band OverLookGravityInTime checks, so the
                        // restarted coroutine keeps it on the top layer until it comes back
                        // inside.
                        transform.localPosition =
                            new Vector3(transform.localPosition.x,
                                CurBrickInfo.BrickSizeNum / 2f +
                                CNBGameDataSetting.ScreenBorderSize.y / 2); //一碰到地面就往上移动 防止边缘推拉太久卡屏幕边缘
                        StartCoroutine(OverLookGravityInTime(true));
                    }
                    else if (border.BorderType == CNBBorderType.Top)
                    {
                        // Flips only upward motion, so a brick already heading down is not sent
                        // back up.
                        if (_curSpeed.y >= 0)
                        {
                            _curSpeed = new Vector2(_curSpeed.x, -_curSpeed.y);
                        }
                    }
                    else if (border.BorderType == CNBBorderType.Left)
                    {
                        // Left and right force the x direction away from the border rather than
                        // flipping it, so repeated contacts cannot turn it back toward the border.
                        _curSpeed = new Vector2(Mathf.Abs(_curSpeed.x), _curSpeed.y);
                    }
                    else if (border.BorderType == CNBBorderType.Right)
                    {
                        _curSpeed = new Vector2(-Mathf.Abs(_curSpeed.x), _curSpeed.y);
                    }
                }
            }
        }

        private void OnCollisionExit2D(Collision2D other)
        {
            // Repeats the top border rule when contact ends, catching a brick whose y speed turned
            // upward while it was touching.
            var otherObject = other.gameObject.GetComponent<CNBGameBaseObject>();
            var border = otherObject as CNBBorder;
            if (border == null)
            {
                return;
            }
            if (border.BorderType == CNBBorderType.Top)
            {
                if (_curSpeed.y >= 0)
                {
                    _curSpeed = new Vector2(_curSpeed.x, -_curSpeed.y);
                }
            }
        }

        private IEnumerator DelayAction(Action action)
        {
            // Waits one frame, then invokes the action if there is one.
            yield return 0;
            if (action != null)
            {
                action();
            }
        }
    }
}

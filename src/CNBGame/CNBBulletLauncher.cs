/*
 * Fires the player's bullets while a finger is held down and the game is in the Gaming state.
 * Finger events switch firing on and off. FixedUpdate counts fixed steps and, at each launch
 * interval, fires a spread of bullets whose total ramps up to the current fire speed and is split
 * evenly over a set number of volleys. Timed bonuses from CNBTimeLimitAdditionFunctionManager
 * arrive as events: fire-speed bonuses reload the rate figures from CNBGameData, and power or coin
 * bonuses swap the bullet sprite.
 */
using CNBData;
using CNBUtil;
using UnityEngine;


namespace CNBGame
{
    public class CNBBulletLauncher : MonoSingleton<CNBBulletLauncher>
    {
        /// <summary>
        /// Sideways spacing between neighbouring bullets in one volley.
        /// </summary>
        public const float BulletWidth = 27f;

        /// <summary>
        /// Ramped rate: grows by a tenth of the full fire speed at each launch and is capped at it.
        /// </summary>
        public int CurRealFireSpeed = 0;

        private int _curFireSpeed = 0;
        
        /// <summary>
        /// Volleys per cycle; it also sets the launch interval, since 60 is divided by it.
        /// </summary>
        private int _curBulletTimes = 0;

        /// <summary>
        /// This and _extraBulletCount count the ordinary and the one-larger volleys fired so far in
        /// the current cycle.
        /// </summary>
        private int _bulletCount = 0;

        private int _extraBulletCount = 0;
        
        private int _launchIntervalCount = 0;
        
        private int _launchInterval = 0;

        private bool _inFire = false;

        private Sprite _bulletSkin;
        
        
        private Sprite _normalSkin;
        
        private Sprite _coinSkin;
        
        private Sprite _powerSkin;
        
        private Sprite _coinPowerSkin;
        
        
        void Awake()
        {
            instance = this;

            gameObject.AddComponent<FingerUpDetector>().MessageTarget = this.gameObject;
            gameObject.AddComponent<FingerDownDetector>().MessageTarget = this.gameObject;

            _normalSkin = CNBSpriteLoadHelper.LoadSprite("Bullet", "cnb_bullet_white330");
            _coinSkin = CNBSpriteLoadHelper.LoadSprite("Bullet", "cnb_bullet_coin");
            _powerSkin = CNBSpriteLoadHelper.LoadSprite("Bullet", "cnb_bullet_red");
            _coinPowerSkin = CNBSpriteLoadHelper.LoadSprite("Bullet", "cnb_bullet_coinPower");
            
            
            
            // Init loads the fire-rate values before the first skin choice; both read the bonus
            // manager singleton.
            Init();
            
            ChangeBulletSkin();
        }
        
        public void Init()
        {
            this.OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed);
        }
        
        void Start()
        {
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
        }

        void OnDestroy()
        {
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
            CNBTimeLimitAdditionFunctionManager.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
        }
        
        private void OnAdditionFunctionStart(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            ChangeAdditionFunction(type);
        }
        
        private void OnAdditionFunctionFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            ChangeAdditionFunction(type);
        }

        /// <summary>
        /// The start and the finish of a bonus take the same path, since each one just rereads the
        /// current values.
        /// </summary>
        private void ChangeAdditionFunction(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            
            if (type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed)
            {

                _curFireSpeed = CNBGameData.Instance.GetGamingCurFireSpeed();

                _curBulletTimes = CNBGameData.Instance.GetLaunchBulletTimes();
                
                _bulletCount = 0;
                _extraBulletCount = 0;
                
                
                // GetLaunchBulletTimes must not return zero here. With 4 volleys the interval is
                // 15, so FixedUpdate fires once every 16 fixed steps.
                _launchInterval = 60 / _curBulletTimes;
                _launchIntervalCount = 0;

            }
            else if (type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Power)
            {

                ChangeBulletSkin();

            }
            else if (type == CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins)
            {

                ChangeBulletSkin();

            }
        }
        
        

        private void 
            LaunchBullet(int count)
        {
            if (CNBGameController.Instance.CurGameStatus == CNBGameStatus.Gaming)
            {

                if (count == 0)
                {
                    return;
                }

                int tempBulletCount = 0;

                // Odd counts centre on zero, so 3 gives offsets -27, 0 and 27. Even counts skip
                // zero and shift half a width inward, so 4 gives -40.5, -13.5, 13.5 and 40.5.
                for (int i = -count / 2; i <= count / 2; i++)
                {
                    if (count % 2 == 0 && i != 0)
                    {
                        GetBullet((Mathf.Abs(i) - 0.5f) * (i < 0 ? -1 : 1) * BulletWidth);
                        tempBulletCount++;
                    }
                    else if (count % 2 != 0)
                    {
                        GetBullet(i * BulletWidth);
                        tempBulletCount++;
                    }
                }
            }
        }

        void GetBullet(float deltaDistance)
        {
            // Spawns at the gun carriage's x and 50 units below its anchored y, then applies the
            // current skin before launch.
            GameObject bullet = TrashMan.spawn(CNBGameViewConst.Bullet, new Vector2(CNBGunCarriage.Instance.gameObject.transform.localPosition.x, CNBGunCarriage.Instance.gameObject.GetComponent<RectTransform>().anchoredPosition.y-50));
            bullet.transform.SetParent(this.transform, false);
            bullet.GetComponent<CNBBullet>().ChangeSkin(_bulletSkin);
            bullet.GetComponent<CNBBullet>().Launch(deltaDistance);
        }

        public void OnFingerUp()
        {
            _inFire = false;
            CNBGunCarriage.Instance.StopFire();
        }
        
        public void OnFingerDown(FingerDownEvent downEvent)
        {
            _inFire = true;
            CNBGunCarriage.Instance.StartFire(true);

            // Each press starts a fresh volley cycle; this method leaves the interval count and
            // the ramped rate as they were.
            _bulletCount = 0;
            _extraBulletCount = 0;
        }

        void FixedUpdate()
        {
            if (_inFire && CNBGameController.Instance.CurGameStatus == CNBGameStatus.Gaming)
            {

                if (_launchInterval == _launchIntervalCount)
                {

                    CurRealFireSpeed += (_curFireSpeed / 10);

                    CurRealFireSpeed = CurRealFireSpeed > _curFireSpeed ? _curFireSpeed : CurRealFireSpeed;

                    // With a ramped rate of 10 over 4 volleys, the base is 2 and the remainder 2,
                    // so the first two volleys fire 3 and the last two fire 2, totalling 10 per
                    // cycle.
                    var minimumBulletTimes = CurRealFireSpeed / _curBulletTimes;
                    int extraCount = CurRealFireSpeed % _curBulletTimes;

                    if (extraCount > _extraBulletCount)
                    {
                        _extraBulletCount++;
                        LaunchBullet(minimumBulletTimes + 1);
                    }
                    else
                    {
                        _bulletCount++;
                        LaunchBullet(minimumBulletTimes);
                    }

                    
                    // Resetting after the last volley lets the remainder be handed out again in
                    // the next cycle.
                    if (_extraBulletCount + _bulletCount == _curBulletTimes)
                    {
                        _bulletCount = 0;
                        _extraBulletCount = 0;
                    }

                    _launchIntervalCount = 0;

                }
                else
                {
                   _launchIntervalCount++;
                }
                
            }
        }

        private void ChangeBulletSkin()
        {
            var doubleCoinsValue = CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins);
            var doublePowerValue = CNBTimeLimitAdditionFunctionManager.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Power);

            // A bonus counts as active when its multiplier is above 1; when both are active, the
            // combined sprite is used.
            if (doubleCoinsValue > 1 && doublePowerValue > 1)
            {
                _bulletSkin = _coinPowerSkin;
            }
            else if(doubleCoinsValue > 1)
            {
                _bulletSkin = _coinSkin;
            }
            else if(doublePowerValue > 1)
            {
                _bulletSkin = _powerSkin;
            }
            else
            {
                _bulletSkin = _normalSkin;
            }
            
        }
        
        

    }
}

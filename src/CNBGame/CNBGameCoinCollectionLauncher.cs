/*
 * A singleton that spawns reward drops from the pool and tracks the time-limited coin bonus. Awake
 * reads the current multiplier from CNBTimeLimitAdditionFunctionManager, Start subscribes to its
 * start and finish events so later changes refresh _additionFunctionValue, and OnDestroy
 * unsubscribes. Launch and GoldenLaunch turn that state into a coin count, and CheckCoinTool adds
 * a single coin only while the bonus is above 1. LaunchSeveralItems spawns and starts each drop
 * under this object. Each drop reads its flight target from GetCoinIcon, and Init clears spawned
 * drops while keeping the first child.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// c牌游戏- 金币发射器
/// </summary>
namespace CNBGame
{
    public class CNBGameCoinCollectionLauncher : MonoSingleton<CNBGameCoinCollectionLauncher>
    {
        public enum DropType
        {
            Coin = 1,
            Gem = 2, // 钻石cg
        }
        
        private System.Collections.Generic.Dictionary<string, GameObject> _allObjects;

        /// <summary>
        /// The coin bonus multiplier: any value above 1 switches BaseLaunch to a fixed count and
        /// enables CheckCoinTool.
        /// </summary>
        private float _additionFunctionValue = 1;


        private void Awake()
        {
            instance = this;
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);

            // Calling the finish handler here loads the manager's current coin value before any
            // event arrives, because the subscription waits until Start.
            OnAdditionFunctionFinish(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins);

        }

        private void Start()
        {
            MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish += OnAdditionFunctionFinish;
            MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart += OnAdditionFunctionStart;
        }

        private void OnDestroy()
        {
            MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish -= OnAdditionFunctionFinish;
            MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionStart -= OnAdditionFunctionStart;
        }

        private void OnAdditionFunctionStart(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long time)
        {
            ChangeAdditionFunction(type);
        }

        private void OnAdditionFunctionFinish(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            ChangeAdditionFunction(type);
        }
 
        private void ChangeAdditionFunction(CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            // Events for other bonus types leave the coin multiplier unchanged.
            if (type == CNBData.CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins)
            {
                _additionFunctionValue = MonoSingleton<CNBData.CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionValue(type);
                Debug.Log($"[GameCoinCollectionLauncher] : _additionFunctionValue -> {_additionFunctionValue}");
            }
        }

        private void BaseLaunch(Vector2 position, int multiple = 1)
        {
            //普通金币
            int curCoinProperty = (int)CNBData.CNBUpgradeManager.Instance.CurCoinProperty();
            // The integer Random.Range excludes its upper bound, so num is 0 to 3; a plain launch
            // spawns up to 3 drops and a golden one 0, 5, 10 or 15, each carrying the same
            // truncated coin value.
            int num = Random.Range(0, 4);
            // During the bonus the random count is replaced by a flat 10, e.g. a golden drop
            // (multiple 5) becomes 50 coins.
            num = _additionFunctionValue > 1 ? 10 : num;
            LaunchSeveralItems(DropType.Coin, multiple * num, curCoinProperty, position);
        }

    
        
        /// <summary>
        /// 技能升级金币
        /// </summary>
        /// <param name="position"></param>
        public void CheckCoinTool(Vector2 position)
        {
            if (_additionFunctionValue > 1)
            {
                int curCoinProperty = (int) CNBData.CNBUpgradeManager.Instance.CurCoinProperty();
                LaunchSeveralItems(DropType.Coin, 1, curCoinProperty, position);
            }
        }
        
        public void Launch(Vector2 position)
        {
         BaseLaunch(position, 1);
        }

        public void GoldenLaunch(Vector2 position)
        {
           BaseLaunch(position, 5);
        }
        

        private void LaunchSeveralItems(DropType type, int count, int coinValue, Vector2 position)
        {
            // A count of 0 spawns nothing.
            for (int i = 0; i < count; i++)
            {
                GameObject coin = TrashMan.spawn(CNBGameViewConst.CoinCollection, position);
                // With worldPositionStays false, the drop keeps its local position, rotation and
                // scale values rather than its world placement.
                coin.transform.SetParent(transform,false);
                coin.GetComponent<CNBGameCoinCollection>().Launch(type,coinValue);
            }
        }

        /// <summary>
        /// 重置信息
        /// </summary>
        public void Init()
        {
            int childCount = transform.childCount;
            if (childCount > 0)
            {
                //大于1则预留一个子节点，为特效
                for (int i = 1; i < childCount; i++)
                {
                    // Index 1 is taken on every pass, which relies on each despawn detaching that
                    // child from this transform; with 4 children, 3 passes leave only child 0.
                    TrashMan.despawn(transform.GetChild(1).gameObject);
                }
            }
        }
        
        public GameObject GetCoinIcon()
        {
            // Drops use this object's world position as their flight target, so a child named
            // "icon" must exist.
            return _allObjects["icon"];
        }
    }
}

/*
 * Animates one pooled reward drop from spawn to payout. Launch stores the drop type and value, and
 * RefreshUI resets and reskins the child objects. The drop then scatters to a random nearby point,
 * and after a short delay AddCoin flies its image to the launcher's coin icon. When that flight
 * completes, the drop credits the controller, posts a score-coin notification and returns itself
 * to the TrashMan pool. Because the same instance is reused, each launch must rebuild its visual
 * state first.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// c牌游戏- 掉落硬币
/// </summary>
namespace CNBGame
{
    public class CNBGameCoinCollection : CNBGameBaseObject
    {
        /// <summary>
        /// Sprites that RefreshUI swaps onto the CoinImage child: coinImg for DropType.Coin and
        /// diamondImg for DropType.Gem.
        /// </summary>
        [SerializeField] private Sprite coinImg;
        [SerializeField] private Sprite diamondImg;
        
        /// <summary>
        /// Child objects keyed by name, filled once in Awake. RefreshUI, AddCoin and the star
        /// helpers index it by "CoinImage", "CoinValue" and "Star", and a missing name throws
        /// KeyNotFoundException.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, GameObject> _allObjects;

        /// <summary>
        /// The sizeDelta given to CoinImage together with the matching sprite for each drop type.
        /// </summary>
        private readonly Vector2 _coinImgSize = new Vector2(58f,54f);
        private readonly Vector2 _diamondImgSize = new Vector2(64f,56f);
        
        /// <summary>
        /// Integer keys map to RGBA hex strings for ColorUtil.HexToColor; RefreshUI reads only key
        /// 1, so every drop gets that tint.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<int, string> _coinCollectionColorDic =
            new System.Collections.Generic.Dictionary<int, string>()
            {
                {1, "#FFEA1AFF"},
                {2, "#4B77F9FF"},
                {5, "#FF656AFF"},
                {10, "#E153DBFF"},
                {50, "#FFF40EFF"},
                {100, "#375DE0FF"},
                {250, "#B060FFFF"},
                {500, "#F2609DFF"},
            };

        private int _coinValue;
        private CNBGameCoinCollectionLauncher.DropType _dropType;
        private int _jumpTimes;
        private bool hasMagnet;
        private Tween _flyTween;
        
        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);

            gameObject.layer = CNBGameController.CNBCollectionLayer;

            GameObjectType = CNBGameObjectType.Collection;
        }

        /// <summary>
        /// 发射一个奖励
        /// </summary>
        /// <param name="type"></param>
        /// <param name="coinValue"></param>
        public void Launch(CNBGameCoinCollectionLauncher.DropType type ,int coinValue)
        {
            _jumpTimes = 0;
            _dropType = type;
            _coinValue = coinValue;
            RefreshUI();
            // The offset is drawn per axis in [-150, 150] and added to the current local position,
            // e.g. a roll of (-40, 120) from (10, 0) targets (-30, 120, 0).
            Vector3 toPosition = new Vector3(Random.Range(-150f, 150f), Random.Range(-150f, 150f), 0);
            toPosition += transform.localPosition;
            transform.DOLocalMove(toPosition, 0.27f).SetEase(Ease.Linear);
            // AddCoin is scheduled 0.3 s out, just after the 0.27 s scatter tween ends, so the
            // flight starts from the scattered position.
            StartCoroutine(DelayInvokeUtils.DelayToInvokeDo(() =>
            {
                AddCoin();
            },0.3f));
        }

        private void RefreshUI()
        {
            // Stops any particles a previous Gem use left playing; ShowStar restarts them only for
            // gems.
            HideStar();
            
            // A pooled drop may still carry the offset and scale from its last flight, so both
            // children are reset before reskinning, and the value label stays hidden.
            GameObject coinImageObj = _allObjects["CoinImage"];
            GameObject coinValueObj = _allObjects["CoinValue"];
            
            //先重置
            ResetObj(coinImageObj, true);
            ResetObj(coinValueObj, false);

            switch (_dropType)
            {
                case CNBGameCoinCollectionLauncher.DropType.Gem:
                    coinImageObj.GetComponent<Image>().sprite = diamondImg;
                    coinImageObj.GetComponent<RectTransform>().sizeDelta
                            = _diamondImgSize;
                    ShowStar();
                    break;
                case CNBGameCoinCollectionLauncher.DropType.Coin:
                    coinImageObj.GetComponent<Image>().sprite = coinImg;
                    coinImageObj.GetComponent<RectTransform>().sizeDelta
                        = _coinImgSize;
                    break;
            }

            coinImageObj.GetComponent<Image>().color = ColorUtil.HexToColor(_coinCollectionColorDic[1]);
            // The label text is set even though the label is inactive, e.g. a value of 5 gives
            // "$5".
            coinValueObj.GetComponent<Text>().text = "$" +_coinValue;
        }
        
        private void ResetObj(GameObject obj, bool active)
        {
            // The child must carry a RectTransform, since the cast yields null otherwise and the
            // next line throws.
            RectTransform rectTransform = obj.transform as RectTransform;
            rectTransform.anchoredPosition = Vector3.zero;
            rectTransform.localScale = Vector3.one;
            obj.SetActive(active);
        }

        private void ShowStar()
        {
            _allObjects["Star"].GetComponent<ParticleSystem>().Play();
        }

        private void HideStar()
        {
            _allObjects["Star"].GetComponent<ParticleSystem>().Stop();
        }
        
        /// <summary>
        /// 加钱
        /// </summary>
        private void AddCoin()
        {
            GameObject coinImageObj = _allObjects["CoinImage"];
            // The end point is the icon's world position, read once when the tween is created, so
            // a later move of the icon does not redirect the flight. The tween moves the child's
            // world position, not this root's.
            _flyTween = DOTween.To(() => coinImageObj.transform.position, (v) => coinImageObj.transform.position = v
                , CNBGameCoinCollectionLauncher.Instance.GetCoinIcon().gameObject.transform
                    .position, 0.5f).SetEase(Ease.InQuint).OnComplete(() =>
            {
                // The payout happens only on completion, using the _coinValue that Launch set.
                MonoSingleton<CNBGameController>.Instance.AddCoin(_coinValue);
                coinImageObj.SetActive(false);
                HideStar();
                TrashMan.despawn(this.gameObject);
                // The "AddScoreCoin" entry carries the credited amount to OnScoreCoinNumChange
                // listeners.
                Hashtable dicAddScoreCoin = new Hashtable();
                dicAddScoreCoin["AddScoreCoin"] =  _coinValue; 
                NotificationCenter.DefaultCenter.PostNotification(this,
                    CNBGameNotificationConst.OnScoreCoinNumChange, dicAddScoreCoin);
            });
        }

        /// <summary>
        /// A drop despawned mid-flight, e.g. by the launcher's Init, stops its tweens, so it neither
        /// pays out later nor despawns the drop that reuses this object.
        /// </summary>
        private void OnDisable()
        {
            transform.DOKill();
            // The fly tween is built with DOTween.To and has no target set, so transform.DOKill
            // alone would not reach it; it is killed through its own reference.
            _flyTween.Kill();
        }
    }
}

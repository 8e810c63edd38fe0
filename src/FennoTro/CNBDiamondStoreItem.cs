/*
 * Fills one store card for a coin or diamond pack from an IAP record. Children are found by name,
 * an icon is chosen from the card's position, and the star particle effect is placed and tuned to
 * match. The card then shows the price, reward and bonus texts and an optional price tag. The buy
 * button and the whole background both start a purchase. A successful purchase plays a particle
 * burst that adds the reward when it finishes, then advances and uploads the store UI parameter.
 * With local data the card shows a spinner instead of the price and disables buying.
 */
using UnityEngine; 
using System;
using System.Collections.Generic;
using CNBData;
using GiftClient;
using GiftCore.Iap;
using UnityEngine.UI;
using DG.Tweening;
using CNBUtil;
using CNBWindow;
using EvveRix;

namespace FennoTro
{
	public class CNBDiamondStoreItem : MonoBehaviour
	{
		/// <summary>
		/// The part of the tag before its first underscore is appended to this prefix to form the
		/// tag sprite name.
		/// </summary>
		private const string TagImgPath = "cnb_price_tag_";
		private const string ItemImgPath = "DiamondStore/";
		
		/// <summary>
		/// Child objects keyed by name, filled in Awake; InitItem relies on it, so it must run
		/// after Awake.
		/// </summary>
		private Dictionary<string,GameObject> _allObjects;

		private Text price;
		private Text rewardCount;
		private Text bonusDescription;
		private Text bonusDescriptionNum;
		private Text tagDescription;
		private Button buyBtn;
		private Button wholeBuyBtn;
		private Image itemImg;
		private Image tagImg;
		private GameObject loadingObj;
		private Transform star;
		
		private CNBIapStoreManager.StoreType _curStoreType;


		/// <summary>
		/// The three star tables share the six diamond icon names as keys; ResetStar maps coin
		/// names back to these, so a name missing from any table throws.
		/// </summary>
		private Dictionary<string,Vector2> starPoss = new Dictionary<string, Vector2> ()
		{
			{"cnb_more_diamonds_0.99", new Vector2 ( 0  , -21 )},
			{"cnb_more_diamonds_4.99", new Vector2 ( 0  , -15 )},
			{"cnb_more_diamonds_9.99", new Vector2 ( -3 ,  44 )},
			{"cnb_more_diamonds_19.99",new Vector2 (0   ,  42)},
			{"cnb_more_diamonds_49.99",new Vector2 ( -21,  2.2f )},
			{"cnb_more_diamonds_99.99",new Vector2 ( -3.7f,-11.2f)}
		};
		
		private Dictionary<string,Vector3> starScale = new Dictionary<string, Vector3> ()
		{
			{"cnb_more_diamonds_0.99", new Vector3( 15.8f, 0, 16.8f )},
			{"cnb_more_diamonds_4.99", new Vector3( 19.8f, 0, 21.6f )},
			{"cnb_more_diamonds_9.99", new Vector3( 28.2f, 0, 15f)},
			{"cnb_more_diamonds_19.99",new Vector3( 27.1f, 0, 10.8f)},
			{"cnb_more_diamonds_49.99",new Vector3( 24.1f, 0, 33.9f)},
			{"cnb_more_diamonds_99.99",new Vector3( 33f, 0, 30 )}
		};
		
		private Dictionary<string,float> starCount = new Dictionary<string, float> ()
		{
			{"cnb_more_diamonds_0.99", 1},
			{"cnb_more_diamonds_4.99", 1.5f},
			{"cnb_more_diamonds_9.99", 2},
			{"cnb_more_diamonds_19.99",2.5f},
			{"cnb_more_diamonds_49.99",3},
			{"cnb_more_diamonds_99.99",3.5f}
		};
		
		/// <summary>
		/// Maps a card's position in the row to its icon; any index outside 0–5 falls back to the
		/// largest pack.
		/// </summary>
		private Dictionary<int,string> iconData = new Dictionary<int, string> ()
		{
			{ 0, "cnb_more_diamonds_0.99" },
			{ 1, "cnb_more_diamonds_4.99" },
			{ 2, "cnb_more_diamonds_9.99" },
			{ 3, "cnb_more_diamonds_19.99" },
			{ 4, "cnb_more_diamonds_49.99" },
			{ 5, "cnb_more_diamonds_99.99" }
		};

		private void Awake()
		{
			_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
		}

		public void InitItem(CNBIapStoreManager.StoreType storeType,GiftIAPInfo iapInfo,int iconIndex,bool isLocalData = false)
		{
			_curStoreType = storeType;
			// Each lookup throws KeyNotFoundException if the prefab has no child with that name.
			price = _allObjects["price"].GetComponent<Text>();
			rewardCount = _allObjects["DiamondNum"].GetComponent<Text>();
			bonusDescription = _allObjects["freeText"].GetComponent<Text>();
			bonusDescriptionNum = _allObjects["BonusDescription"].GetComponent<Text>();
			tagDescription = _allObjects["TagDescription"].GetComponent<Text>();
			buyBtn = _allObjects["BuyBtn"].GetComponent<Button>();
			wholeBuyBtn = _allObjects["BackGround"].GetComponent<Button>();
			itemImg = _allObjects["Icon"].GetComponent<Image>();
			tagImg = _allObjects["Tag"].GetComponent<Image>();
			loadingObj = _allObjects["loading"];
			star = _allObjects["star"].transform;
			
			RefreshUIByStoreType();
			
			// For example, iconIndex 2 gives "cnb_more_diamonds_9.99", which the coin store turns
			// into "cnb_more_coins_9.99".
			var iconName = string.Empty;
			if (iconData.ContainsKey(iconIndex))
			{
				iconName = iconData[iconIndex];
			}
			else
			{
				iconName = "cnb_more_diamonds_99.99";
			}

			if (_curStoreType == CNBIapStoreManager.StoreType.Coin)
			{
				iconName = iconName.Replace("diamonds", "coins");
			}
			ResetStar(iconName);
			
			price.text = "$ " + iapInfo.price;
			rewardCount.text = CNBDataMananger.NumberFormat(iapInfo.reward_count);
			
			bonusDescription.text =	iapInfo.bonus_description;
			bonusDescriptionNum.text = iapInfo.bonus_description_num;
			
			// Both listeners capture this iapInfo, so a tap on either button buys the same
			// product.
			buyBtn.onClick.AddListener(()=>
			{
				Purchase(iapInfo);
			});
			
			wholeBuyBtn.onClick.AddListener(()=>
			{
				Purchase(iapInfo);
			});


			itemImg.sprite = CNBSpriteLoadHelper.LoadSprite("DiamondStore", iconName);
			
			// The tag is split on '_': a tag "hot_Best" would load the sprite "cnb_price_tag_hot"
			// and show "Best". A non-empty tag with no underscore throws on index 1.
			if(!iapInfo.tag.IsNullOrEmpty())
			{
				tagImg.gameObject.SetActive(true);
				var curTagArryStr = iapInfo.tag.Split('_');
				
				tagImg.sprite = CNBSpriteLoadHelper.LoadSprite("DiamondStore", TagImgPath + curTagArryStr[0]);
				tagDescription.text = curTagArryStr[1];
			}
			else
			{
				tagImg.gameObject.SetActive(false);
			}

			IsLocalData(isLocalData);

		}

		/// <summary>
		/// Sets the currency icon beside the reward count; a store type other than Coin or Diamond
		/// leaves the path empty.
		/// </summary>
		private void RefreshUIByStoreType()
		{
			string imgPath = string.Empty;
			switch (_curStoreType)
			{
				case CNBIapStoreManager.StoreType.Coin:
					imgPath = "coins_main_icon";
					break;
				case CNBIapStoreManager.StoreType.Diamond:
					imgPath = "cnb_diamonds_main_icon";
					break;
			}

			(_allObjects["Diamond"].transform as RectTransform).sizeDelta = new Vector2(220, 46);
			Image diamondIcon = _allObjects["DiamondIcon"].GetComponent<Image>();
			diamondIcon.sprite = CNBSpriteLoadHelper.LoadSprite("MainView", imgPath);
		}
		
		
		/// <summary>
		/// Only an ok result grants the reward; any other result is ignored. The upload's success
		/// and failure callbacks are both empty.
		/// </summary>
		private void Purchase (GiftIAPInfo iapInfo)
		{
  			Singleton<EventLogger>.Instance.LogEvent("diamond_shop", "action", iapInfo.product_id);
			Singleton<CNBPurchaseManager>.Instance.Purchase(iapInfo,(PurchaseManager.eIapResult result,UnityEngine.Purchasing.Product product,string error)=>
			{
				if (result == PurchaseManager.eIapResult.ok)
				{
					GetRewardByType(iapInfo);
					
					// The index is read after SetNextStoreUIParam, so the uploaded value is the
					// one updated from this purchase's price.
					CNBIapStoreManager.Instance.SetNextStoreUIParam(iapInfo.price);
					var loadUserUIParamDataConfig = new LoadUserUIParamDataConfig();
					loadUserUIParamDataConfig.store_ui_param_index = CNBIapStoreManager.Instance.StoreUIParamIndex;
					Client.UploadUserData(loadUserUIParamDataConfig, (onSuccess) =>
					{
					}, (onFail) =>
					{
					});

				}
			});
		}

		/// <summary>
		/// The balance changes only when the particle burst invokes its callback, for example 100
		/// reward + 20 free = 120 added.
		/// </summary>
		private void GetRewardByType(GiftIAPInfo iapInfo)
		{
			
			AnimationType animationType = AnimationType.coin;
			CNBUserPackage.PackageType packageType = CNBUserPackage.PackageType.Coin;
			switch (_curStoreType)
			{
				case CNBIapStoreManager.StoreType.Coin:
					animationType = AnimationType.coin;
					packageType = CNBUserPackage.PackageType.Coin;
					break;
				case CNBIapStoreManager.StoreType.Diamond:
					animationType = AnimationType.diamond;
					packageType = CNBUserPackage.PackageType.Diamond;
					break;
			}
						
			var amount = iapInfo.reward_count + iapInfo.free_reward;
			
			// While the view returned for "CNBUserPackageView" with argument 6 exists, its package
			// counter animates; otherwise the home package counter does.
			if (WindowManagerV2.GetView("CNBUserPackageView", 6) != null)
			{
				CNBCoinAnimationUtil.BlastParticleEffect(itemImg.transform,
					() =>
					{
						switch (_curStoreType)
						{
							case CNBIapStoreManager.StoreType.Coin:
								CNBUserPackage.Instance.CoinScaleAnimation();
								CNBDataMananger.Instance.Coin += amount;
								break;
							case CNBIapStoreManager.StoreType.Diamond:
								CNBUserPackage.Instance.DiamondScaleAnimation();
								CNBDataMananger.Instance.Diamond += amount;
								break;
						}
					}, animationType);
			

			}
			else
			{
				CNBCoinAnimationUtil.BlastParticleEffect(itemImg.transform,
					() =>
					{
						switch (_curStoreType)
						{
							case CNBIapStoreManager.StoreType.Coin:
								CNBHomeUserPackage.Instance.CoinScaleAnimation();
								CNBDataMananger.Instance.Coin += amount;
								break;
							case CNBIapStoreManager.StoreType.Diamond:
								CNBHomeUserPackage.Instance.DiamondScaleAnimation();
								CNBDataMananger.Instance.Diamond += amount;
								break;
						}
					}, animationType);
			}


		}


		/// <summary>
		/// The spinner turns -360° every second without end. The false branch leaves the buttons'
		/// interactable state as it is.
		/// </summary>
		private void IsLocalData(bool isLocal)
		{
			if (isLocal)
			{
				loadingObj.SetActive(true);
				price.gameObject.SetActive(false);
				loadingObj.transform.DOLocalRotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360)
					.SetLoops(-1).SetEase(Ease.Linear).SetAutoKill();
				ChangeButtonStatu(false);
			}
			else
			{
				loadingObj.SetActive(false);
				price.gameObject.SetActive(true);
			}
		}
		
		private void ChangeButtonStatu(bool statu)
		{
			buyBtn.interactable = statu;
			wholeBuyBtn.interactable = statu;
		}
		
		
		/// <summary>
		/// Coin icon names are converted back to diamond keys, because the star tables only hold
		/// diamond names.
		/// </summary>
		private void ResetStar(string iconName)
		{
			if (_curStoreType == CNBIapStoreManager.StoreType.Coin)
			{
				iconName = iconName.Replace("coins", "diamonds");
			}
			star.localPosition = starPoss[iconName];
			var shapeModule = star.GetComponent<ParticleSystem>().shape;
			shapeModule.scale = starScale[iconName];
			var emissionModule = star.GetComponent<ParticleSystem>().emission;
			emissionModule.rateOverTimeMultiplier = starCount[iconName];
			
		}


		
	}
}

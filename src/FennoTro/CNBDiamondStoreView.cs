/*
 * Shows the coin and diamond store in one scroll view. Awake collects named children and loads the
 * title, scroll-row and item prefabs. Start logs the visit and builds a title and a row of items
 * for each store type, Diamond first. It then listens for OnShowStore, which scrolls to the top or
 * to the coin section. The back button runs a transition, posts a package-state change, closes the
 * view and invokes OnClickBackBtn. MoveToCoinView sets a flag that Update uses to jump to the coin
 * section.
 */
using System.Collections;
using System.Collections.Generic;
using GiftClient;
using UnityEngine;
using UnityEngine.UI;
using System;
using CNBGame;
using CNBData;
using EvveRix;
using CNBWindow;
using GiftCore;
using GiftCore.Iap;

namespace FennoTro
{
	public class CNBDiamondStoreView : MonoBehaviour
	{
		private const string itemPrefabPath = "StoreView/CNBDiamondStoreItem";
		private const string iapTitlePath = "StoreView/CNBIAPTitleContainer";
		private const string iapScrollPath = "StoreView/CNBIAPItemScroll";
		
		private Dictionary<string,GameObject> _allObjects;
		
		private Transform viewContent;
		private Button backBtn;
		private GameObject itemPre;
		private GameObject titlePre;
		private GameObject scrollPre;
		private GameObject noConnectUI;
		public ScrollRect viewScroll;

		/// <summary>
		/// Gates the package-state notification sent on back click and in OnDisable.
		/// </summary>
		public bool ShowUserPackageAdd = true;
		private bool ShouldMoveToCoinView = false;
		public Action OnClickBackBtn;
		private ContentSizeFitter content;
		
		private string _logId = "iap_store";
		/// <summary>
		/// List order sets the layout: Diamond is built above Coin, so a normalized vertical
		/// position of 0 (the bottom) shows the coin section.
		/// </summary>
		private List<CNBIapStoreManager.StoreType> storeTypes = new List<CNBIapStoreManager.StoreType>()
		{
			CNBIapStoreManager.StoreType.Diamond,
			CNBIapStoreManager.StoreType.Coin
		};

		private void Awake()
		{
			_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
			backBtn = _allObjects["BackBtn"].GetComponent<Button>();
			viewContent = _allObjects["ViewContent"].transform;
			content = _allObjects["ViewScroll"].GetComponent<ContentSizeFitter>();
			itemPre = AssetUtils.GetView(itemPrefabPath);
			titlePre = AssetUtils.GetView(iapTitlePath);
			scrollPre = AssetUtils.GetView(iapScrollPath);
		}


		private void Start()
		{
			Singleton<EventLogger>.Instance.LogEvent(_logId, "action", "show");
			var storeIndex = CNBIapStoreManager.Instance.StoreUIParamIndex;
			// Adding 65 turns the index into a capital letter: 0 logs "A", 2 logs "C".
			Singleton<EventLogger>.Instance.LogEvent("shop_new", "item", ((char) (storeIndex + 65)).ToString());
			backBtn.onClick.AddListener(OnBackClick);

			foreach (var storeType in storeTypes)
			{
				CreatSingleStore(storeType);
			}

            if (ShouldMoveToCoinView)
            {
	            // Forces a layout pass so the freshly built rows have sizes before the scroll
	            // position is set.
	            Canvas.ForceUpdateCanvases();
	            viewScroll.verticalNormalizedPosition = 0;
            }

            // The observer is removed again in OnDestroy.
            NotificationCenter.DefaultCenter.AddObserver(this, "OnShowStore");
		}

		private void OnDestroy()
		{
			NotificationCenter.DefaultCenter.RemoveObserver(this, "OnShowStore");
		}

		private void OnBackClick()
		{
			Singleton<EventLogger>.Instance.LogEvent(_logId, "action", "close");
			// The closing steps and the callback all run inside the transition's completion
			// callback.
			MonoSingleton<CNBTransitionMask>.Instance.PlayOnce(() =>
			{
				if (ShowUserPackageAdd)
				{
					var args = new Hashtable()
					{
						{"HideCoinsAdd", true},
						{"DiamondAddStatu", true},
						{"WithAnim", true},
					};
					NotificationCenter.DefaultCenter.PostNotification(this,
						CNBGameNotificationConst.OnUserPackageShowStateChange, args);
				}
				CNBTopWindow.Instance.CloseView("StoreView/CNBDiamondStoreView");
				if (OnClickBackBtn != null) OnClickBackBtn();
			});
		}

		private void CreatSingleStore(CNBIapStoreManager.StoreType curType)
		{
			var titleObj = Instantiate(titlePre, viewContent);
			var title = titleObj.GetComponent<CNBIAPTitleContainer>();
			title.CreatTitle(curType);
			var scrollObj = Instantiate(scrollPre, viewContent);
			var scrollRow = scrollObj.GetComponent<CNBIAPItemScroll>();
			scrollRow.CreatScroll(curType, itemPre);
		}
		
		/// <summary>
		/// Null data scrolls to the top. Any data holding the "isCoin" key, whatever its value,
		/// scrolls to the bottom; other data leaves the position unchanged.
		/// </summary>
		public void OnShowStore( NotificationCenter.Notification notification ) {
			Hashtable args = notification.data as Hashtable;
			if( args == null ) {
				viewScroll.verticalNormalizedPosition = 1;
				return;
			}

			if( args.ContainsKey("isCoin") ) {
				viewScroll.verticalNormalizedPosition = 0;
			}
		}
		
		
		/// <summary>
		/// The scroll is deferred to the next Update, so this works whether it is called before or
		/// after Start.
		/// </summary>
		public void MoveToCoinView()
		{
			ShouldMoveToCoinView = true;
		}


		void Update()
		{
			if (ShouldMoveToCoinView)
			{
				Canvas.ForceUpdateCanvases();
				viewScroll.verticalNormalizedPosition = 0;
				// Clearing the flag makes the jump happen once, not every frame.
				ShouldMoveToCoinView = false;
			}
		}

		/// <summary>
		/// Posts the same package-state change as the back button, so closing by any route restores
		/// the package display when ShowUserPackageAdd is set.
		/// </summary>
		void OnDisable()
		{
			if (!ShowUserPackageAdd) return;
			var args = new Hashtable()
			{
				{"HideCoinsAdd", true},
				{"DiamondAddStatu", true},
				{"WithAnim", true},
			};
			NotificationCenter.DefaultCenter.PostNotification(this,
				CNBGameNotificationConst.OnUserPackageShowStateChange, args);
		}
	}
}

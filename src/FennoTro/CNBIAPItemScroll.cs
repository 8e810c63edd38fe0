/*
 * Builds one horizontal row of store items for a store type. For each entry in the store's item
 * order, it looks up the matching product by sku, copies the order's tag onto it, and creates an
 * item card. The row is then resized to fit its content.
 */
using System.Collections.Generic;
using GiftClient;
using UnityEngine;

namespace FennoTro
{
	public class CNBIAPItemScroll : MonoBehaviour
	{
		private Dictionary<string,GameObject> _allObjects;
		private Transform itemContent;

		private void Init()
		{
			_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
			itemContent = _allObjects["Content"].transform;
		}

		public void CreatScroll(CNBData.CNBIapStoreManager.StoreType CurStoreType,GameObject itemPre)
		{
			Init();
			var curStoreData = CNBData.CNBIapStoreManager.Instance.GetStoreData(CurStoreType);
			var curStoreUiParams = CNBData.CNBIapStoreManager.Instance.GetStoreItemOrder(CurStoreType);
			// Counts only matched items, so the second card created gets icon index 1 even if
			// earlier order entries had no product.
			var iconIndex = 0;
			curStoreUiParams.ForEach(uiParams =>
			{
				foreach (var curIap in curStoreData)
				{
					// Returning ends the search for this order entry only; the ForEach moves on to
					// the next entry.
					if (null == curIap )
						return;
					if (uiParams.sku == curIap.sku)
					{
						curIap.tag = uiParams.tag;
						var item = Instantiate(itemPre, itemContent);
						item.GetComponent<CNBDiamondStoreItem>().InitItem(CurStoreType,curIap,iconIndex);
						iconIndex++;
						break;
					}
				}
			});
			
			// Forces a layout pass so the content height includes the new items before it is read.
			Canvas.ForceUpdateCanvases();
			
			// The width is fixed at 1080, and the height is the content height plus 82; for
			// example, content 900 high gives a row 982 high.
			GetComponent<RectTransform>().sizeDelta =
				new Vector2(1080, itemContent.GetComponent<RectTransform>().sizeDelta.y + 82);
		}
	}

	
}

/*
 * Sets a store section's title text to "COINS" or "DIAMONDS" from the store type, first finding
 * the text by child name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
	public class CNBIAPTitleContainer : MonoBehaviour
	{
		
		private Dictionary<string,GameObject> _allObjects;
		private Text _titleDesc;

		private void Init()
		{
			_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
			_titleDesc = _allObjects["TitleDesc"].GetComponent<Text>();
		}

		/// <summary>
		/// Store types other than Coin and Diamond leave the title text as the prefab has it.
		/// </summary>
		public void CreatTitle(CNBData.CNBIapStoreManager.StoreType CurStoreType)
		{
			Init();
			switch (CurStoreType)
			{
				case CNBData.CNBIapStoreManager.StoreType.Coin:
					_titleDesc.text = "COINS";
					break;
				case CNBData.CNBIapStoreManager.StoreType.Diamond:
					_titleDesc.text = "DIAMONDS";
					break;
			}
		}
	}
}

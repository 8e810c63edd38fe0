/*
 * Holds one flag telling whether the no-ads purchase was made.
 */
using UnityEngine;


namespace CNBData
{
	public class LoadUserNoAdPurchaseDataConfig{

		public bool is_Purchase_NoAds;

		public LoadUserNoAdPurchaseDataConfig(){

		}
	}

}

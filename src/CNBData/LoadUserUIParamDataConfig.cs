/*
 * Holds one integer, an index for the store UI parameter.
 */
using UnityEngine;


namespace CNBData
{
	public class LoadUserUIParamDataConfig{

		public int store_ui_param_index;

		public LoadUserUIParamDataConfig(){

		}
	}

}

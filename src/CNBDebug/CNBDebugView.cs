/*
 * Debug panel that binds named child buttons to cheats: unlock every skin, add coins and diamonds,
 * and set the game level and speed, power and coin levels from text fields. Awake gathers the
 * children by name, and Start attaches the handlers to those children.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CNBDebug
{
	public class CNBDebugView : MonoBehaviour
	{

		private Dictionary<string, GameObject> _allObjects;

		void Awake()
		{

			// Every lookup below needs a child with exactly that name, or it throws
			// KeyNotFoundException.
			_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            DontDestroyOnLoad(this);
		}

		void Start()
        {

            CustomEventListener.Get(this._allObjects["UnlockSkin"]).onClick = (go) => {
				foreach(KeyValuePair<int, CNBGame.CNBCannonConditionModel> item in FennoTro.CNBSkinManager.Instance.CannonConditionDic){
                    // Adds the ID of every cannon condition entry, whatever is already unlocked.
                    FennoTro.CNBSkinManager.Instance.UnlockedSkinIdList.Add(item.Value.ID);
				}
            };

			CustomEventListener.Get(this._allObjects["AddCoins"]).onClick = (go) => {
				// Adds 10000 coins per click.
				CNBData.CNBDataMananger.Instance.Coin += 10000;
			};

			CustomEventListener.Get(this._allObjects["AddDiamonds"]).onClick = (go) => {
				// Adds 100 diamonds per click.
				CNBData.CNBDataMananger.Instance.Diamond += 100;
			};

			CustomEventListener.Get(this._allObjects["SetLevel"]).onClick = (go) => {
				string value = _allObjects["InputField"].GetComponent<InputField>().text;
				if (!string.IsNullOrEmpty(value))
				{
					// Only empty text is rejected; non-numeric text makes int.Parse throw
					// FormatException.
					MonoSingleton<CNBData.CNBGameData>.Instance.GameLevel = int.Parse(value);
				}
			};


			CustomEventListener.Get(this._allObjects["SetSpeed"]).onClick = (go) => {
				string value = _allObjects["SpeedInputField"].GetComponent<InputField>().text;
				if (!string.IsNullOrEmpty(value))
				{
					MonoSingleton<CNBData.CNBGameData>.Instance.CurSpeedLevel = int.Parse(value);
				}
			};

			CustomEventListener.Get(this._allObjects["SetPower"]).onClick = (go) => {
				string value = _allObjects["PowerInputField"].GetComponent<InputField>().text;
				if (!string.IsNullOrEmpty(value))
				{
					MonoSingleton<CNBData.CNBGameData>.Instance.CurPowerLevel = int.Parse(value);
				}
			};

			CustomEventListener.Get(this._allObjects["SetCoinLevel"]).onClick = (go) => {
				string value = _allObjects["CoinLevelInputField"].GetComponent<InputField>().text;
				if (!string.IsNullOrEmpty(value))
				{
					MonoSingleton<CNBData.CNBGameData>.Instance.CurCoinLevel = int.Parse(value);
				}
			};

            // Hides the container and then destroys the whole panel object.
            CustomEventListener.Get(this._allObjects["Close"]).onClick = (go) => {
				_allObjects["ViewContainer"].SetActive(false);
				Destroy(gameObject);
            };

			// Uses Button.onClick instead of CustomEventListener. It shows the container again.
			_allObjects["GoView"].GetComponent<Button>().onClick.AddListener(() => {
				_allObjects["ViewContainer"].SetActive(true);
			});
		}

    }
}

/*
 * A second display copy of the carriage model. On Start it builds the current skin's model under
 * itself, copies the main CNBGunCarriage's local position and applies the normal colour. It offers
 * the same colour, layer and move helpers as CNBGunCarriage.
 */
using System.Collections.Generic;
using UnityEngine;
using CNBData;
using CNBGameGunCarriage;

namespace CNBGame {
public class CNBGunCarriageHolder : MonoBehaviour {
	CNBGunCarriageModel _curGunCarriageModel;
	Dictionary<string,GameObject> _allObjects;

	void Start () {
		OnCannonSkinChange();
		ChangeGunCarriageColor(CNBGameDataSetting.AfterBrickHitGunCarriageNormalColor);
	}

	public void ChangeGunCarriageColor(Color changeColor,bool needChangeImmediately = true) {
		if(_curGunCarriageModel != null) {
			_curGunCarriageModel.ChangeGunCarriageColor(changeColor,needChangeImmediately);
		}
	}

	void OnCannonSkinChange() {
		for(int i=0;i < transform.childCount;i ++) {
			Destroy(transform.GetChild(i).gameObject);
		}
		_curGunCarriageModel = AssetUtils.AddViewByPrefab(AssetUtils.GetGame("GunCarriageModel/CNBGunCarriageModel" + Singleton<CNBDataMananger>.Instance.CurrentCannonSkinID),gameObject).GetComponent<CNBGunCarriageModel>();
		// Needs the CNBGunCarriage singleton to exist when Start runs.
		transform.localPosition = MonoSingleton<CNBGunCarriage>.Instance.transform.localPosition;
	}

	public void ChangeLayer(int layer) {
		var allObj = GameUIUtils.CollectAllGameObjects(gameObject);
		foreach(var obj in allObj) {
			obj.Value.gameObject.layer = layer;
		}
	}
	
	public void MoveGunCarriage(float positionX,float positionY,bool needWheelRotate,bool isLocalPosition=true,bool ignoreTimeScale=false) {
		_allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
		if(!needWheelRotate && isLocalPosition) {
			// Unlike CNBGunCarriage, the direct path keeps the current y and ignores positionY.
			gameObject.transform.localPosition = new Vector3(positionX,gameObject.transform.localPosition.y);
		} else {
			GetComponent<CNBGunCarriageMoveController>().MoveGunCarriage(positionX,positionY,true,true,isLocalPosition,ignoreTimeScale);
		}
	}
}
}

/*
 * Acts as a singleton front for the player's cannon or plane. It builds the current skin's model
 * prefab under itself and forwards fire, colour and shield calls to that model. Most calls do
 * nothing until CreatGamePlane has built the model. oPosition is the resting local position taken
 * in Start. Outside plane mode it can be shifted down 80, and CNBGunCarriageMoveController reads
 * its y as the target height. Show(false) is the death path: it freezes time, then after the delay
 * restores it and ends the game.
 */
using System;
using UnityEngine;
using DG.Tweening;
using CNBData;
using CNBGameGunCarriage;
using CNBUtil;
using CNBWindow;

namespace CNBGame {
public class CNBGunCarriage : MonoSingleton<CNBGunCarriage> {

	[SerializeField]
	GameObject _wingPlaneContainer;
	CNBGunCarriageModel _curGunCarriageModel;

	/// <summary>
	/// CNBGunCarriageMoveController reads this as the target y outside plane mode.
	/// </summary>
	public Vector3 oPosition;
	float oPositionY;

	void Awake() {
		instance = this;
		Init();
	}

	void Start() {
		oPosition = gameObject.transform.localPosition;
		oPositionY = oPosition.y;
	}

	/// <summary>
	/// Runs from Awake and again when invincibility ends. It restores the normal layer and colour,
	/// and clears the shield and countdowns only once a model exists.
	/// </summary>
	public void Init() {
		if(_curGunCarriageModel != null) {
			_curGunCarriageModel.ShowShield(false);
			MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.ClearAllAdditionFunctionCountDown();
		}
		ChangeLayer(CNBGameController.CNBGunCarriageLayer);
		ChangeGunCarriageColor(CNBGameDataSetting.AfterBrickHitGunCarriageNormalColor);
	}

	/// <summary>
	/// Only switches the layer; Init puts it back.
	/// </summary>
	public void LevelUp() {
		ChangeLayer(CNBGameController.CNBGunCarriageInvincibleLayer);
	}

	public void SetGunCarriageYPosition() {
		var curGameMode = MonoSingleton<CNBGameController>.Instance.CurGameMode;
		if(CNBGameModeConfig.CNBGameModeType.Plane != curGameMode) {
			// Lowers y by 80 from the Start value, keeps x and sets z to 0.
			// InitGunCarriageYPosition undoes this.
			oPosition = new Vector3(oPosition.x,oPositionY - 80);
		}
	}

	public void InitGunCarriageYPosition() {
		var curGameMode = MonoSingleton<CNBGameController>.Instance.CurGameMode;
		if(CNBGameModeConfig.CNBGameModeType.Plane != curGameMode) {
			oPosition = new Vector3(oPosition.x,oPositionY);
		}
	}

	
	public void MoveGunCarriage(float positionX,float positionY,bool needWheelRotate,bool isLocalPosition=true,bool ignoreTimeScale=false) {
		// Sets the position directly only for local coordinates without wheel rotation. Other
		// calls go to the move controller with moveImmediately and ignoreGameStatus both true.
		if(!needWheelRotate && isLocalPosition) {
			gameObject.transform.localPosition = new Vector3(positionX,positionY);
		} else {
			GetComponent<CNBGunCarriageMoveController>().MoveGunCarriage(positionX,positionY,true,true,isLocalPosition,ignoreTimeScale);
		}
	}

	public void Invincible() {
		if(_curGunCarriageModel != null) {
			// Init runs as the completion callback, restoring the layer and colour.
			_curGunCarriageModel.Invincible(() => {
				Init();
			});
		}
	}

	public void ChangeGunCarriageColor(Color changeColor,bool needChangeImmediately = true) {
		if(_curGunCarriageModel != null) {
			_curGunCarriageModel.ChangeGunCarriageColor(changeColor,needChangeImmediately);
		}
	}
	
	public void StartFire(bool loop) {
		if(_curGunCarriageModel != null) {
			_curGunCarriageModel.StartFire(loop);
		}
	}

	public void StopFire() {
		if(_curGunCarriageModel != null) {
			_curGunCarriageModel.StopFire();
		}
	}

	public void CreatGamePlane() {
		//clear all children and start create
		for(int i=0;i < transform.childCount;i ++) {
			// Destroy is deferred to the end of the frame, so stepping i up to childCount still
			// reaches every existing child.
			Destroy(transform.GetChild(i).gameObject);
		}
		// The prefab path ends with the current cannon skin ID.
		_curGunCarriageModel = AssetUtils.AddViewByPrefab(AssetUtils.GetGame("GunCarriageModel/CNBGunCarriageModel" + Singleton<CNBData.CNBDataMananger>.Instance.CurrentCannonSkinID),gameObject).GetComponent<CNBGunCarriageModel>();
		Show(true);
	}
	
	public void ChangeLayer(int layer) {
		// Sets the layer on every collected object, so the whole model switches layer together.
		var allObj = GameUIUtils.CollectAllGameObjects(gameObject);
		foreach(var obj in allObj) {
			obj.Value.gameObject.layer = layer;
		}
	}


	public void AnimToTop(Action action) {
		// SetUpdate(true) runs the tween on unscaled time, so it still plays while Time.timeScale
		// is 0.
		DOTween.Sequence()
		.Append(transform.DOLocalMoveY(CNBGameDataSetting.ScreenBorderSize.y + 200,1.5f).SetEase(Ease.InBack))
		.AppendCallback(() => {
			if(action != null) {
				action();
			}
		}).SetUpdate(true);
	}
	
	
	
	public void Show(bool show) {
		if(_curGunCarriageModel != null) {
			GetComponent<CNBGunCarriageMoveController>().canMove = show;
			if(!show) {
				ChangeGunCarriageColor(CNBGameDataSetting.AfterBrickHitGunCarriageChangeColor,false);
				// Freezes the game. The delayed action then sets the scale back to 1 and calls
				// GameOver(true). Here the model and wings stay active and only their colour
				// changes.
				Time.timeScale = 0;
				StartCoroutine(CNBCoroutineUtil.DelayAction(1.8f,() => {
						Time.timeScale = 1;
						MonoSingleton<CNBGameController>.Instance.GameOver(true);
				}));
			} else {
				// Show(true) re-enables the model and the wing container.
				_curGunCarriageModel.gameObject.SetActive(show);
				_wingPlaneContainer.SetActive(show);
			}
		}

	}

	public void LaunchPlaneBoomEffect() {
		// There is no null check here, unlike Show, so this must run after CreatGamePlane.
		_curGunCarriageModel.gameObject.SetActive(false);
		_wingPlaneContainer.SetActive(false);
		MonoSingleton<CNBEffectLauncher>.Instance.LaunchPlaneBoomEffect(transform.position);
	}

	public void SetGunCarriageActive(bool show) {
		_curGunCarriageModel.gameObject.SetActive(show);
		_wingPlaneContainer.SetActive(show);
	}
}
}

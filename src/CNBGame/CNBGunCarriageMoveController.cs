/*
 * Moves the carriage from touch input. Drag and finger-down set a target, and Update eases toward
 * it with Vector2.SmoothDamp. Screen pixels are mapped to a design-resolution space centred on the
 * origin and clamped to half its width and height. The target y follows the finger only in plane
 * mode; otherwise it comes from CNBGunCarriage.oPosition.y. Motion happens only while canMove is
 * set and the game is in Gaming status, or the last move call set ignoreGameStatus.
 */
using UnityEngine;
using CNBData;
using CNBWindow;

namespace CNBGame {
public class CNBGunCarriageMoveController : CNBGameBaseObject {
	float _width;
	float _height;
	float _adjustParamX;
	float _adjustParamY;
	float _borderLimitX;
	float _borderLimitY;
	Vector2 _oldPosition;
	Vector2 _targetPosition;
	Vector2 _curVelocity;
	float _smoothTime;
	Transform _transform;
	Vector3 gunPos;
	bool _ignoreGameStatus;

	public bool canMove = true;
	bool _ignoreTimeScale;

	void Awake() {
		DragRecognizer dragRecognizer = gameObject.AddComponent<DragRecognizer>();
		dragRecognizer.EventMessageTarget = gameObject;

		var fingerDown = gameObject.AddComponent<FingerDownDetector>();
		fingerDown.MessageTarget = gameObject;

		var fingerUp = gameObject.AddComponent<FingerUpDetector>();
		fingerUp.MessageTarget = gameObject;
		_transform = transform;

		// Example: design height 1920 on a 1080×2160 screen gives scale 1.125, _width 960 and
		// _adjustParamX about 0.889. Both adjust factors equal 1/scale, and _height equals the
		// design height.
		float scale = Screen.height / WindowManager.GetDesignResolution().y;
		_width = Screen.width / scale;
		_adjustParamX = _width / Screen.width;
		_borderLimitX = _width/2;

		_height = Screen.height / scale;
		_adjustParamY = _height / Screen.height;
		_borderLimitY = _height/2;

		_targetPosition = Vector2.zero;
		_oldPosition = Vector2.zero;

		// The OnGameStart notification invokes OnGameStart by name; OnDestroy removes the
		// observer.
		NotificationCenter.DefaultCenter.AddObserver(this,CNBGameNotificationConst.OnGameStart);
	}

	public void OnDrag(DragGesture gesture) {
		bool isInUpgrade = MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.UpGrade;
		bool isNotPlane = MonoSingleton<CNBGameController>.Instance.CurGameMode != CNBGameModeConfig.CNBGameModeType.Plane;
		bool isInGamePlay = MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Gaming;
		
		bool isInUpgradeAndNotPlane = isInUpgrade && isNotPlane;

		// Drags move the carriage while Gaming, or during the upgrade status outside plane mode.
		// They use the short smooth time and screen coordinates.
		if (isInUpgradeAndNotPlane || isInGamePlay)
		{
			var pos = gesture.Position;
			MoveGunCarriage(pos.x,pos.y,true,false,false);
		}
	}

	public void OnFingerDown(FingerDownEvent downEvent) {
		if(MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Gaming) {
			// Touches in the top tenth of the screen are ignored; for example y above 1944 on a
			// 2160 px screen.
			if(downEvent.Finger.Position.y > Screen.height*0.9) {
				return;
			}
			var pos = downEvent.Finger.Position;
			// A tap jumps toward the touch point with the longer smooth time.
			MoveGunCarriage(pos.x,pos.y,false,false);
		}
		// The slow-down view closes on any finger-down, whatever the game status.
		if(Singleton<CNBNormalWindow>.Instance.CheckView("PNBFingerUpSlowView")) {
			Singleton<CNBNormalWindow>.Instance.CloseView("PNBFingerUpSlowView");
		}
	}

	public void OnFingerUp(FingerUpEvent upEvent) {
		// Skipped while the carriage is on the invincible layer.
		if(MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Gaming && gameObject.layer != CNBGameController.CNBGunCarriageInvincibleLayer) {
			SetTargetOnFingerUp();
			Singleton<CNBNormalWindow>.Instance.ShowView("PNBFingerUpSlowView");
		}
	}

	private void SetTargetOnFingerUp() {
		var curX = _transform.localPosition.x;
		var fireDistance = 5;//只是smooth 不应该根据手指的距离smooth，所以固定一个数。
		// Keeps the direction of travel: with current x 100 and old target 40, the new target is
		// 95, so the carriage stops just past where it is.
		_targetPosition.x = curX > _targetPosition.x ? curX - fireDistance : curX + fireDistance;
		var mode = MonoSingleton<CNBGameController>.Instance.CurGameMode;
		if(mode == CNBGameModeConfig.CNBGameModeType.Plane) {
			// In plane mode the target y freezes at the current height; in other modes it keeps
			// its last value.
			_targetPosition.y = _transform.localPosition.y;
		}
	}

	public void OnGameStart() {
		SetTargetOnFingerUp();
	}

	/// <summary>
	/// Moves the gun carriage.
	/// </summary>
	/// <param name="positionX">Position x.</param>
	/// <param name="positionY">Position y.</param>
	/// <param name="moveImmediately">If set to <c>true</c>, use a short smooth time.</param>
	/// <param name="ignoreGameStatus">If set to <c>true</c> move also outside of gaming.</param>
	/// <param name="isLocalPosition">If set to <c>true</c> the position is local, otherwise a screen position.</param>
	/// <param name="ignoreTimeScale">If set to <c>true</c> move with a fixed time step.</param>
	public void MoveGunCarriage(float positionX,float positionY,bool moveImmediately=true,bool ignoreGameStatus=false,bool isLocalPosition=false,bool ignoreTimeScale=false) {
		if(!isLocalPosition) {
			// With the numbers above, a touch at x 540 maps to 540×0.889−480 = 0, the centre.
			positionX = positionX*_adjustParamX-(_width/2);
			positionY = positionY*_adjustParamY-(_height/2);
		}

		// Each call overwrites both flags, so a later drag clears an ignoreGameStatus that a
		// scripted move had set.
		_ignoreTimeScale = ignoreTimeScale;
		
		_ignoreGameStatus = ignoreGameStatus;
		if(positionX <= -_borderLimitX) {
			positionX = -_borderLimitX;
		} else if(positionX >= _borderLimitX) {
			positionX = _borderLimitX;
		}
		if(positionY <= -_borderLimitY) {
			positionY = -_borderLimitY;
		} else if(positionY >= _borderLimitY) {
			positionY = _borderLimitY;
		}

		//if moveImmediately the smooth time is short. Otherwise it is longer
		if(moveImmediately) {
			_smoothTime = 0.012f;
		} else {
			_smoothTime = 0.12f;
		}

		// Scaled by a factor from the addition-function manager; a factor above 1 lengthens the
		// smoothing and slows the carriage.
		_smoothTime *= MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.AdditionFunctionValue(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.ReducePlaneSpeed);
		_targetPosition.x = positionX;
		var mode = MonoSingleton<CNBGameController>.Instance.CurGameMode;
		if(mode == CNBGameModeConfig.CNBGameModeType.Plane) {
			_targetPosition.y = positionY;
		} else {
			_targetPosition.y = MonoSingleton<CNBGunCarriage>.Instance.oPosition.y;
		}
	}

	void Update() {
		if (canMove)
		{
			if(MonoSingleton<CNBGameController>.Instance.CurGameStatus == CNBGameStatus.Gaming || _ignoreGameStatus) {
				// Uses a fixed 0.015 s step when ignoring time scale, so the carriage still moves
				// while Time.timeScale is 0 and deltaTime is 0.
				var seconds = _ignoreTimeScale ? 0.015f : Time.deltaTime;
				_oldPosition.x = _transform.localPosition.x;
				_oldPosition.y = _transform.localPosition.y;
                // Assigning the Vector2 result sets z to 0. _curVelocity carries over between
                // frames, which keeps the easing continuous.
                _transform.localPosition = Vector2.SmoothDamp(_oldPosition,_targetPosition,ref _curVelocity,_smoothTime,Mathf.Infinity,seconds);
			}	
		}
		
	}

	void OnDestroy() {
		NotificationCenter.DefaultCenter.RemoveObserver(this,CNBGameNotificationConst.OnGameStart);
	}
}
}

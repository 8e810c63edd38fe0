/*
 * Sizes a UI item to the screen, loads a gun-carriage model prefab chosen by ID into
 * _planeContainer and, outside the store, bobs that container up and down on a looping tween. It
 * registers as an observer of OnReadyToStarGame in Awake and removes itself in OnDestroy, and
 * OnReadyToStarGame kills the stored tween.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using CNBGameModel;

using CNBGameGunCarriage;

namespace CNBGame
{
	public class CNBUIPlaneItem : MonoBehaviour
	{
		[SerializeField] private GameObject _planeContainer;
		public CNBGunCarriageModel Plane;
		private Tweener _planeAnimation;
		
		private void Awake()
		{
			NotificationCenter.DefaultCenter.AddObserver (this, CNBGameNotificationConst.OnReadyToStarGame);
		}

		public void Init(string planeID, bool isInStore = false)
		{
			Vector2 tempSize = GetComponent<RectTransform>().sizeDelta;
			// The width is the screen aspect times 1920, e.g. a 1080x1920 screen gives
			// 1080/1920*1920 = 1080.
			tempSize.x = Screen.width / ((float)Screen.height) * 1920;
			GetComponent<RectTransform>().sizeDelta = tempSize;
			
			var item = AssetUtils.AddViewByPrefab(AssetUtils.GetGame("GunCarriageModel/CNBGunCarriageModel" + planeID), _planeContainer);
			Plane = item.GetComponent<CNBGunCarriageModel>();
			if (!isInStore)
			{
				// Rises 50 local units over 1 second and back, forever; SetUpdate(true) keeps it
				// moving when Time.timeScale is 0.
				_planeAnimation = _planeContainer.transform.DOLocalMoveY(50, 1f).SetEase(Ease.Linear).SetUpdate(true).SetLoops(-1, LoopType.Yoyo).SetAutoKill(true);
			}
		}

		public void OnReadyToStarGame()
		{
			_planeAnimation.Kill();
		}
		
		private void OnDestroy()
		{
			NotificationCenter.DefaultCenter.RemoveObserver (this, CNBGameNotificationConst.OnReadyToStarGame);
		}
	}
}

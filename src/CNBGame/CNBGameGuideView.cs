/*
 * Shows the swipe tutorial overlay while the game is in the guide state, then hands control back
 * to normal play after the first touch. The creator calls RefreshUI to add the sample brick, set
 * the message and place the carriage marker; this also sets the direction and count that Start
 * later logs. Start fades in the overlay, loops the hand animation, and attaches gesture
 * components that send touches to OnFingerDown and OnDrag. The first touch slows time and moves
 * the carriage, and after a short delay ResumeGame restores play and closes the view.
 */
using System.Collections.Generic;
using CNBData;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CNBGame
{
    public class CNBGameGuideView : MonoBehaviour
    {
        private GameObject _content;
        private bool _swipeLeft;

        private Image _bg;
        private int _showGuideTimes;
        private bool _canDrag;
        private GameObject _guideHand;
        private GameObject _guideMessage;
        private Dictionary<string, GameObject> _allObjects;


        public CNBGameGuideView()
        {
        }

        private void Awake()
        {
            // Children are looked up by name, so the prefab must contain GuideHand, GuideMessage,
            // Content and GunCarriage. Content stays hidden until the background fade finishes.
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _guideHand = _allObjects["GuideHand"];
            _guideMessage = _allObjects["GuideMessage"];
            _content = _allObjects["Content"];
            _content.SetActive(false);
            _bg = GetComponent<Image>();
        }

        public void RefreshUI(Vector3 gunCarriagePosition, GameObject brick, bool swipeLeft, int showGuideTimes)
        {
            _showGuideTimes = showGuideTimes;
            _swipeLeft = swipeLeft;
            Instantiate(brick, _content.transform, false);
            _guideMessage.GetComponent<Text>().text = "Swipe " + (swipeLeft ? "left" : "right") + " to survive.";
            GameObject gunCarriage = _allObjects["GunCarriage"];
            ((RectTransform)gunCarriage.transform).anchoredPosition = gunCarriagePosition;
        }

        private void Start()
        {
            Singleton<EventLogger>.Instance.OnStartGameLevel("swipe_to_survive_" + _showGuideTimes);
            // SetUpdate(true) runs these tweens on unscaled time, so they keep playing while
            // timeScale is slowed.
            _bg.DOFade(0, 0).SetUpdate(true);
            _bg.DOFade(0.8f, 0.2f)
                .SetUpdate(true)
                .OnComplete(() => { _content.SetActive(true); });
            CNBGameData.Instance.GameGuideTimes++;
            // These components send touches to this object by message, which reaches OnFingerDown
            // and OnDrag by name.
            gameObject.AddComponent<FingerDownDetector>().MessageTarget = gameObject;
            gameObject.AddComponent<DragRecognizer>().EventMessageTarget = gameObject;

            // The hand slides to x = -200 for left or 219 for right over 1.5 s, fades out, pauses
            // 0.3 s and repeats forever.
            DOTween.Sequence()
                .Append(_guideHand.transform.DOLocalMoveX(_swipeLeft ? -200 : 219, 1.5f).SetEase(Ease.InCubic))
                .Append(_guideHand.GetComponent<Image>().DOFade(0f, 0.1f))
                .AppendInterval(0.3f)
                .SetLoops(-1)
                .SetUpdate(true)
                .Play();
        }

        public void OnFingerDown(FingerDownEvent downEvent)
        {
            if (CNBGameController.Instance.CurGameStatus == CNBGameStatus.Guide)
            {
                _canDrag = true;
                var fingerPosition = downEvent.Finger.Position;
                _bg.DOFade(0, 0.2f).SetUpdate(true);
                _content.SetActive(false);
                // Time runs at 0.11 of normal speed while the player takes over; ResumeGame sets
                // it back to 1.
                Time.timeScale = 0.11f;
                CNBGunCarriage.Instance.MoveGunCarriage(fingerPosition.x, fingerPosition.y, true, false, false);
                StartCoroutine(CNBUtil.CNBCoroutineUtil.DelayAction(0.5f, () => { ResumeGame(); }));
            }
        }

        public void OnDrag(DragGesture gesture)
        {
            // Drags count only after a finger-down. Once ResumeGame switches the status to Gaming,
            // drags here stop moving the carriage.
            if (_canDrag && CNBGameController.Instance.CurGameStatus == CNBGameStatus.Guide)
            {
                var fingerPosition = gesture.Position;
                CNBGunCarriage.Instance.MoveGunCarriage(fingerPosition.x, fingerPosition.y, true, false, false);
            }
        }

        private void ResumeGame()
        {
            Singleton<EventLogger>.Instance.OnFinishGameLevel("swipe_to_survive_" + _showGuideTimes);
            CNBGameController.Instance.CurGameStatus = CNBGameStatus.Gaming;
            Time.timeScale = 1;
            WindowManagerV2.CloseView(5);
        }
    }
}

/*
 * Drives the home screen's "tap to play" hint: a hand sweeps left and right forever while the tip
 * text wiggles every loop. The hand and tip are looked up by name once in Awake, so StartAinm must
 * come after Awake, and the prefab must contain objects named "Hand" and "Tip". The tip colour
 * follows the current map skin, set on Start and again whenever OnMapSkinChange is called.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine.UI;
using CNBUtil;
using CNBData;

namespace FennoTro
{
    public class CNBHomeEnterGameHolder : MonoBehaviour
    {
        private Dictionary<string, GameObject> _allObjects;
        private Sequence _seq;
        private Sequence _textAni;
        private GameObject _hand;
        private GameObject _tip;
        /// <summary>
        /// Half-width of the hand's sweep in world X; offset shifts the whole sweep right, so the
        /// hand travels between -0.85 and 0.95.
        /// </summary>
        private float moveHandX = 0.9f;
        private float offset = 0.05f;
        const string BlackTipColor = "#444444FF";
        const string WhiteTipColor = "#FFFFFFFF";

        private void Awake()
        {
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            _hand = _allObjects["Hand"];
            _tip = _allObjects["Tip"];
        }

        private void Start()
        {
            OnMapSkinChange();
        }

        public void StartAinm()
        {
            // A zero-duration tween snaps the hand to the right edge so every loop starts from the
            // same place.
            _hand.transform.DOMoveX(moveHandX + offset, 0f);
            _seq = DOTween.Sequence();
            // One loop is a 1.5 s move left plus a 1.5 s move back; SetLoops(-1) repeats it until
            // OnDestroy kills it.
            _seq.Append(_hand.transform.DOMoveX(-moveHandX + offset, 1.5f).SetEase(Ease.InOutCubic)).Append(_hand.transform.DOMoveX(moveHandX + offset, 1.5f).SetEase(Ease.InOutCubic)).SetLoops(-1);

            _textAni = DOTween.Sequence();
            // After a 1.5 s pause the tip tilts -6°, +6°, -6°, +6° and back to 0° around Z, 0.74 s
            // of motion, then the whole sequence repeats.
            _textAni.AppendInterval(1.5f).Append(_tip.transform.DORotate(Vector3.forward * -6f, 0.1f)).Append(_tip.transform.DORotate(Vector3.forward * 6f, 0.18f))
                .Append(_tip.transform.DORotate(Vector3.forward * -6f, 0.18f)).Append(_tip.transform.DORotate(Vector3.forward * 6f, 0.18f))
                .Append(_tip.transform.DORotate(Vector3.zero, 0.1f)).SetEase(Ease.Linear).SetLoops(-1);
        }

        private void OnDestroy()
        {
            _seq.Kill(false);
            _textAni.Kill(false);
        }

        public void OnMapSkinChange()
        {
            // Black backgrounds get white text and all others dark grey, so the tip stays readable
            // on either.
            if (Singleton<CNBSkinManager>.Instance.BGIsBlack(Singleton<CNBDataMananger>.Instance.CurrentMapSkinID))
            {
                _tip.GetComponent<Text>().color = ColorUtil.HexToColor(WhiteTipColor);
            }
            else
            {
                _tip.GetComponent<Text>().color = ColorUtil.HexToColor(BlackTipColor);
            }
        }
    }
}

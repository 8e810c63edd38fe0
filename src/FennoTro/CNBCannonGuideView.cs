/*
 * A guide overlay that points at the cannon store button. Awake looks up the mask, hand and button
 * by name. Start wires the button to close this view and open the plane upgrade view behind a
 * transition, and starts an endless bobbing hand. OnDestroy stops the hand.
 */
using System.Collections.Generic;
using CNBWindow;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBCannonGuideView : MonoBehaviour
    {

        private Dictionary<string, GameObject> _allObjects;

        private Transform _guideHand;
        private RoundRectGuidanceController mask;
        private Image cannonIcon;
        private Sequence _handSeq;
        
        private void Awake()
        {
            //收集所有游戏物体
            _allObjects = GameUIUtils.CollectAllGameObjects(this.gameObject);
         
            mask = _allObjects["Mask"].GetComponent<RoundRectGuidanceController>();
                
            _guideHand = _allObjects["GuideHand"].transform; 
            cannonIcon = _allObjects["CannonStoreBG"].GetComponent<Image>();
        }

        public void SetTarget()
        {
            // Depends on Awake having filled mask and cannonIcon. It gives the mask the icon's
            // Image as its target.
            mask.Target = cannonIcon;
        }
        
        private void Start()
        {
            // The click closes the guide and logs the event first. Only after the transition mask
            // plays does it swap the home view for the upgrade view.
            _allObjects["CannonStoreBG"].GetComponent<Button>().onClick.AddListener(() =>
            {
                Singleton<CNBTopWindow>.Instance.CloseView("CNBCannonGuideView");
                Singleton<EventLogger>.Instance.LogEvent("main_scene", "click", "cannon");
                MonoSingleton<EvveRix.CNBTransitionMask>.Instance.PlayOnce(()=>
                {
                    Singleton<CNBNormalWindow>.Instance.CloseView("HomeView/PNBHomeView");
                    Singleton<CNBNormalWindow>.Instance.ShowView("CNBPlaneUpgradeView");
                });
            });
            
            // The hand's starting y is read once here. Each loop moves it 80 units down over 1
            // second, then back to that y over 0.5 seconds.
            _handSeq = DOTween.Sequence().Append(_guideHand.DOLocalMoveY(_guideHand.localPosition.y - 80,1)).Append(_guideHand.DOLocalMoveY(_guideHand.localPosition.y,0.5f)).SetLoops(-1);
        }

        private void OnDestroy()
        {
            // The hand loops forever, so it is killed with the view.
            _handSeq.Kill();
        }
    }
}

/*
 * Wires three result-screen buttons to public Action fields that the owner assigns, and labels the
 * play button by which result view is open.
 */
using System;
using CNBWindow;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class PNBResultBottom : MonoBehaviour
    {
        [SerializeField] private Button _goToMain;
        [SerializeField] private Button _goToUpgrade;
        [SerializeField] private Button _goToPlay;
        [SerializeField] private Text _playDes;
        
        /// <summary>
        /// Left null, a button press does nothing, since each is invoked with ?.
        /// </summary>
        public Action OnGoToMain;
        public Action OnGoToUpgrade;
        public Action OnGoToPlay;
        
        private void Start()
        {
            _goToMain.onClick.AddListener(() =>
            {
                OnGoToMain?.Invoke();
            });

            _goToUpgrade.onClick.AddListener(() =>
            {
               OnGoToUpgrade?.Invoke();
            });
            
            _goToPlay.onClick.AddListener(() =>
            {
                OnGoToPlay?.Invoke();
            });
            
            // The label reads Restart when CNBGameResultView is open in the normal window and Next
            // otherwise; it is set once, in Start.
            _playDes.text = Singleton<CNBNormalWindow>.Instance.CheckView("CNBGameResultView") ? "Restart" : "Next";
        }
    }
}

/*
 * Runs base setup, wires close to Dismiss, and reruns the base start hook each time it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBRateUsView : CNBWindowBase
    {
        [SerializeField]
        private Button close;

        private void Awake()
        {
            OnAwake();
            
            close.onClick.AddListener(Dismiss);
        }

        private void OnEnable()
        {
            OnStart();
        }
    }
}

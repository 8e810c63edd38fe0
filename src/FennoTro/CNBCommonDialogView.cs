/*
 * A dialog window on CNBWindowBase. The base OnAwake runs once and the close button calls Dismiss.
 * OnStart repeats on every enable.
 */
using CNBWindow;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBCommonDialogView :  CNBWindowBase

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

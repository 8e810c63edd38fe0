/*
 * Hooks the settings button so that each click logs a main-scene settings click event and opens
 * the settings view on the top window.
 */
using CNBWindow;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBMainTopContainer : MonoBehaviour
    {
        [SerializeField] private Button settingBtn;

        private void Start()
        {
            settingBtn.onClick.AddListener(() =>
            {
                EventLogger.Instance.LogEvent("main_scene", "click", "settings", null);
                CNBTopWindow.Instance.ShowView("CNBSettingView");
            });
        }
    }
}

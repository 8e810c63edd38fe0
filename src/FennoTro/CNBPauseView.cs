/*
 * Pauses the game by setting the time scale to 0 once the window starts. Resume tells the
 * controller to resume, then ramps the time scale back over two seconds of real time before
 * closing the view.
 */
using System.Collections;
using System.Collections.Generic;
using CNBData;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBPauseView : CNBWindowBase
    {
#pragma warning disable 0649
        private Dictionary<string, GameObject> _allObjects;

        private Button resumeBtn;
        private float time;

        private void Awake()
        {
            OnAwake();
        }

        void Start()
        {
            OnStart();
            _allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            resumeBtn = _allObjects["ResumeBtn"].GetComponent<Button>();
            resumeBtn.onClick.AddListener(ContinueGame);
            Pause();
        }

        private void Pause()
        {
            Time.timeScale = 0f;
        }

        private void ContinueGame()
        {
            CloseContainer(true);
            MonoSingleton<CNBGame.CNBGameController>.Instance.GameResume();
            StartCoroutine(ResumeGame());
            // Zero duration on unscaled time hides the backdrop at once.
            GetComponent<Image>().DOFade(0f, 0f).SetAutoKill().SetUpdate(true);
        }

        IEnumerator ResumeGame()
        {
            while (time < 2)
            {
                // Unscaled time is needed because scaled delta stays 0 while paused.
                time += Time.unscaledDeltaTime;
                // A quartic curve keeps play slow most of the ramp: at 1 s the scale is 0.5^4 =
                // 0.0625.
                Time.timeScale = Mathf.Pow(time / 2f, 4.0f);
                yield return null;
            }

            Time.timeScale = 1f;
            Singleton<CNBWindow.CNBTopWindow>.Instance.CloseView("CNBPauseView");
        }
#pragma warning restore 0649
    }
}

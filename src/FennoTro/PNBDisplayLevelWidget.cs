/*
 * Shows the current game level with the previous and next level numbers, and marks each one as a
 * boss level when its number is a multiple of five or equals two. At level one, the previous-level
 * entry and its tip icon are hidden. Everything is set once in Start, so later level changes are
 * not reflected.
 */
using UnityEngine;
using CNBData;

namespace FennoTro
{
    public class PNBDisplayLevelWidget : MonoBehaviour
    {
        [SerializeField] private UnityEngine.UI.Text _curLevelText;
        [SerializeField] private UnityEngine.UI.Text _lastLevelText;
        [SerializeField] private UnityEngine.UI.Text _nestLevelText;

        [SerializeField] private GameObject _curLevelBossObj;
        [SerializeField] private GameObject _lastLevelBossObj;
        [SerializeField] private GameObject _nestLevelBossObj;

        [SerializeField] private GameObject _lastLevelObj;
        [SerializeField] private GameObject _lastTipIconObj;

        void Start()
        {
            var gameLevel = MonoSingleton<CNBGameData>.Instance.GameLevel;
            _curLevelText.text = gameLevel.ToString();
            _lastLevelText.text = (gameLevel - 1).ToString();
            _nestLevelText.text = (gameLevel + 1).ToString();
            // Example: at level 4, the current (4) and previous (3) are not boss levels, while the
            // next (5) is. At level 3, the previous (2) is a boss level.
            _curLevelBossObj.SetActive(gameLevel % 5 == 0 || gameLevel == 2);
            _lastLevelBossObj.SetActive((gameLevel - 1) % 5 == 0 || gameLevel - 1 == 2);
            _nestLevelBossObj.SetActive((gameLevel + 1) % 5 == 0 || gameLevel + 1 == 2);
            if (gameLevel == 1)
            {
                _lastLevelObj.SetActive(false);
                _lastTipIconObj.SetActive(false);
            }
        }
    }
}

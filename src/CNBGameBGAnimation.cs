/*
 * Swaps in a randomly-free, level-derived background map under this object and sets how fast its
 * particles run: slow (0.2) on the main UI and full speed (1) once a game starts. Game-start and
 * back-to-main-UI notifications drive the swap, and the game-start path also shows the user
 * package view on layer 6 while the return path closes it. ShakeBg gives the whole background a
 * short jolt.
 */
using DG.Tweening;
using UnityEngine;
using CNBGame;

public class CNBGameBGAnimation : MonoSingleton<CNBGameBGAnimation>
{
    [SerializeField]
    private GameObject bgGo;

    private readonly Vector3 _shakePos = new Vector3(10, 10, 0);

    private void Start()
    {
        NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnGameStart);
        NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnBackToMainUI);
        SetBg(0.2f);
    }

    private void OnDestroy()
    {
        NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnGameStart);
        NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnBackToMainUI);
    }

    public void OnGameStart()
    {
        WindowManagerV2.ShowView("CNBUserPackageView", 6, true, true, true, 1);
        SetBg(1f);
    }

    public void OnBackToMainUI()
    {
        WindowManagerV2.CloseView(6);
        SetBg(0.2f);
    }

    public void ShakeBg()
    {
        // Killing the running shake and resetting to the origin first keeps repeated shakes from
        // stacking or leaving the background offset.
        transform.DOKill();
        transform.localPosition = Vector3.zero;
        transform.DOShakePosition(0.2f, _shakePos, 20, 90, false);
    }

    private void SetBg(float speed)
    {
        // 召唤新背景
        if (bgGo != null)
        {
            Destroy(bgGo);
        }

        // Levels cycle every 30 through maps 1–6: level 12 gives ceil(12/5f)=3, level 26 gives
        // ceil(5.2)=6, and levels divisible by 30 give 0, which maps to Map6.
        var index = Mathf.CeilToInt(CNBGameController.Instance.CurrentGameLevel % 30 / 5f);
        bgGo = Instantiate(AssetUtils.GetView("Map/Map" + (index == 0 ? 6 : index)), transform);
        var tm = bgGo.transform;
        // Every child of the map prefab is expected to carry a ParticleSystem.
        for (var i = 0; i < tm.childCount; i++)
        {
            var main = tm.GetChild(i).GetComponent<ParticleSystem>().main;
            main.simulationSpeed = speed;
        }
    }
}

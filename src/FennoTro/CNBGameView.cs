/*
 * Drives the game scene's background: it swaps the sprite for the selected map skin and moves the
 * background layers when a game starts or the player returns to the main UI. Start registers the
 * controller events and three notification observers, and OnDestroy removes the same ones. The
 * game-start handler also has the gun carriage create the game plane, set its height and change
 * its layer.
 */
using CNBGame;
using UnityEngine;
using CNBData;
using DG.Tweening;
using UnityEngine.UI;

namespace FennoTro
{
    public class CNBGameView : MonoBehaviour
    {
        [SerializeField]
        Image background;
        [SerializeField]
        Image frontBG;

        void Start()
        {
            MonoSingleton<CNBGameController>.Instance.RegisterEvent();
            this.OnMapSkinChange();
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnMapSkinChange);
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnBackToMainUI);
            NotificationCenter.DefaultCenter.AddObserver(this, CNBGameNotificationConst.OnGameStart);
        }


        void OnDestroy()
        {
            MonoSingleton<CNBGameController>.Instance.RemoveEvent();
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnMapSkinChange);
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnBackToMainUI);
            NotificationCenter.DefaultCenter.RemoveObserver(this, CNBGameNotificationConst.OnGameStart);
        }

        private void OnMapSkinChange()
        {
            string skinName = Singleton<CNBSkinManager>.Instance.MapConditionDic[Singleton<CNBDataMananger>.Instance.CurrentMapSkinID].Name;
            // The sprite path is built from the skin name; a skin named X loads GameBG/X_bg.
            background.sprite = AssetUtils.GetSprite("GameBG/" + skinName + "_bg");
        }

        private void OnGameStart()
        {
            // BG and frontBG and gunCarriage slide to bottom
            background.gameObject.transform.DOLocalMoveY(10f, 0.2f);
            // Relative to the positions OnBackToMainUI sets, both layers drop by 80 units: the
            // background from 90 to 10 and the front from -675 to -755.
            frontBG.gameObject.transform.DOLocalMoveY(-755, 0.2f);
            MonoSingleton<CNBGunCarriage>.Instance.CreatGamePlane();
            MonoSingleton<CNBGunCarriage>.Instance.SetGunCarriageYPosition();
            MonoSingleton<CNBGunCarriage>.Instance.ChangeLayer(CNBGameController.CNBGunCarriageLayer);

        }

        private void OnBackToMainUI()
        {
            // Zero-duration tweens put both layers back at once.
            background.gameObject.transform.DOLocalMoveY(90f, 0f);
            frontBG.gameObject.transform.DOLocalMoveY(-675, 0f);
            MonoSingleton<CNBGunCarriage>.Instance.InitGunCarriageYPosition();
        }

    }
}

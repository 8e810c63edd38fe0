/*
 * Shows a foreground image matching the current map skin in Cannon and Popodino modes, and hides
 * itself in Plane mode. It sets the image once at start and registers with NotificationCenter for
 * OnMapSkinChange.
 */
using FennoTro;
using UnityEngine;
using UnityEngine.UI;

namespace CNBGame
{
    public class CNBFrontContent : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            // Modes not listed get neither the image update nor the registration.
            switch (CNBGameController.Instance.CurGameMode)
            {
                case CNBGameModeConfig.CNBGameModeType.Plane:
                    this.gameObject.SetActive(false);
                    break;
                case CNBGameModeConfig.CNBGameModeType.Cannon:
                case CNBGameModeConfig.CNBGameModeType.Popodino:
                    OnMapSkinChange();
                    NotificationCenter.DefaultCenter.AddObserver(this,CNBGameNotificationConst.OnMapSkinChange);
                    break;
            }
        }

        private void OnDestroy()
        {
            NotificationCenter.DefaultCenter.RemoveObserver((this), CNBGameNotificationConst.OnMapSkinChange);
        }

        public void OnMapSkinChange()
        {
            
            // The current map skin ID must exist in MapConditionDic; the sprite path is GameBG/
            // plus the skin name plus _frontContent.
            string bgname = Singleton<CNBSkinManager>.Instance.MapConditionDic[CNBData.CNBDataMananger.Instance.CurrentMapSkinID].Name;
            
            var sp = AssetUtils.GetSprite("GameBG/" + bgname + "_frontContent");
            
            // Without a matching sprite the Image is disabled rather than left showing the
            // previous skin's picture.
            if (sp)
            {
                this.GetComponent<Image>().enabled = true;
                this.GetComponent<Image>().sprite = sp;
                this.GetComponent<Image>().SetNativeSize();
            }
            else
            {
                this.GetComponent<Image>().enabled = false;
            }
            
        }
        
    }
}

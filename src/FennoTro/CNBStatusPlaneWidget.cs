using System.Collections.Generic;
using CNBData;
using CNBUtil;
using UnityEngine;
using UnityEngine.UI;

namespace FennoTro
{
    /// <summary>
    /// A badge of CNBDoubleStatuView: the icon of a timed bonus and its time left, in children
    /// "Icon" (Image) and "Time" (Text). When the bonus runs out the badge goes and frees its type,
    /// so the next start of that bonus gets a new badge.
    /// </summary>
    public class CNBStatusPlaneWidget : MonoBehaviour
    {
        /// <summary>
        /// The icons of the matching pickups (CNBGameTool) in the Game atlas.
        /// </summary>
        private static readonly Dictionary<CNBTimeLimitAdditionFunctionManager.DoubleFunctionType, string> IconNames = new Dictionary<CNBTimeLimitAdditionFunctionManager.DoubleFunctionType, string>
        {
            {CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.FireSpeed, "cnb_gametool_icon_fire"},
            {CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Power, "cnb_gametool_icon_power"},
            {CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.Coins, "cnb_gametool_icon_coins"},
            {CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.ReducePlaneSpeed, "cnb_gametool_icon_reducePlaneSpeed"},
            {CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.ReduceBrickSpeed, "cnb_gametool_icon_reduceBrickSpeed"},
            {CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.AddBrickSpeed, "cnb_gametool_icon_addBrickSpeed"},
            {CNBTimeLimitAdditionFunctionManager.DoubleFunctionType.AddBrickSize, "cnb_gametool_icon_addBrickSize"},
        };

        private CNBTimeLimitAdditionFunctionManager.DoubleFunctionType _type;
        private Text _timeText;

        public void Init(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long seconds)
        {
            _type = type;
            var allObjects = GameUIUtils.CollectAllGameObjects(gameObject);
            allObjects["Icon"].GetComponent<Image>().sprite = CNBSpriteLoadHelper.LoadSprite(CNBSpriteLoadHelper.Atl_Game, IconNames[type]);
            _timeText = allObjects["Time"].GetComponent<Text>();
            OnRemainTimeChange(type, seconds);
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionRemainTimeChange += OnRemainTimeChange;
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish += OnFinish;
        }

        private void OnDestroy()
        {
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionRemainTimeChange -= OnRemainTimeChange;
            MonoSingleton<CNBTimeLimitAdditionFunctionManager>.Instance.OnAdditionFunctionFinish -= OnFinish;
        }

        /// <summary>
        /// Minutes and seconds, e.g. 65 shows "01:05".
        /// </summary>
        private void OnRemainTimeChange(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type, long seconds)
        {
            if (type == _type)
            {
                _timeText.text = string.Format("{0:D2}:{1:D2}", seconds / 60, seconds % 60);
            }
        }

        private void OnFinish(CNBTimeLimitAdditionFunctionManager.DoubleFunctionType type)
        {
            if (type == _type)
            {
                MonoSingleton<CNBGameData>.Instance.doubleFunctionTypeList.Remove(type);
                Destroy(gameObject);
            }
        }
    }
}

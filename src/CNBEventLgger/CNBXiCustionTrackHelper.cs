/*
 * Builds behaviour-tracking records for level start, failure and end, and for items used or
 * gained, then hands each one to XiEventTracker. Every public Track method follows the same order.
 * It creates a fresh XiBehaviorEventModel, sets its event name from CNBCustomeTrackEventName, and
 * stamps the level label and the player's current upgrade levels and balances. It then adds the
 * event-specific fields and sends the record. Player values are read from the CNBGameData and
 * CNBDataMananger singletons at call time, so each record is a snapshot of that moment.
 */
using EvveRix;
using XiEventSystem;

namespace CNBEventLgger
{
    public class CNBXiCustionTrackHelper : Singleton<CNBXiCustionTrackHelper>
    {
        /// <summary>
        /// Fills a start_level record for the normal game type through the same helpers as
        /// TrackStartLevel, reading both data singletons.
        /// </summary>
        public void PreTrackInit()
        {
            XiBehaviorEventModel xiBehaviorEventModel = new XiBehaviorEventModel();
            xiBehaviorEventModel.event_name = CNBCustomeTrackEventName.start_level.ToString();
            UpdateGameLevelValue(CNBGameType.normal,ref xiBehaviorEventModel);
            UpdateFunctionItemValue(ref xiBehaviorEventModel);
        }
        
        
        public void TrackStartLevel(CNBGameType gameType)
        {
            XiBehaviorEventModel xiBehaviorEventModel = new XiBehaviorEventModel();
            xiBehaviorEventModel.event_name = CNBCustomeTrackEventName.start_level.ToString();
            UpdateGameLevelValue(gameType,ref xiBehaviorEventModel);
            UpdateFunctionItemValue(ref xiBehaviorEventModel);
            XiEventTracker.Instance.TrackBehaviorEvent(xiBehaviorEventModel);
        }

        /// <summary>
        /// Fail and end records carry the same fields and differ only in event name; both copy the
        /// gain collection after the shared fields.
        /// </summary>
        public void TrackFailLevel(CNBGameType gameType,CNBGainCollectionModel gainCollectionModel)
        {
            XiBehaviorEventModel xiBehaviorEventModel = new XiBehaviorEventModel();
            xiBehaviorEventModel.event_name = CNBCustomeTrackEventName.fail_level.ToString();
            UpdateGameLevelValue(gameType,ref xiBehaviorEventModel);
            UpdateFunctionItemValue(ref xiBehaviorEventModel);
            UpdateGainCollectionValue(ref xiBehaviorEventModel,gainCollectionModel);
            XiEventTracker.Instance.TrackBehaviorEvent(xiBehaviorEventModel);
        }

        public void TrackEndLevel(CNBGameType gameType,CNBGainCollectionModel gainCollectionModel)
        {
            XiBehaviorEventModel xiBehaviorEventModel = new XiBehaviorEventModel();
            xiBehaviorEventModel.event_name = CNBCustomeTrackEventName.end_level.ToString();
            UpdateGameLevelValue(gameType,ref xiBehaviorEventModel);
            UpdateFunctionItemValue(ref xiBehaviorEventModel);
            UpdateGainCollectionValue(ref xiBehaviorEventModel,gainCollectionModel);
            XiEventTracker.Instance.TrackBehaviorEvent(xiBehaviorEventModel);
            
        }
        
        /// <summary>
        /// Use and gain records differ only in event name; the prop item supplies name, type and
        /// progress.
        /// </summary>
        public void TrackUseItem(CNBGameType gameType, CNBPropItemModel propItemModel)
        {
            XiBehaviorEventModel xiBehaviorEventModel = new XiBehaviorEventModel();
            xiBehaviorEventModel.event_name = CNBCustomeTrackEventName.use_item.ToString();
            UpdateGameLevelValue(gameType,ref xiBehaviorEventModel);
            UpdateFunctionItemValue(ref xiBehaviorEventModel);
            UpdatePropItemValue(ref xiBehaviorEventModel,propItemModel);
            XiEventTracker.Instance.TrackBehaviorEvent(xiBehaviorEventModel);
        }
        
        public void TrackGainItem(CNBGameType gameType, CNBPropItemModel propItemModel)
        {
            XiBehaviorEventModel xiBehaviorEventModel = new XiBehaviorEventModel();
            xiBehaviorEventModel.event_name = CNBCustomeTrackEventName.gain_item.ToString();
            UpdateGameLevelValue(gameType,ref xiBehaviorEventModel);
            UpdateFunctionItemValue(ref xiBehaviorEventModel);
            UpdatePropItemValue(ref xiBehaviorEventModel,propItemModel);
            XiEventTracker.Instance.TrackBehaviorEvent(xiBehaviorEventModel);
        }
        
        
        private void UpdateGameLevelValue(CNBGameType gameType,ref XiBehaviorEventModel model)
        {
            // The label joins the game type's enum name and the current level with an underscore,
            // so game type normal at level 5 gives normal_5.
            model.level = gameType + "_" + CNBData.CNBGameData.Instance.GameLevel;
        }

        private void UpdateFunctionItemValue(ref XiBehaviorEventModel model)
        {
            // Upgrade levels and balances are converted to text because every field of the record
            // model is a string.
            model.fire_speed_level = CNBData.CNBGameData.Instance.CurSpeedLevel.ToString();
            model.fire_power_level = CNBData.CNBGameData.Instance.CurPowerLevel.ToString();
            model.coins_level = CNBData.CNBGameData.Instance.CurCoinLevel.ToString();
            model.offline_level = CNBData.CNBGameData.Instance.CurOfflineLevel.ToString();
            model.user_coins = CNBData.CNBDataMananger.Instance.Coin.ToString();
            model.user_diamonds = CNBData.CNBDataMananger.Instance.Diamond.ToString();
        }
        
        private void UpdateGainCollectionValue(ref XiBehaviorEventModel model,CNBGainCollectionModel gainCollectionModel)
        {
            model.in_game_coins = gainCollectionModel.in_game_coins;
            model.in_game_diamonds = gainCollectionModel.in_game_diamonds;
            model.after_game_coins = gainCollectionModel.after_game_coins;
            model.after_game_diamonds = gainCollectionModel.after_game_diamonds;
            // Both this helper and UpdatePropItemValue write progress, so on any one record the
            // value comes from whichever of them ran last.
            model.progress = gainCollectionModel.progress;

        }

        private void UpdatePropItemValue(ref XiBehaviorEventModel model,CNBPropItemModel propItemModel)
        {
            model.item_name = propItemModel.item_name;
            // The item type is converted to text with ToString before storing.
            model.item_type = propItemModel.item_type.ToString();
            model.progress = propItemModel.progress;
        }
        
        
    }
}

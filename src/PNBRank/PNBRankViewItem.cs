/*
 * Fills one leaderboard row from a LeaderBoardTopListInfo: rank badge or number, background,
 * country flag, display name, VIP styling and formatted score. The row whose rank equals
 * PNBRankManager's current user rank gets a highlight style and an edit button that swaps the name
 * label for an input field. Edited names pass through a sensitive-word filter and are sent with
 * Client.UpdateCurrentUserInfo. The player's name lives in a static field shared by every row, and
 * Update rewrites the label from it every frame while this row holds the player's info.
 */
using System;
using GiftUnityNetwork;
using CNBUtil;
using UnityEngine;
using UnityEngine.UI;
using GiftClient;

namespace PNBRank{
    public class PNBRankViewItem : MonoBehaviour {

        [SerializeField]
        private Image rankIcon;
        
        [SerializeField]
        private Image countryImg;
        
        [SerializeField]
        private Image countryBG;
        
        [SerializeField]
        private Image VIPIcon;
        
        [SerializeField]
        private Text rankNum;
        
        [SerializeField]
        private Text userName;

        [SerializeField]
        private Text userScore;

        [SerializeField] 
        private Button editButton;

        [SerializeField]
        private InputField newNameInput;

        /// <summary>
        /// Fetched from this GameObject's Image on each RefreshUI.
        /// </summary>
        private Image background;

        /// <summary>
        /// Non-null only while this row shows the current user's rank; while set, Update keeps the
        /// name label in step with myName.
        /// </summary>
        private LeaderBoardTopListInfo myInfo;
        
        /// <summary>
        /// Static, so all rows share it and it outlives refreshes; once set it wins over any name
        /// in later info.
        /// </summary>
        private static string myName;

        public void RefreshUI(LeaderBoardTopListInfo info)
        {
            // A null info leaves the row showing whatever it held before.
            if (info == null)
            {
                return;
            }

            background = GetComponent<Image>();
            // Cleared first so a reused row that no longer holds the player's rank stops rewriting
            // its name in Update.
            myInfo = null;
            
            // Ranks of 3 or less use an icon named by appending the rank, so rank 2 loads
            // cnb_rank_item_icon2; higher ranks show the number as text.
            if (info.rank <= 3)
            {
                rankIcon.gameObject.SetActive(true);
                rankNum.gameObject.SetActive(false);
                    
                rankIcon.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_rank_item_icon" + info.rank);
                    
                background.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_rank_view_item_top");
            }
            else
            {
                rankIcon.gameObject.SetActive(false);
                rankNum.gameObject.SetActive(true);
                    
                rankNum.text = info.rank.ToString();
                    
                background.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_rank_view_item_normal");
            }

            // Replaces the background chosen above when this row is the current user's.
            if (PNBRankManager.Instance.CurUserRank == info.rank)
            {
                background.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_rank_view_item_self");
                myInfo = info;
            }

            // An empty code uses the US flag; a code whose sprite fails to load uses the default
            // flag instead.
            if (info.country_code.IsNullOrEmpty())
            {
                countryImg.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_country_icon_US");
            }
            else
            {
                var tmpSprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_country_icon_" + info.country_code);
                countryImg.sprite = tmpSprite != null ? tmpSprite : CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_country_icon_default");
            }

            if (PNBRankManager.Instance.CurUserRank == info.rank)
            {
                // Keeps myName once it is set: with both names empty it becomes You, and a later
                // info with a different user_name still shows the stored name.
                if (info.user_name.IsNullOrEmpty())
                {
                    if (myName.IsNullOrEmpty())
                    {
                        myName = "You";
                    }
                    userName.text = myName;
                }
                else
                {
                    if (myName.IsNullOrEmpty())
                    {
                        myName = info.user_name;
                    }
                    userName.text = myName;
                }
                
                rankNum.color = ColorUtil.HexToColor("#007f63");
                userName.color = ColorUtil.HexToColor("#007f63");
                userScore.color = ColorUtil.HexToColor("#007f63");
                newNameInput.transform.GetChild(1).GetComponent<Text>().color = ColorUtil.HexToColor("#007f63");
                countryBG.color = ColorUtil.HexToColor("#E2FFF8");
                editButton.gameObject.SetActive(true);

                // Clearing before adding keeps repeated RefreshUI calls on one row from stacking
                // handlers.
                editButton.onClick.RemoveAllListeners();
                newNameInput.onEndEdit.RemoveAllListeners();
                
                editButton.onClick.AddListener( ()=>
                {
                    editButton.gameObject.SetActive(false);
                    userName.gameObject.SetActive(false);
                    newNameInput.gameObject.SetActive(true);
                    newNameInput.ActivateInputField();
                    newNameInput.text = userName.text;

                    newNameInput.onEndEdit.RemoveAllListeners();
                    newNameInput.onEndEdit.AddListener(delegate(string a)
                    {
                        // An empty entry sends nothing but still restores the label and edit
                        // button below.
                        if (newNameInput.text.Length > 0)
                        {
                            var value = SensitiveProcess();
                            // Sends only when the filtered name differs from the label. The label
                            // changes at once, but myName changes only in the success callback, so
                            // until then SetName in Update shows the stored name again.
                            if (!value.Equals(userName.text))
                            {
                                userName.text = value;
                                Client.UpdateCurrentUserInfo(value, null, delegate(UpdateCurrentUserAPIOutput success)
                                    {
                                        myName = value;
                                    }
                                , null);
                            }
                        }

                        userName.gameObject.SetActive(true);
                        editButton.gameObject.SetActive(true);
                        newNameInput.gameObject.SetActive(false);
                    });
                });
                
                // On the player's row, VIP users get orange text and the VIP background; others
                // get the plain country background.
                if (info.vip_user >= 1)
                {
                    VIPIcon.gameObject.SetActive(true);
                    userName.color = ColorUtil.HexToColor("#F69711");
                    newNameInput.transform.GetChild(1).GetComponent<Text>().color = ColorUtil.HexToColor("#F69711");
                    countryBG.color = ColorUtil.HexToColor("#ffffff");
                    countryBG.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_rank_item_vipbg");
                }
                else
                {
                    VIPIcon.gameObject.SetActive(false);
                    countryBG.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_country_icon_Bg");
                }
            }
            else
            {
                rankNum.color = ColorUtil.HexToColor("#ffffff");
                userName.color = ColorUtil.HexToColor("#ffffff");
                userScore.color = ColorUtil.HexToColor("#ffffff");
                countryBG.color = ColorUtil.HexToColor("#3996DE");
                userName.gameObject.SetActive(true);
                editButton.gameObject.SetActive(false);
                newNameInput.gameObject.SetActive(false);
                
                // Takes the second underscore-separated part of user_id, so a_123 gives the suffix
                // 123.
                var suffix = info.user_id.Split('_')[1];

                // When user_id has a non-empty third part, the suffix is taken from user_name's
                // second part and the row shows Player_ or VIP_ plus that suffix. Otherwise a
                // non-null user_name is shown as it is, and only a null one falls back to the
                // user_id suffix.
                if (info.user_id.Split('_').Length > 2 && !info.user_id.Split('_')[2].IsNullOrEmpty())
                {
                    suffix = info.user_name.Split('_')[1];
                    userName.text = info.vip_user < 1 ? "Player_" + suffix : "VIP_" + suffix;
                }
                else if (info.user_name != null)
                {
                    userName.text = info.user_name;
                }
                else
                {
                    userName.text = info.vip_user < 1 ? "Player_" + suffix : "VIP_" + suffix;
                }
                
                if (info.vip_user >= 1)
                {
                    VIPIcon.gameObject.SetActive(true);
                    userName.color = ColorUtil.HexToColor("#ffda00");
                    countryBG.color = ColorUtil.HexToColor("#ffffff");
                    countryBG.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_rank_item_vipbg");
                }
                else
                {
                    VIPIcon.gameObject.SetActive(false);
                    countryBG.sprite = CNBSpriteLoadHelper.LoadSprite("Rank", "cnb_country_icon_Bg");
                }
            }
            // The score comes as a number part and a unit part, each converted to int and passed
            // to RankNumberFormat for display.
            userScore.text = PNBRankManager.Instance.RankNumberFormat(Convert.ToInt32(info.score_number_part),
                Convert.ToInt32(info.score_unit_part));

        }

        public void HideItem()
        {
            gameObject.SetActive(false);
        }

        
        /// <summary>
        /// Applies the same name rule as the player branch of RefreshUI; Update calls it every
        /// frame.
        /// </summary>
        void SetName(LeaderBoardTopListInfo info)
        {
            if (info.user_name.IsNullOrEmpty())
            {
                if (myName.IsNullOrEmpty())
                {
                    myName = "You";
                }
                userName.text = myName;
            }
            else
            {
                if (myName.IsNullOrEmpty())
                {
                    myName = info.user_name;
                }
                userName.text = myName;
            }
        }

        void Update()
        {
            if (myInfo  != null)
            {
                SetName(myInfo);
            }
        }

        string SensitiveProcess()
        {
            // Builds a new filter from the Text/MinGanCi resource on each call, then replaces
            // matched words in the trimmed input with asterisks.
            Gift.Utils.SensitiveWordUtil wordUtil = new Gift.Utils.SensitiveWordUtil("Text/MinGanCi");
            wordUtil.SourctText = newNameInput.text.Trim();
            return wordUtil.Filter('*');
        }
    }
}

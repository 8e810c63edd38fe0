/*
 * Draws the result screen's 15-level reward track: four level labels, three diamond rewards and a
 * fill bar, all for the block of 15 levels the player is in. GameOverResult draws the track
 * without animation. On a level-up, OnLevelUp sets the bar one step short of the new level, and
 * MoveProcessWhenLevelUp then animates that last step. When that step lands on level 5, 10 or 15
 * of the block, OnGetLevelReward plays a burst effect, marks the reward as earned and adds
 * diamonds. Init must run first in both paths, because it loads the sprite that marks an earned
 * reward.
 */
using DG.Tweening;
using System;
using CNBGame;
using CNBUtil;
using CNBData;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace FennoTro
{
    public class CNBResultProcess : MonoBehaviour
    {
        /// <summary>
        /// Sprite name for an earned reward slot; Init loads it from the MainView group into
        /// HasGotRewardBg.
        /// </summary>
        private const string CNB_Result_Process_Bg = "cnb_result_process_select";

        [SerializeField] private Text level1;
        [SerializeField] private Text level2;
        [SerializeField] private Text level3;
        [SerializeField] private Text level4;
        
        [SerializeField] private Text reward2;
        [SerializeField] private Text reward3;
        [SerializeField] private Text reward4;
        
        [SerializeField] private Image rewardBg2;
        [SerializeField] private Image rewardBg3;
        [SerializeField] private Image rewardBg4;
        
        [SerializeField] private Image process;

        
        /// <summary>
        /// Null until Init runs, so the reward backgrounds can only be swapped after GameOverResult
        /// or OnLevelUp has called Init.
        /// </summary>
        private Sprite HasGotRewardBg;

        /// <summary>
        /// Position inside the current 15-level block: 0 to 14 after GameOverResult, 1 to 15 after
        /// OnLevelUp.
        /// </summary>
        int curLevel;

        float curProcessFillAmount;

        float endProcessFillAmount;

        /// <summary>
        /// Set only by OnLevelUp; until then MoveProcessWhenLevelUp returns at once.
        /// </summary>
        bool isLevelUpAnimation = false;
        
        /// <summary>
        /// Labels the block numbered curLevelMultiple; for block 2 the levels read Lv.31, Lv.35,
        /// Lv.40, Lv.45 and the rewards read 21, 24, 27, which is the amount OnGetLevelReward
        /// grants at levels 35, 40 and 45.
        /// </summary>
        private void Init(int curLevelMultiple)
        {
            level1.text = LevelUIFormat(curLevelMultiple * 15 + 1);
            level2.text = LevelUIFormat(curLevelMultiple * 15 + 5);
            level3.text = LevelUIFormat(curLevelMultiple * 15 + 10);
            level4.text = LevelUIFormat(curLevelMultiple * 15 + 15);

            reward2.text = (curLevelMultiple * 9 +3).ToString();  
            reward3.text = (curLevelMultiple * 9 +6).ToString(); 
            reward4.text = (curLevelMultiple * 9 +9).ToString(); 
            
            HasGotRewardBg = CNBUtil.CNBSpriteLoadHelper.LoadSprite("MainView", CNB_Result_Process_Bg);
        }

        public void GameOverResult()
        {
            // Level 22 gives block 1 (levels 16 to 30) with curLevel 7, so the first reward is
            // marked and the bar fills 7/15.
            int multiple = MonoSingleton<CNBGameController>.Instance.CurrentGameLevel / 15;
            Init(multiple);
            curLevel = MonoSingleton<CNBGameController>.Instance.CurrentGameLevel % 15;
            // Each milestone counts as earned if the current level is past it or the saved
            // GameLevel is past it. Because curLevel is at most 14 here, the third reward is
            // marked only through GameLevel.
            if (curLevel > 4 || MonoSingleton<CNBGameData>.Instance.GameLevel > multiple * 15 + 4)
            {
                rewardBg2.sprite = HasGotRewardBg;
                if (curLevel > 9 || MonoSingleton<CNBGameData>.Instance.GameLevel > multiple * 15 + 9)
                {
                    rewardBg3.sprite = HasGotRewardBg;
                    if (curLevel > 14 || MonoSingleton<CNBGameData>.Instance.GameLevel > multiple * 15 + 14)
                    {
                        rewardBg4.sprite = HasGotRewardBg;
                    }
                }
            }
            process.fillAmount = curLevel / 15f;
        }

        public void OnLevelUp()
        {
            // Without a new level, only the static game-over state is drawn.
            if (!MonoSingleton<CNBGameController>.Instance.IsNewLevel())
            {
                GameOverResult();
                return;
            }
            // Subtracting 1 keeps a multiple of 15 in the block it ends: level 30 gives (30 - 1) /
            // 15 = 1, the block for levels 16 to 30, and not block 2.
            Init((MonoSingleton<CNBGameData>.Instance.GameLevel - 1) / 15);
            isLevelUpAnimation = true;
            // Maps a multiple of 15 to 15 instead of 0, so curLevel runs from 1 to 15; level 30
            // gives 15, and the bar is set to move from 14/15 to 1.
            curLevel = MonoSingleton<CNBGameData>.Instance.GameLevel % 15 == 0? 15 : MonoSingleton<CNBGameData>.Instance.GameLevel % 15;
            curProcessFillAmount = (curLevel - 1) / 15f;
            endProcessFillAmount = curLevel / 15f;
            process.fillAmount = curProcessFillAmount;
            // Strict comparisons mark only milestones already passed. Landing exactly on 5 or 10
            // is left unmarked so the animation in MoveProcessWhenLevelUp can mark it.
            if (curLevel > 5)
            {
                rewardBg2.sprite = HasGotRewardBg;
                if (curLevel > 10)
                {
                    rewardBg3.sprite = HasGotRewardBg;
                }
            }
        }

        public void MoveProcessWhenLevelUp()
        {
            // Runs only after OnLevelUp has prepared the fill values, and only while the
            // controller still reports a new level.
            if (!isLevelUpAnimation || !MonoSingleton<CNBGameController>.Instance.IsNewLevel())
            {
                return;
            }
            
            // Levels 5, 10 and 15 of the block pair with rewardBg2, rewardBg3 and rewardBg4. Any
            // other level animates the bar for 0.5 s without a reward.
            if (curLevel == 5)
            {
                CNBUtil.CNBProgressBarAnimationUtil.ProgressAnimationSetValue(process, curProcessFillAmount,
                    endProcessFillAmount, 0.5f, () => { OnGetLevelReward(this.rewardBg2); });
            }
            else if (curLevel == 10)
            {
                CNBUtil.CNBProgressBarAnimationUtil.ProgressAnimationSetValue(process, curProcessFillAmount,
                    endProcessFillAmount, 0.5f, () => { OnGetLevelReward(this.rewardBg3); }); 
            }
            else if (curLevel == 15)
            {
                CNBUtil.CNBProgressBarAnimationUtil.ProgressAnimationSetValue(process, curProcessFillAmount,
                    endProcessFillAmount, 0.5f, () => { OnGetLevelReward(this.rewardBg4); }); 
            }
            else
            {
                CNBUtil.CNBProgressBarAnimationUtil.ProgressAnimationSetValue(process, curProcessFillAmount,
                    endProcessFillAmount, 0.5f, null);
            }
        }

        string LevelUIFormat(int level)
        {
            return "Lv." + level;
        }

        void OnGetLevelReward(Image targetImage)
        {
            CNBUtil.CNBCoinAnimationUtil.BlastParticleEffect(targetImage.transform, () =>
            {
                targetImage.sprite = HasGotRewardBg;
                // Integer division turns the level into a reward: level 10 gives 10 / 5 * 3 = 6
                // diamonds. The sprite and the diamonds change only after the burst effect
                // finishes.
                Singleton<CNBDataMananger>.Instance.Diamond += MonoSingleton<CNBGameData>.Instance.GameLevel /5 * 3;
            }, AnimationType.diamond);
        }
    }
   
}

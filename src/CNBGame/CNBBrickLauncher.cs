/*
 * Acts as the scene-wide entry point for brick waves. It owns a CNBPlaneMode component, added on
 * wake, and forwards start, restart, stop, clear and brick-crash calls to it. Bricks in play are
 * this object's children, which is what the counting and emptiness checks read. Init must run
 * after Awake has created the mode component.
 */
using System.Collections.Generic;
using CNBUtil;
using FennoTro;
using UnityEngine;
using CNBGameMode;
using EvveRix;
using XiEventSystem;


namespace CNBGame
{
    public class CNBBrickLauncher : MonoSingleton<CNBBrickLauncher>
    {
        /// <summary>
        /// Six colour codes as hex strings; this list is public and editable in the inspector,
        /// unlike the two hidden lists below.
        /// </summary>
        public List<string> BrickColorList = new List<string>()
        {
            "#00FF08",
            "#0CE9DE",
            "#0142FF",
            "#FF00BC",
            "#FF0400",
            "#FFCD00",
        };
        
        
        [HideInInspector]
        public List<string> BrickDiamondColorList = new List<string>()
        {
            "#0BC025",
            "#05C7D6",
            "#0143FF",
            "#8715D3",
            "#E509BC",
            "#FC4303",
        };
        
        [HideInInspector]
        public List<string> BrickDiamondBlurColorList = new List<string>()
        {
            "#00FF49",
            "#03EAFF",
            "#14BBFF",
            "#C300FF",
            "#FF00BB",
            "#FEDD04",
        };

        [HideInInspector]
        public bool BrickLaunchOutsideTrigger = true;

        [HideInInspector]
        public int MaxSmallBrickCount;
        
        [HideInInspector]
        public double[] BricksColorChangeLimit;
        
        CNBPlaneMode gameModeBase;
        

        void Awake()
        {
            instance = this;
            gameModeBase = this.gameObject.AddComponent<CNBPlaneMode>();

        }

        public void Init()
        {
            gameModeBase.Init();
        }

        public int GetSceneAllSmallBricks()
        {
            int count = 0;
            for (int i = 0; i < this.transform.childCount; i++)
            {
                // A brick that can still split n more times yields 2 to the power n small bricks,
                // so children with split counts 0, 2 and 3 give 1 + 4 + 8 = 13. Every child must
                // carry a CNBBrickBase.
                count += (int) Mathf.Pow(2, this.transform.GetChild(i).GetComponent<EvveRix.CNBBrickBase>().LeftSplitCount);
            }

            return count;
        }

        public float SmallBrickCrashProcess()
        {
            return CNBGameController.Instance.CurUpGradeProcess;
        }
        
        public void StartLaunch()
        {
            // The first wave starts only in the tip view's finish callback; the view is shown with
            // the label WAVE 1/3 and a 2.0 duration argument.
            var view = WindowManager.ShowView("CNBGameTipView").GetComponent<CNBGameTipView>();
            view.Init("WAVE 1/3", 2.0f, false, () =>
            {
                gameModeBase.StartLaunch();
            });

        }
        
        public void ReStartLaunch()
        {
            gameModeBase.ReStartLaunch();
        }

        public int GetCurrentWave()
        {
            return gameModeBase.CurrentWave;
        }

        public void StopLaunch()
        {
            gameModeBase.StopLaunch();
        }

        public void AfterBigBricksCrash(EvveRix.CNBBrickBase cnbBrick,Vector3 position,long attackIndex)
        {
            gameModeBase.AfterBigBricksCrash(cnbBrick,position,attackIndex);
        }

        public void ClearScene()
        {
            gameModeBase.ClearScene();
        }


        public bool IsPlaneAboveAllBalls()
        {
            // True exactly when no bricks remain as children.
            return  this.transform.childCount ==0 ? true :false;
        }
 
        
    }
}

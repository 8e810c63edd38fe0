using EvveRix;
using UnityEngine;

//砖块生成规则
namespace EvveRix
{
    /// <summary>
    /// 模式规则基类
    /// </summary>
    public abstract class CNBGameModeBase : MonoBehaviour
    {
        /// <summary>
        /// 砖块发射初始设置
        /// </summary>
        public abstract void Init();

        /// <summary>
        /// 砖块开始发射
        /// </summary>
        public abstract void StartLaunch();

        /// <summary>
        /// 砖块可以重新启动调此函数
        /// </summary>
        public abstract void ReStartLaunch();

        /// <summary>
        /// 砖块停止发射
        /// </summary>
        public abstract void StopLaunch();

        /// <summary>
        /// 小砖块销毁后调用
        /// </summary>
        public abstract void AfterSmallBricksCrash();

        /// <summary>
        /// 砖块分裂
        /// </summary>
        /// <param name="cNBBrick">当前销毁的砖块</param>
        /// <param name="position">砖块位置</param>
        /// <param name="attackIndex">攻击值</param>
        public abstract void AfterBigBricksCrash(CNBBrickBase cNBBrick, Vector3 position, long attackIndex);

        /// <summary>
        /// 清除砖块
        /// </summary>
        public abstract void ClearScene();
    }
}

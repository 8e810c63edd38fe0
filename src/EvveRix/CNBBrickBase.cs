using CNBGame;
using UnityEngine;
using Random = System.Random;

namespace EvveRix
{
    /// <summary>
    /// 砖块基类
    /// </summary>
    public abstract class CNBBrickBase : CNBGameBaseObject
    {
        /// <summary>
        /// 砖块自身数据
        /// </summary>
        [HideInInspector] public CNBBrickBaseInfo CurBrickInfo;

        /// <summary>
        /// 砖块剩余分裂次数
        /// </summary>
        [HideInInspector] public int LeftSplitCount;

        /// <summary>
        /// 砖块剩余分数
        /// </summary>
        public double _curNumber;

        /// <summary>
        /// 检查是否满足分裂条件
        /// </summary>
        /// <param name="attackIndex">攻击值</param>
        /// <returns></returns>
        protected abstract bool CheckSplit(long attackIndex);

        /// <summary>
        /// 发射自身
        /// </summary>
        /// <param name="info">砖块自身数据</param>
        /// <param name="initialSpeed">发射初速度</param>
        public abstract void Launch(CNBBrickBaseInfo info, Vector2 initialSpeed);

        /// <summary>
        /// 分裂
        /// </summary>
        public abstract void Split();

        /// <summary>
        /// 改变砖块数字颜色
        /// </summary>
        /// <param name="changeColor">改变的颜色</param>
        /// <param name="needChangeImmediately">是否立即执行改变</param>
        public abstract void ChangeNumberColor(Color changeColor, bool needChangeImmediately = true);

        /// <summary>
        /// This is a class, so every launch builds a new instance. BrickSize indexes BrickSizeList
        /// and BrickSizeSpeed; size 0 never splits, and each split lowers it by one. BrickSizeNum
        /// holds BrickSizeList[BrickSize]. AttackIndex is copied from the hit onto the split
        /// children.
        /// </summary>
        public class CNBBrickBaseInfo
        {
            /// <summary>
            /// 砖块大小
            /// </summary>
            public int BrickSize;

            /// <summary>
            /// 砖块类型
            /// </summary>
            public int BrickType;

            /// <summary>
            /// 砖块初始化数字
            /// </summary>
            public double InitialNumber;

            /// <summary>
            /// 砖块大小对应的实际大小
            /// </summary>
            public int BrickSizeNum;

            /// <summary>
            /// 此砖块已经有的攻击
            /// </summary>
            public long AttackIndex;
        }
    }
}

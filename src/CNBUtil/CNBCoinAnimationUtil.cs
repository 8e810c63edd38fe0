/*
 * Plays a one-shot coin or diamond burst. Outside Plane mode it plays a pickup sound, then spawns
 * the matching particle prefab as a child of the given transform. It invokes the caller's action
 * and schedules the spawned object's removal. The path constants are the keys passed to
 * AssetUtils.GetParticle.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace CNBUtil
{
    /// <summary>
    /// 收集硬币动画工具
    /// </summary>
    public static class CNBCoinAnimationUtil
    {
        private const string coinPrefabPath = "CNBGameCoinCollection";
        private const string diamondPrefabPath = "CNBDiamondAnimationPre";

        private const string BlastCoinPath = "CoinDiamondAnimation/CNBBlastCoinEffect";
        private const string AddCoinPath = "CoinDiamondAnimation/CNBAddCoinEffect";
        private const string BlastDiamondPath = "CoinDiamondAnimation/CNBBlastDiamondEffect";
        private const string AddDiamondPath = "CoinDiamondAnimation/CNBAddDiamondEffect";

        private static readonly Vector2 coinSize = new Vector2(60, 60);
    
        /// <summary>
        /// 爆炸动画
        /// </summary>
        /// <param name="blastCoinTransform"></param>
        /// <param name="action"></param>
        public static void BlastParticleEffect(Transform blastCoinTransform, Action action, AnimationType type = AnimationType.coin)
        {
            // In Plane mode the burst runs silently, but the particles and callback still happen.
            if (MonoSingleton<CNBGame.CNBGameController>.Instance.CurGameMode != CNBGameModeConfig.CNBGameModeType.Plane)
                HQSound.PlaySound("CNBGetCoinDiamondAudio", false);
            GameObject blastCoinObj;
            // Any type other than coin falls to the diamond burst.
            if (type== AnimationType.coin)
                blastCoinObj = UnityEngine.Object.Instantiate(AssetUtils.GetParticle(BlastCoinPath),
                    blastCoinTransform);
            else
                blastCoinObj = UnityEngine.Object.Instantiate(AssetUtils.GetParticle(BlastDiamondPath),
                    blastCoinTransform);
            // The action runs straight after the spawn, not after the effect ends.
            action?.Invoke();
            Sequence blastSequence = DOTween.Sequence();
            // The effect object is destroyed two seconds later by a DOTween sequence, which a
            // static class can run without a MonoBehaviour.
            blastSequence.AppendInterval(2.0f).AppendCallback(() => { UnityEngine.Object.Destroy(blastCoinObj); });
        }
    }
}

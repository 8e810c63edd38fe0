using DG.Tweening;
using UnityEngine;

namespace CNBGame
{
    /// <summary>
    /// One wing plane beside the player's plane in game. PNBWingPlaneLaunchTiming fires it; the
    /// charge effects of planes 1, 5 and 7 grow from nothing up to the shot.
    /// </summary>
    public class PNBGameWingPlane : MonoBehaviour
    {
        public Transform WingPlane1Effect;
        public Transform WingPlane5EffectTra;
        public Transform WingPlane7Effect;

        /// <summary>
        /// The wait of PNBWingPlaneLaunchTiming between the effect of plane 5 and its shot.
        /// </summary>
        private const float Bullet5ChargeTime = 2.5f;

        /// <summary>
        /// Id 0 is an empty slot, so the wing is hidden.
        /// </summary>
        public void SetWingPlane(int id)
        {
            gameObject.SetActive(id != 0);
        }

        /// <summary>
        /// Shows the given effect and hides the other two; null hides all.
        /// </summary>
        public void SetChildActive(GameObject child)
        {
            WingPlane1Effect.gameObject.SetActive(WingPlane1Effect.gameObject == child);
            WingPlane5EffectTra.gameObject.SetActive(WingPlane5EffectTra.gameObject == child);
            WingPlane7Effect.gameObject.SetActive(WingPlane7Effect.gameObject == child);
        }

        public void ResetBulletEffect()
        {
            WingPlane1Effect.DOKill();
            WingPlane5EffectTra.DOKill();
            WingPlane7Effect.DOKill();
            SetChildActive(null);
        }

        public void LaunchBullet(int planeId, bool isLeft)
        {
            var power = isLeft ? MonoSingleton<CNBGameController>.Instance.LeftWPInGamePower : MonoSingleton<CNBGameController>.Instance.RightWPInGamePower;
            MonoSingleton<PNBWingPlaneBulletLauncher>.Instance.LaunchBullet(planeId, power, transform.position);
        }

        /// <summary>
        /// The charge is spent by the shot: the shaking stops and the effect regrows from zero.
        /// </summary>
        public void ResetBullet1Effect()
        {
            WingPlane1Effect.DOKill();
            WingPlane1Effect.localScale = Vector3.zero;
        }

        public void ResetBullet7Effect()
        {
            WingPlane7Effect.DOKill();
            WingPlane7Effect.localScale = Vector3.zero;
        }

        public void PlayBullet5Effect()
        {
            WingPlane5EffectTra.DOKill();
            WingPlane5EffectTra.localScale = Vector3.zero;
            WingPlane5EffectTra.DOScale(1f, Bullet5ChargeTime).SetEase(Ease.Linear);
        }
    }
}

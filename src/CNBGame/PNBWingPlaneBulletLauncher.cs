using UnityEngine;

namespace CNBGame
{
    /// <summary>
    /// Parent of the live wing-plane bullets, spawned from the pools "PNBWingPlaneBullet1" to
    /// "PNBWingPlaneBullet7" by wing plane id.
    /// </summary>
    public class PNBWingPlaneBulletLauncher : MonoSingleton<PNBWingPlaneBulletLauncher>
    {
        public const string WingPlaneBullet = "PNBWingPlaneBullet";

        private void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// One bullet at the given world position, with the power of the wing that fired it.
        /// </summary>
        public void LaunchBullet(int planeId, double power, Vector3 position)
        {
            var bullet = TrashMan.spawn(WingPlaneBullet + planeId, position);
            bullet.transform.SetParent(transform, true);
            bullet.GetComponent<PNBWingPlaneBulletBase>().Launch(planeId, power);
        }

        /// <summary>
        /// Always takes child 0, since each despawn moves that child to the pool.
        /// </summary>
        public void ClearSence()
        {
            int childCount = transform.childCount;
            for (int i = 0; i < childCount; i++)
            {
                TrashMan.despawn(transform.GetChild(0).gameObject);
            }
        }
    }
}

using UnityEngine;

namespace CNBGame
{
    /// <summary>
    /// Pooled wing-plane bullet, the counterpart of CNBBullet. It rises at the bullet speed and
    /// hurts bricks through their trigger with its power; what is left of the power is its life.
    /// It goes back to the pool when the power is spent or it reaches the wing-plane bullet border.
    /// </summary>
    public class PNBWingPlaneBulletBase : CNBGameBaseObject
    {
        [HideInInspector] public int CurBulletId;

        /// <summary>
        /// Milliseconds of the launch; bullet 5 hurts each brick once per shot by it.
        /// </summary>
        [HideInInspector] public long CurCreatTime;

        [HideInInspector] public double PowerProperty;

        private void Awake()
        {
            gameObject.layer = CNBGameController.CNBWingPlaneBulletLayer;
            GameObjectType = CNBGameObjectType.WingPlaneBullet;
        }

        public void Launch(int bulletId, double power)
        {
            CurBulletId = bulletId;
            PowerProperty = power;
            CurCreatTime = TimeUtils.GetCurrentUTCMilliSeconds();
            GetComponent<Rigidbody2D>().velocity = new Vector2(0, CNBGameDataSetting.BulletMoveUpSpeed);
        }

        /// <summary>
        /// A brick takes off what it had, so a bullet of power 100 passes a brick of 30 with 70.
        /// </summary>
        public void ReduceLife(double amount)
        {
            PowerProperty -= amount;
            if (PowerProperty <= 0)
            {
                TrashMan.despawn(gameObject);
            }
        }

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.gameObject.layer == CNBGameController.CNBWingPlaneBulletBorderLayer)
            {
                TrashMan.despawn(gameObject);
            }
        }
    }
}

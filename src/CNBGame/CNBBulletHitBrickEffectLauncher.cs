/*
 * Spawns a rotated hit effect where a bullet strikes a brick, throttled so that a burst of hits
 * does not spawn one effect per hit.
 */
using FennoTro;
using UnityEngine;

namespace CNBGame
{
    public class CNBBulletHitBrickEffectLauncher : MonoSingleton<CNBBulletHitBrickEffectLauncher>
    {
        private float _lastTime = 0;
        private float _lastAngle = 0;

        
        public void LaunchBulletHitBrickEffect(Vector3 hitPosition, Vector3 brickPosition,int size)
        {
            // Points from the brick to the hit point lowered by 420. When x is below zero, 180 is
            // subtracted so the angle covers the left side: direction (-1, 0) gives -180 and (1,
            // 1) gives 45.
            var direction = (hitPosition - Vector3.up*420 - brickPosition).normalized;
            
            float angle = Mathf.Atan(direction.y/direction.x) / Mathf.PI * 180;
            
            if (direction.x < 0)
            {
                angle -= 180;
            }

            // A new effect needs a turn of more than 45 degrees from the last one spawned, or more
            // than 0.05 seconds of real time since it.
            if (Mathf.Abs(angle - _lastAngle) > 45 || Time.realtimeSinceStartup - _lastTime> 0.05f )
            {
                _lastAngle = angle;
                _lastTime = Time.realtimeSinceStartup;
                hitPosition = new Vector2(hitPosition.x,hitPosition.y-380);
                GameObject bulletHitBrickEffect = TrashMan.spawn(CNBGameViewConst.BulletHitBrickEffect, hitPosition);
                bulletHitBrickEffect.transform.SetParent(this.transform,false);
                bulletHitBrickEffect.transform.Rotate(Vector3.forward*(angle-45));
                bulletHitBrickEffect.GetComponent<CNBBulletHitBrickEffect>().Launch(Color.white,size);
            }
        }
    }
}

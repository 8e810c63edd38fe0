/*
 * Configures and plays a pooled hit particle effect, setting its colour on each launch and its
 * emitter radius by size.
 */
using UnityEngine;

namespace CNBGame
{
    public class CNBBulletHitBrickEffect : MonoBehaviour
    {
        /// <summary>
        /// Cached once; writes through this module change the particle system's shape settings
        /// directly.
        /// </summary>
        private ParticleSystem.ShapeModule _shapeModule;
        
        void Awake()
        {
            _shapeModule = this.GetComponent<ParticleSystem>().shape;
        }

        public void Launch(Color color, int size)
        {
            GetComponent<ParticleSystem>().startColor = color;
            
            // Sizes 0 to 4 set radii 1, 2.5, 4, 5 and 6; other sizes keep the radius from the
            // object's last use.
            switch (size)
            {
                case 0:
                    _shapeModule.radius = 1;
                    break;
                case 1:
                    _shapeModule.radius = 2.5f;
                    break;
                case 2:
                    _shapeModule.radius = 4;
                    break;
                case 3:
                    _shapeModule.radius = 5;
                    break;
                case 4:
                    _shapeModule.radius = 6;
                    break;
            }

            GetComponent<ParticleSystem>().Play();
        }

    }
}

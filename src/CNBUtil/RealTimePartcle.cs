/*
 * Keeps a ParticleSystem on the same object moving while Time.timeScale is zero. Each frame it
 * measures real elapsed time and, when paused, steps the system by that amount with Simulate. When
 * time runs normally it only records the timestamp and leaves the system to Unity.
 */
using UnityEngine;

namespace CNBUtil
{
    public class RealTimePartcle : MonoBehaviour
    {
        #region parameters
        private ParticleSystem _particle;
        private float _deltaTime;
        private float _timeAtLastFrame;
        #endregion

        #region Unity events
        void Awake()
        {
            _particle = GetComponent<ParticleSystem>();
        }

        void Update()
        {
            if(_particle == null)
                return;
            
            // 用realtimeSinceStartup计算出真实时间流逝，不受Time.timeScale影响
            _deltaTime = Time.realtimeSinceStartup - _timeAtLastFrame;
            // The timestamp is taken every frame, paused or not, so a pause simulates only the
            // time since the last frame. _timeAtLastFrame starts at 0, so a first Update while
            // paused simulates the whole time since startup.
            _timeAtLastFrame = Time.realtimeSinceStartup;
           
            // 判断是否为暂停状态，暂停时Time.timeScale == 0
            if (Mathf.Abs(Time.timeScale) < 0.000001f)
            {
                // restart false continues from the current state, and children are not simulated.
                // Play keeps the system in the playing state.
                _particle.Simulate(_deltaTime, false, false);  
                _particle.Play();
            }
        }
        #endregion
    }
}

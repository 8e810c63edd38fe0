/*
 * Makes this object trail a target transform with smoothing. Awake records the offset and start
 * position, OnEnable snaps back to the start, and FixedUpdate eases toward the target plus that
 * offset.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CNBGame
{
    public class PNBWingPlaneMoveController : MonoBehaviour
    {
        public float Speed = 10f;
        
        [SerializeField]
        private Transform _gamePlaneTra;
        
        private Vector3 _distance;
        
        private Vector3 _startPos;

        private void Awake()
        {
            _distance = transform.position - _gamePlaneTra.position;
            _startPos = transform.position;
        }
        

        private void OnEnable()
        {
            transform.position = _startPos;
        }

        private void FixedUpdate()
        {
            var target = _gamePlaneTra.position+_distance;
            // Lerp factor is Speed × fixedDeltaTime; 10 × 0.02 = 0.2 closes a fifth of the gap
            // each physics step.
            transform.position = Vector3.Lerp(transform.position, target, Speed * Time.fixedDeltaTime);
        }
    }
}

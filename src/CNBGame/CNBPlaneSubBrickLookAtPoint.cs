/*
 * Each frame points its object's forward axis at the target's x and y at world z = 1, using its
 * own transform when no target is set.
 */
using UnityEngine;

namespace CNBGame
{
    public class CNBPlaneSubBrickLookAtPoint : MonoBehaviour
    {
        [SerializeField] private Transform targetTransform;

        private void Awake()
        {
            if (targetTransform == null)
            {
                targetTransform = transform;
            }
        }

        void Update()
        {
            transform.LookAt(new Vector3(targetTransform.position.x,targetTransform.position.y,1));
        }
    }
}

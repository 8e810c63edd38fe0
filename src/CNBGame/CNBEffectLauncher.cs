/*
 * Moves one inspector-assigned particle system to the given position and replays it, so
 * overlapping calls restart the same effect.
 */
using UnityEngine;

namespace CNBGame
{
    public class CNBEffectLauncher : MonoSingleton<CNBEffectLauncher>
    {
        [SerializeField] GameObject planeBoomSingle = null;

        public void LaunchPlaneBoomEffect(Vector3 position)
        {
            planeBoomSingle.transform.position = position;
            planeBoomSingle.GetComponent<ParticleSystem>().Play();
        }
    }
}

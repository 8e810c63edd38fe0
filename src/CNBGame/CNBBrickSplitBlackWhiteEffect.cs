/*
 * Sizes a pooled split effect by brick size and plays one of its child particle systems, chosen at
 * random.
 */
using UnityEngine;

namespace CNBGame
{
    public class CNBBrickSplitBlackWhiteEffect : MonoBehaviour
    {
        public void Launch(int size)
        {
            // Sizes 0 to 4 scale to 25 plus 10 per step, so size 2 gives 45; any other size keeps
            // whatever scale the pooled object already had.
            switch (size)
            {
                case 0:
                    transform.localScale = Vector3.one * 25;
                    break;
                case 1:
                    transform.localScale = Vector3.one * 35;
                    break;
                case 2:
                    transform.localScale = Vector3.one * 45;
                    break;
                case 3:
                    transform.localScale = Vector3.one * 55;
                    break;
                case 4:
                    transform.localScale = Vector3.one * 65;
                    break;
            }

            var childIndex = UnityEngine.Random.Range(0, 6);

            if (transform.childCount > childIndex)
            {
                transform.GetChild(childIndex).GetComponent<ParticleSystem>().Play();
            }
        }

    }
}

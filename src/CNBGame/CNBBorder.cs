/*
 * Marks a wall object with its side and puts it on the border physics layer as soon as it wakes.
 */
using UnityEngine;

namespace CNBGame
{
    public class CNBBorder : CNBGameBaseObject
    {
        public CNBBorderType BorderType;

        private void Awake()
        {
            gameObject.layer = CNBGameController.CNBBorderLayer;
        }

    }
}

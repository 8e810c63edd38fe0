/*
 * Holds one upgrade step: a level, a double property value and a cost.
 */
namespace CNBGame
{
    using UnityEngine;

    public class CNBUpgradePropertyModel
    {
        public int Level;
        public double Property;
        public int Cost;
    }
}

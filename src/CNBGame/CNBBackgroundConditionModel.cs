/// <summary>
/// CNBGame
/// </summary>
namespace CNBGame
{
    using UnityEngine;

    /// <summary>
    /// Class: CNBBackgroundConditionModel
    /// </summary>
    public class CNBBackgroundConditionModel
    {
        /// <summary>
        /// Filled by column name in GetUnlockBackGroundConditionModels; an absent column leaves its
        /// field at 0 or null.
        /// </summary>
        public int ID;
        public int Order;
        public string Name;
        public int Type;
        public int UnlockNumber;
        public string Description;
        /// <summary>
        /// Color is an integer; ShadowColor stays the raw CSV string.
        /// </summary>
        public int Color;
        public string BrickParticle;
        public string ShadowColor;
    }
}

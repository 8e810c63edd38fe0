/// <summary>
/// CNBGame
/// </summary>
namespace CNBGame
{
    using UnityEngine;

    /// <summary>
    /// Class: CNBBulletConditionModel
    /// </summary>
    public class CNBBulletConditionModel
    {
        public int ID;
        public int Order;
        public string Name;
    }
}

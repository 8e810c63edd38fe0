/// <summary>
/// CNBGame
/// </summary>
namespace CNBGame
{
    using UnityEngine;

    /// <summary>
    /// Class: CNBCannonConditionModel
    /// </summary>
    public class CNBCannonConditionModel
    {
        /// <summary>
        /// GetUnlockCannonConditionModels fills these fields by matching CSV headers by name, so
        /// field order here need not match column order. Every field except Name is an int, and an
        /// absent column leaves 0.
        /// </summary>
        public int ID;
        public int Order;
        public string Name;
        public int TypeCoinsNum;
        public int TypeDiamondsNum;
        public int FireSpeed;
        public int FirePower;
        public int Coins;
        public int BasicPower;
        public int NeedUnlockLast;
        public int GameDay;
        public int ReachPoints;
        public int CompleteLevel;

    }
}

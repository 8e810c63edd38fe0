/*
 * Base component carrying a type tag that borders and bullets set on themselves.
 */
using UnityEngine;

namespace CNBGame
{
    public class CNBGameBaseObject:MonoBehaviour
    {
        public CNBGameObjectType GameObjectType;
    }
}

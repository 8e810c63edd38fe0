/*
 * Keeps a serialized sprite array and a name-to-index dictionary so that a sprite can be fetched
 * by name. Init must run before GetSprite; until then every lookup returns null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CNBUtil
{
    /// <summary>
    /// Runs in the editor as well as in play mode.
    /// </summary>
    [ExecuteInEditMode]
    public class CNBSpriteData : MonoBehaviour
    {
 
        [SerializeField]
        public Sprite[] sprites; //此数组用于序列化[ExecuteInEditMode]运行后才有的所有Sprite
 
        /// <summary>
        /// Not serialized, so it is empty again whenever the component is reloaded.
        /// </summary>
        private Dictionary<string, int> Index = new Dictionary<string, int>();   //此字典用于把Dictionary的值用索引保存到这个字典中填充
 
        private int spriteIndex;  //中间值
 
        public Sprite[] SetSP
        {
            set
            {
                sprites = value;
            }
        }
 
        public void Init() //这个函数再游戏中调用(相当于Awake()或Start()，只不过变成在其他脚本里面被触发)
        {
            // The index is filled only while it is empty, so repeated Init calls do nothing. Two
            // sprites with the same name make Add throw.
            if (Index.Count == 0)
            {
                for (int i = 0; i < sprites.Length; i++)
                {
                    Index.Add(sprites[i].name, i);//key为sprites元素的名字
                }
            }
        }
 
        public Sprite GetSprite(string spName)//Sprite获取函数
        {
            // spriteIndex is a field reused as the out target on every lookup.
            if (Index.TryGetValue(spName, out spriteIndex))
            {//tryGet能尝试获取，获取不到，不会报错
                return sprites[spriteIndex];
            }
 
            return null;
        }
    }
}

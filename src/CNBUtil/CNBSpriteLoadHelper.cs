/*
 * Finds a sprite by atlas name and sprite name. It loads each atlas prefab from Resources under
 * Prefabs/Atlas/CNBAtlas plus the atlas name, then caches its CNBSpriteData in a static
 * dictionary. LoadSprite loads and indexes one atlas on first request. Init loads and indexes all
 * eight named atlases at once. Both end in CNBSpriteData.GetSprite, which returns null for an
 * unknown sprite name.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using Object = UnityEngine.Object;

namespace CNBUtil
{
    public class CNBSpriteLoadHelper : MonoBehaviour
    {   
        /// <summary>
        /// Each constant is appended to the Resources path, so Bullet resolves to
        /// Prefabs/Atlas/CNBAtlasBullet.
        /// </summary>
        public const string Atl_Bullet = "Bullet";
        public const string Atl_Game = "Game";
        public const string Atl_MainView = "MainView";
        public const string Atl_DailyReward = "DailyReward";
        public const string Atl_DailyTasks = "DailyTasks";
        public const string Atl_DiamondStore = "DiamondStore";
        public const string Atl_Map = "Map";
        public const string Atl_Rank = "Rank";
        
        /// <summary>
        /// Static, so the cache outlives scenes and is shared by every caller. Its values are
        /// components on the loaded prefab assets, not on scene instances.
        /// </summary>
        private static Dictionary<string, CNBSpriteData> spriteDatas = new Dictionary<string, CNBSpriteData>();

        public static Sprite LoadSprite(string atlName, string spriteName)
        {
            if (!spriteDatas.ContainsKey(atlName))
            {
                // If no prefab exists at that path, go is null and GetComponent throws before
                // anything is cached.
                var go = Resources.Load("Prefabs/Atlas/CNBAtlas" + atlName) as GameObject;
                // The atlas's name index is built here, so lookups work before or without Init.
                spriteDatas.Add(atlName,go.GetComponent<CNBSpriteData>());
                spriteDatas[atlName].Init();
            }

            // An atlas name that is neither cached nor loadable never reaches this line. A missing
            // sprite name returns null.
            return spriteDatas[atlName].GetSprite(spriteName);
        }

        /// <summary>
        /// Caches every atlas; setting by key lets it run after LoadSprite has cached one of them.
        /// </summary>
        public static void Init()
        {
            var go = Resources.Load("Prefabs/Atlas/CNBAtlasBullet") as GameObject;
            spriteDatas[Atl_Bullet] = go.GetComponent<CNBSpriteData>();
            
            var go1 = Resources.Load("Prefabs/Atlas/CNBAtlasGame") as GameObject;
            spriteDatas[Atl_Game] = go1.GetComponent<CNBSpriteData>();
                    
            var go2= Resources.Load("Prefabs/Atlas/CNBAtlasMainView") as GameObject;
            spriteDatas[Atl_MainView] = go2.GetComponent<CNBSpriteData>();
                    
            var go3 = Resources.Load("Prefabs/Atlas/CNBAtlasDailyReward") as GameObject;
            spriteDatas[Atl_DailyReward] = go3.GetComponent<CNBSpriteData>();
                    
            var go4= Resources.Load("Prefabs/Atlas/CNBAtlasDailyTasks") as GameObject;
            spriteDatas[Atl_DailyTasks] = go4.GetComponent<CNBSpriteData>();
                    
            var go5 = Resources.Load("Prefabs/Atlas/CNBAtlasDiamondStore") as GameObject;
            spriteDatas[Atl_DiamondStore] = go5.GetComponent<CNBSpriteData>();
                    
            var go6 = Resources.Load("Prefabs/Atlas/CNBAtlasMap") as GameObject;
            spriteDatas[Atl_Map] = go6.GetComponent<CNBSpriteData>();
                    
            var go7 = Resources.Load("Prefabs/Atlas/CNBAtlasRank") as GameObject;
            spriteDatas[Atl_Rank] = go7.GetComponent<CNBSpriteData>();

            // Every cached atlas is indexed, including any LoadSprite already indexed. Those
            // return early because CNBSpriteData.Init skips a non-empty index.
            foreach (var item in spriteDatas)
            {
                item.Value.Init();
            }
        }
        
        /// <summary>
        /// Loads the grey material from Resources on each call rather than caching it here.
        /// </summary>
        public static Material GetImgGrayMaterial()
        {
            return Resources.Load<Material>("Materials/ImageGray");
        }
    }
}

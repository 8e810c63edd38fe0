using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// Each test starts from a clean state: the engine stand-in (objects, time, PlayerPrefs, tweens)
    /// and the static state of the game's singletons and caches.
    /// </summary>
    public abstract class GameTest
    {
        protected GameTest()
        {
            TestEnv.Reset();
        }
    }

    public static class TestEnv
    {
        private static readonly Assembly Game = typeof(CSVLoader).Assembly;

        public static void Reset()
        {
            EngineLoop.Reset();
            GiftClient.Client.ResetServer();
            Set(typeof(PNBRank.PNBRankViewItem), "myName", null);
            foreach (var type in Game.GetTypes())
            {
                if (type.IsGenericTypeDefinition)
                {
                    continue;
                }

                // Static caches (sprite atlases, observers, window registries, …) start empty.
                foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                {
                    if (!f.IsLiteral && (typeof(IDictionary).IsAssignableFrom(f.FieldType) || typeof(IList).IsAssignableFrom(f.FieldType) && !f.FieldType.IsArray))
                    {
                        (f.GetValue(null) as IDictionary)?.Clear();
                        (f.GetValue(null) as IList)?.Clear();
                    }
                }

                for (var t = type; t != null; t = t.BaseType)
                {
                    if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Singleton<>) || t.GetGenericTypeDefinition() == typeof(MonoSingleton<>)))
                    {
                        foreach (var f in t.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
                        {
                            f.SetValue(null, null);
                        }
                    }
                }
            }
        }

        /// <summary>The atlas prefabs CNBSpriteLoadHelper loads, each with a CNBSpriteData holding no sprites (there is no art).</summary>
        public static void Atlases()
        {
            foreach (var atlas in new[] { "Bullet", "Game", "MainView", "DailyReward", "DailyTasks", "DiamondStore", "Map", "Rank" })
            {
                EngineLoop.CreatePrefab("Prefabs/Atlas/CNBAtlas" + atlas).AddComponent<CNBUtil.CNBSpriteData>().sprites = new Sprite[0];
            }
        }

        /// <summary>The start's set-up steps (CNBGameSetUp with the atlases), run to their end.</summary>
        public static void SetUp()
        {
            Atlases();
            new GameObject("CNBGameSetUp").AddComponent<EvveRix.CNBGameSetUp>();
            Run(0.5f);
        }

        /// <summary>A TrashMan pool whose prefab carries the given components, named as the code spawns it.</summary>
        public static GameObject Pool(string name, params Type[] components)
        {
            var prefab = EngineLoop.CreatePrefab("Pools/" + name, name);
            foreach (var component in components)
            {
                prefab.AddComponent(component);
            }
            TrashMan.instance.recycleBinCollection.Add(new TrashManRecycleBin { prefab = prefab });
            return prefab;
        }

        /// <summary>What a round spawns or loads: the pools of bricks (types 1-3), bullets, effects, coins and tools, and the plane model.</summary>
        public static void RoundPrefabs()
        {
            new GameObject("TrashMan").AddComponent<TrashMan>();
            for (var type = 1; type <= 3; type++)
            {
                var brick = Pool("CNBPlaneBrick" + type);
                Child(brick, "BaseImage", typeof(UnityEngine.UI.Image));
                Child(brick, "Number", typeof(UnityEngine.UI.Text));
                brick.AddComponent<CNBGame.CNBPlaneBrick>();
            }
            var bullet = Pool("CNBBullet", typeof(Rigidbody2D));
            Child(bullet, "Image", typeof(UnityEngine.UI.Image));
            bullet.AddComponent<CNBGame.CNBBullet>();
            Pool("CNBBrickSplitWhiteEffect", typeof(CNBGame.CNBBrickSplitBlackWhiteEffect));
            Pool("CNBBulletHitBrickEffect", typeof(ParticleSystem), typeof(CNBGame.CNBBulletHitBrickEffect));
            var coin = Pool("CNBGameCoinCollection");
            Child(coin, "CoinImage", typeof(UnityEngine.UI.Image));
            Child(coin, "CoinValue", typeof(UnityEngine.UI.Text));
            Child(coin, "Star", typeof(ParticleSystem));
            coin.AddComponent<CNBGame.CNBGameCoinCollection>();
            var tool = Pool("CNBGameTool", typeof(Rigidbody2D)).AddComponent<CNBGame.CNBGameTool>();
            tool.image = Child(tool.gameObject, "image", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>();
            tool.outside = Child(tool.gameObject, "outside", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>();
            var model = EngineLoop.CreatePrefab("Prefabs/Game/GunCarriageModel/CNBGunCarriageModel" + CNBData.CNBDataMananger.Instance.CurrentCannonSkinID);
            Child(model, "Body", typeof(UnityEngine.UI.Image));
            Child(model, "Shield");
            Child(model, "Fire");
            model.AddComponent<CNBGameGunCarriage.CNBGunCarriageModel>();
        }

        /// <summary>Sets a private or serialized field, as a prefab's saved values would (a static one when the target is a Type).</summary>
        public static void Set(object target, string field, object value) => Field(target, field).SetValue(target is Type ? null : target, value);

        /// <summary>Reads a private field (a static one when the target is a Type).</summary>
        public static T Get<T>(object target, string field) => (T)Field(target, field).GetValue(target is Type ? null : target);

        private static FieldInfo Field(object target, string field)
        {
            var flags = BindingFlags.Public | BindingFlags.NonPublic | (target is Type ? BindingFlags.Static : BindingFlags.Instance);
            for (var t = target as Type ?? target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, flags);
                if (f != null)
                {
                    return f;
                }
            }

            throw new ArgumentException(field);
        }

        /// <summary>Runs frames for the given seconds.</summary>
        public static void Run(float seconds) => EngineLoop.Run(seconds);

        /// <summary>Runs the body under a culture that writes decimals with a comma, as some devices do, then restores the culture.</summary>
        public static void UnderCommaCulture(Action body)
        {
            var culture = CultureInfo.CurrentCulture;
            var comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            try
            {
                body();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>Adds a child with the given name (and components) under the parent.</summary>
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}

using System;
using System.Collections;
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

        /// <summary>Sets a private or serialized field, as a prefab's saved values would (a static one when the target is a Type).</summary>
        public static void Set(object target, string field, object value)
        {
            var flags = BindingFlags.Public | BindingFlags.NonPublic | (target is Type ? BindingFlags.Static : BindingFlags.Instance);
            for (var t = target as Type ?? target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, flags);
                if (f != null)
                {
                    f.SetValue(target is Type ? null : target, value);
                    return;
                }
            }

            throw new ArgumentException(field);
        }

        /// <summary>Reads a private field.</summary>
        public static T Get<T>(object target, string field)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null)
                {
                    return (T)f.GetValue(target);
                }
            }

            throw new ArgumentException(field);
        }

        /// <summary>Runs frames for the given seconds.</summary>
        public static void Run(float seconds) => EngineLoop.Run(seconds);

        /// <summary>Adds a child with the given name (and components) under the parent.</summary>
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}

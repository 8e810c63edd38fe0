using System;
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
            foreach (var type in Game.GetTypes())
            {
                if (type.IsGenericTypeDefinition)
                {
                    continue;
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

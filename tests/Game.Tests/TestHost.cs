using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in engine keeps its objects, scenes and time in static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// The host's part for tests: a fresh engine with its own persistent-data folder, and setting the
    /// serialized fields that a scene would fill in.
    /// </summary>
    public static class TestHost
    {
        // PathsList caches the persistent-data path in static fields, so the whole run shares one
        // folder, emptied at each Reset.
        static readonly string s_Folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        /// <summary>Destroys every object, resets time and input, and empties the persistent-data folder.</summary>
        public static string Reset()
        {
            PlayerLoop.Reset();
            // A static the game keeps for the whole run: a fresh start has no characters yet.
            PlayerManager.AreCharactersCreated = false;
            if (Directory.Exists(s_Folder))
            {
                Directory.Delete(s_Folder, true);
            }
            Directory.CreateDirectory(s_Folder);
            PlayerLoop.PersistentDataPath = s_Folder;
            return s_Folder;
        }

        /// <summary>Sets a field (public or private, declared on the type or a base) as the inspector would.</summary>
        public static T Set<T>(T target, string field, object value)
        {
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (info != null)
                {
                    info.SetValue(target, value);
                    return target;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        /// <summary>A new active GameObject holding a component of type T.</summary>
        public static T Make<T>(string name = null) where T : Component
        {
            return new GameObject(name ?? typeof(T).Name).AddComponent<T>();
        }
    }
}

// Stand-in for the Unity engine, not the engine: only what adMobManager, the example and the tests
// call. There is no screen, so what the player would see is printed to standard output.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject) gameObject.destroyed = true;
        }

        // Nothing to do: no scenes are loaded here, so every object lives for the whole run.
        public static void DontDestroyOnLoad(Object target) { }
    }

    public class GameObject : Object
    {
        readonly string name;
        readonly List<MonoBehaviour> components = new List<MonoBehaviour>();
        internal bool destroyed;

        public GameObject(string name) { this.name = name; }

        public void SetActive(bool value)
        {
            Console.WriteLine($"{name} {(value ? "shown" : "hidden")}");
        }

        public T AddComponent<T>() where T : MonoBehaviour, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Call(component, "Awake", null);
            return component;
        }

        // Calls the method on each component that has it, as the engine does for Start and
        // OnApplicationQuit and a UI button does for a public method.
        public void SendMessage(string methodName, object value = null)
        {
            if (destroyed) return;
            bool received = false;
            foreach (var component in components.ToArray())
                received |= Call(component, methodName, value);
            if (!received) throw new MissingMethodException($"SendMessage {methodName} has no receiver");
        }

        // Public or private, with the value where the method takes one.
        static bool Call(MonoBehaviour component, string methodName, object value)
        {
            var method = component.GetType().GetMethod(methodName,
                BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (method == null) return false;
            var args = method.GetParameters().Length == 0 ? null : new[] { value };
            method.Invoke(component, BindingFlags.DoNotWrapExceptions, null, args, null);
            return true;
        }
    }

    public class MonoBehaviour : Object
    {
        public GameObject gameObject { get; internal set; }

        public static void print(object message) => Console.WriteLine(message);
    }

    // Kept in memory for the run, and empty at its start: nothing is bought.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> values = new Dictionary<string, int>();

        public static bool HasKey(string key) => values.ContainsKey(key);
        public static int GetInt(string key) => values.TryGetValue(key, out var value) ? value : 0;
        public static void SetInt(string key, int value) => values[key] = value;
        public static void DeleteAll() => values.Clear();
    }
}

// Imported by adMobManager and not used by it.
namespace UnityEngine.SceneManagement { }
namespace UnityEngine.UI { }

// Stand-in for the loader: BepInEx's plug-in base, attributes, config, logging and chainloader
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        public ConfigFile Config { get; } = new();
        public ManualLogSource Logger { get; }
        protected BaseUnityPlugin() { Logger = new(GetType().GetCustomAttribute<BepInPlugin>()?.Name); }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public BepInPlugin(string GUID, string Name, string Version) { (this.GUID, this.Name, this.Version) = (GUID, Name, Version); }
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags { HardDependency = 1, SoftDependency = 2 }
        public BepInDependency(string DependencyGUID, DependencyFlags Flags = DependencyFlags.HardDependency) { (this.DependencyGUID, this.Flags) = (DependencyGUID, Flags); }
        public string DependencyGUID { get; }
        public DependencyFlags Flags { get; }
    }
}

namespace BepInEx.Configuration
{
    public class ConfigFile
    {
        static readonly Dictionary<string, object> entries = new();
        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description = null)
        {
            // Entries live only in memory, in one dictionary shared by every ConfigFile, and the
            // description is ignored; BepInEx keeps a .cfg file for each plug-in.
            if (!(entries.TryGetValue(section + "\n" + key, out var e) && e is ConfigEntry<T> c)) entries[section + "\n" + key] = c = new() { Value = defaultValue };
            return c;
        }
    }

    public class ConfigEntry<T> { public T Value { get; set; } }
}

namespace BepInEx.Logging
{
    public static class Logger { public static readonly List<string> Logs = new(); }

    public class ManualLogSource
    {
        readonly string source;
        public ManualLogSource(string sourceName) { source = sourceName; }
        /// <summary>
        /// Messages only go to Logger.Logs, while BepInEx writes them to its console and log file.
        /// </summary>
        public void LogWarning(object data) => Logger.Logs.Add($"[Warning:{source}] {data}");
        public void LogError(object data) => Logger.Logs.Add($"[Error:{source}] {data}");
    }
}

namespace BepInEx.Bootstrap
{
    public static class Chainloader
    {
        static GameObject manager;

        /// <summary>
        /// Loads plug-in types from the assemblies passed in; BepInEx's Chainloader.Start takes no
        /// arguments and scans the plugins folder.
        /// </summary>
        public static List<BaseUnityPlugin> Start(params Assembly[] assemblies)
        {
            var loaded = new HashSet<string>();
            var todo = assemblies.SelectMany(a => a.GetTypes()).Where(t => t.IsSubclassOf(typeof(BaseUnityPlugin)) && Meta(t) != null).ToList();
            var result = new List<BaseUnityPlugin>();
            bool Waits(BepInDependency d) => !loaded.Contains(d.DependencyGUID) && todo.Any(t => Meta(t).GUID == d.DependencyGUID);
            for (var next = todo.Find(t => !Deps(t).Any(Waits)); next != null; next = todo.Find(t => !Deps(t).Any(Waits)))
            {
                todo.Remove(next);
                var m = Meta(next);
                var missing = Deps(next).FirstOrDefault(d => d.Flags == BepInDependency.DependencyFlags.HardDependency && !loaded.Contains(d.DependencyGUID));
                if (missing != null) new ManualLogSource("BepInEx").LogError($"Skipping [{m.Name} {m.Version}] because of missing hard dependency [{missing.DependencyGUID}]");
                else { loaded.Add(m.GUID); result.Add((BaseUnityPlugin)(manager ? manager : manager = new GameObject("BepInEx_Manager")).AddComponent(next)); }
            }
            return result;
        }

        static BepInPlugin Meta(Type t) => t.GetCustomAttribute<BepInPlugin>();
        static IEnumerable<BepInDependency> Deps(Type t) => t.GetCustomAttributes<BepInDependency>();
    }
}

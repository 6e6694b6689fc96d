// Stand-in for the engine: the frame loop, cloning, asset loading, time, input, drawing and logs
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using RoR2.Projectile;

namespace UnityEngine;

public static class Engine
{
    internal static readonly List<GameObject> all = new();
    static readonly List<(double t, Action a)> pending = new();
    const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    public static void MakePrefab(GameObject go) => go.prefab = true;

    /// <summary>
    /// Each tick runs FixedUpdate, Update and OnGUI once, with fixedDeltaTime set to deltaTime.
    /// Unity uses a fixed step, may run FixedUpdate several times or not at all in a frame, and
    /// calls OnGUI once per GUI event.
    /// </summary>
    public static void Tick(float deltaTime)
    {
        Time.deltaTime = Time.fixedDeltaTime = deltaTime;
        Time.now += deltaTime;
        while (pending.Count > 0 && pending[0].t <= Time.now + 1e-4)
        {
            var a = pending[0].a;
            pending.RemoveAt(0);
            a();
        }
        all.RemoveAll(g => g.dead);
        var live = all.Where(g => !g.IsPrefab).SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();
        bool On(MonoBehaviour b) => b && b.awoken && b.enabled && b.gameObject.activeInHierarchy;
        foreach (var b in live.Where(b => On(b) && !b.started)) { b.started = true; Send(b, "Start"); }
        foreach (var m in new[] { "FixedUpdate", "Update", "OnGUI" })
        {
            if (m == "OnGUI") GUI.BeginFrame();
            foreach (var b in live) if (On(b) && b.started) Send(b, m);
        }
        Input.EndFrame();
    }

    internal static void Later(double delay, Action a)
    {
        var t = Time.now + delay;
        var i = pending.FindIndex(p => p.t > t);
        pending.Insert(i < 0 ? pending.Count : i, (t, a));
    }

    internal static bool Send(Component c, string message)
    {
        if (c is MonoBehaviour)
            for (var t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                if (t.GetMethod(message, Inst, null, Type.EmptyTypes, null) is { } m) { ((Action)m.CreateDelegate(typeof(Action), c))(); return true; }
        return false;
    }

    internal static IEnumerable<GameObject> Tree(GameObject g) => g.transform.kids.ToList().SelectMany(k => Tree(k.gameObject)).Prepend(g);

    internal static void Awake(Component c) { if (c.awoken) return; c.awoken = true; Send(c, "Awake"); }

    internal static void Wake(GameObject g) { if (!g.IsPrefab) Tree(g).Where(x => x.activeInHierarchy).SelectMany(x => x.comps).ToList().ForEach(Awake); }

    /// <summary>
    /// With no delay the object dies at once, and OnDestroy is sent without OnDisable; Unity delays
    /// destruction until after the current Update loop and calls OnDisable first.
    /// </summary>
    internal static void Destroy(Object o, float delay)
    {
        if (!o || o.dying) return;
        if (delay > 0f) { Later(delay, () => Destroy(o, 0f)); return; }
        o.dying = true;
        var tree = o is GameObject g ? Tree(g).ToList() : new();
        var comps = o is Component k ? new() { k } : tree.SelectMany(x => x.comps).ToList();
        foreach (var c in comps) if (c.awoken) Send(c, "OnDestroy");
        foreach (var c in comps) { c.dead = true; c.gameObject.comps.Remove(c); }
        tree.FirstOrDefault()?.transform.SetParent(null);
        foreach (var x in tree.Append(o)) x.dead = true;
    }

    internal static Object Clone(Object o, Transform parent, (Vector3, Quaternion)? place = null)
    {
        if (!o) throw new ArgumentException("The Object you want to instantiate is null.");
        var src = o as GameObject ?? (o as Component)?.gameObject;
        if (src == null) return o.Copy();
        var map = new Dictionary<object, object>();
        var root = Copy(src, map);
        foreach (var kv in map.ToList()) if (kv.Key is Component c and not Transform) Fields(c, kv.Value, map);
        root.name = src.name + "(Clone)";
        root.transform.SetParent(parent);
        if (place is var (pos, rot)) (root.transform.position, root.transform.rotation) = (pos, rot);
        Wake(root);
        return o is Component oc ? (Object)map[oc] : root;
    }

    static GameObject Copy(GameObject s, Dictionary<object, object> map)
    {
        var g = new GameObject(s.name) { self = s.self };
        (map[s], map[s.transform]) = (g, g.transform);
        (g.transform.position, g.transform.rotation) = (s.transform.position, s.transform.rotation);
        foreach (var c in s.comps.Where(c => c is not Transform)) g.Attach((Component)(map[c] = Activator.CreateInstance(c.GetType(), true)));
        foreach (var k in s.transform.kids) Copy(k.gameObject, map).transform.SetParent(g.transform);
        return g;
    }

    /// <summary>
    /// Copies every instance field not marked NonSerialized, private ones included. Unity's
    /// Instantiate copies only serialized fields and also remaps references inside arrays and
    /// lists, which here keep pointing at the source.
    /// </summary>
    static void Fields(object s, object d, Dictionary<object, object> map)
    {
        for (var t = s.GetType(); t != typeof(Component); t = t.BaseType)
            foreach (var f in t.GetFields(Inst).Where(f => !f.IsNotSerialized))
            {
                var v = f.GetValue(s);
                if (v != null && map.TryGetValue(v, out var r)) v = r;
                else if (v is Array a) v = a.Clone();
                else if (v is ICollection && v.GetType().IsGenericType) v = Activator.CreateInstance(v.GetType(), v);
                f.SetValue(d, v);
            }
    }
}

public class AssetBundle : Object
{
    readonly Dictionary<string, Object> assets = new();

    /// <summary>
    /// Parses a text listing of objects, sprites and materials, not a binary bundle as Unity does.
    /// </summary>
    public static AssetBundle LoadFromMemory(byte[] binary)
    {
        var b = new AssetBundle();
        foreach (var line in Encoding.UTF8.GetString(binary).Split('\n'))
        {
            var w = line.Trim().TrimStart('\uFEFF').Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length < 2 || w[0][0] == '#') continue;
            if (w[0] == "Sprite") b.assets[w[1]] = new Sprite(w[1]);
            if (w[0] == "Material") b.assets[w[1]] = new Material(w[1]);
            if (w[0] != "GameObject") continue;
            Transform t = null;
            foreach (var p in w[1].Split('/'))
            {
                var n = t ? t.kids.FirstOrDefault(k => k.name == p) : b.LoadAsset<GameObject>(p)?.transform;
                if (!n)
                {
                    var g = new GameObject(p);
                    if (t) g.transform.SetParent(t);
                    else Engine.MakePrefab((GameObject)(b.assets[p] = g));
                    n = g.transform;
                }
                t = n;
            }
            foreach (var c in w.Skip(2).Select(x => x.Split(':')))
            {
                var type = typeof(Object).Assembly.GetTypes().FirstOrDefault(x => x.Name == c[0] && x.IsSubclassOf(typeof(Component)));
                if (t.gameObject.AddComponent(type ?? throw new FormatException("Unknown component " + c[0])) is Renderer r)
                    r.sharedMaterials = Enumerable.Range(0, c.Length > 1 ? int.Parse(c[1]) : 1).Select(_ => new Material(t.name + "_mat")).ToArray();
            }
        }
        return b;
    }

    public T LoadAsset<T>(string name) where T : Object => assets.TryGetValue(name, out var o) ? o as T : null;
}

public static class Resources
{
    static GameObject mageBomb;
    /// <summary>
    /// Only this one path gives an asset, built once and cached; every other path returns null.
    /// </summary>
    public static T Load<T>(string path) where T : Object =>
        path.Equals("prefabs/projectiles/MageLightningBombProjectile", StringComparison.OrdinalIgnoreCase) ? (mageBomb ??= MageLightningBomb()) as T : null;

    static GameObject Prefab(string name) => new GameObject(name) { prefab = true };

    static GameObject MageLightningBomb()
    {
        var g = Prefab("MageLightningBombProjectile");
        g.AddComponent<ProjectileController>().ghostPrefab = Prefab("MageLightningBombGhost");
        g.AddComponent<ProjectileDamage>();
        var e = g.AddComponent<ProjectileImpactExplosion>();
        (e.lifetime, e.impactEffect, e.destroyOnEnemy, e.blastRadius) = (3f, Prefab("MageLightningBombExplosion"), true, 8f);
        return g;
    }
}

public static class Time
{
    internal static double now;
    public static float time => (float)now;
    public static float deltaTime { get; internal set; }
    public static float fixedDeltaTime { get; internal set; } = 0.02f;
}

public enum KeyCode { None, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z }

public static class Input
{
    static readonly HashSet<KeyCode> held = new(), down = new(), up = new();
    public static bool GetKey(KeyCode key) => held.Contains(key);
    public static bool GetKeyDown(KeyCode key) => down.Contains(key);
    public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    public static void SetKey(KeyCode key, bool isDown)
    {
        if (isDown ? held.Add(key) : held.Remove(key)) (isDown ? down : up).Add(key);
    }
    internal static void EndFrame() { down.Clear(); up.Clear(); }
}

public static class GUI
{
    public static readonly List<(Rect rect, Texture texture, Color color)> Drawn = new();
    public static readonly List<string> Labels = new();
    public static void BeginFrame() { Drawn.Clear(); Labels.Clear(); }
    public static void DrawTexture(Rect position, Texture image) => Drawn.Add((position, image, Color.white));
    public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode, bool alphaBlend, float imageAspect, Color color, float borderWidth, float borderRadius) =>
        Drawn.Add((position, image, color));
    public static void Label(Rect position, string text) => Labels.Add(text);
}

public static class Debug
{
    public static readonly List<string> Logs = new();
    public static void Log(object message) => Logs.Add(message?.ToString());
    public static void LogWarning(object message) => Log(message);
    public static void LogError(object message) => Log(message);
}

/// <summary>
/// Always 1920 × 1080, while Unity reports the actual screen size.
/// </summary>
public static class Screen { public const int width = 1920, height = 1080; }

public static class Random
{
    /// <summary>
    /// Seeded with 0, so every run draws the same numbers; Unity seeds its generator randomly at
    /// startup.
    /// </summary>
    static readonly System.Random r = new(0);
    public static float Range(float min, float max) => min + (max - min) * (float)r.NextDouble();
    public static int Range(int min, int max) => max > min ? r.Next(min, max) : min;
}

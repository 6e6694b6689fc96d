// Stand-in for the engine: Unity's objects, components, maths and assets
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

#pragma warning disable 660, 661
public class Object
{
    internal bool dead, dying;
    public virtual string name { get; set; }
    internal Object Copy() => (Object)MemberwiseClone();
    public static implicit operator bool(Object o) => o is not null && !o.dead;
    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || !a && !b;
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
    public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);
    public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, null, (position, rotation));
    public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
    /// <summary>
    /// This stub also returns objects on inactive GameObjects. Unity's FindObjectsOfType skips
    /// those unless asked to include inactive objects.
    /// </summary>
    public static T[] FindObjectsOfType<T>() where T : Object =>
        Engine.all.Where(g => !g.dead && !g.IsPrefab).SelectMany(g => g.comps.Prepend<Object>(g)).OfType<T>().ToArray();
}

public sealed class GameObject : Object
{
    internal readonly List<Component> comps = new();
    internal bool self = true, prefab;
    public Transform transform { get; }
    public GameObject(string name = null) { this.name = name; Attach(transform = new()); Engine.all.Add(this); }
    internal void Attach(Component c) { c.gameObject = this; comps.Add(c); }
    GameObject up => transform.parent ? transform.parent.gameObject : null;
    internal bool IsPrefab => prefab || up && up.IsPrefab;
    public bool activeSelf => self;
    public bool activeInHierarchy => self && (!up || up.activeInHierarchy);
    public void SetActive(bool value) { self = value; if (value) Engine.Wake(this); }
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(Type type)
    {
        var c = (Component)Activator.CreateInstance(type, true);
        Attach(c);
        if (activeInHierarchy && !IsPrefab) Engine.Awake(c);
        return c;
    }
    public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
    public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
    public T GetComponentInChildren<T>() => Engine.Tree(this).Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).FirstOrDefault();
}

public class Component : Object
{
    internal bool awoken, started;
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
}

public class Behaviour : Component { public bool enabled = true; }

public class MonoBehaviour : Behaviour
{
    public void Invoke(string methodName, float time) =>
        Engine.Later(time, () => { if (this && !Engine.Send(this, methodName)) Debug.LogError("Trying to Invoke method: " + methodName + " couldn't be called."); });
}

public class ScriptableObject : Object { public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true); }

public class Transform : Component, IEnumerable
{
    Transform up;
    internal readonly List<Transform> kids = new();
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Transform parent { get => up; set => SetParent(value); }
    /// <summary>
    /// Here, position is a plain field that parenting never changes, and worldPositionStays is
    /// ignored. In Unity, a child's position follows its parent, and the flag decides whether world
    /// position is kept when reparenting.
    /// </summary>
    public void SetParent(Transform p, bool worldPositionStays = true) { up?.kids.Remove(this); (up = p)?.kids.Add(this); }
    public Transform root => up ? up.root : this;
    public int childCount => kids.Count;
    public Transform GetChild(int index) => kids[index];
    public IEnumerator GetEnumerator() => kids.ToList().GetEnumerator();
}

public struct Vector2 { public float x, y; public Vector2(float x, float y) { this.x = x; this.y = y; } }

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => default;
    public static Vector3 up => new(0f, 1f, 0f);
    public static Vector3 forward => new(0f, 0f, 1f);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static Vector3 operator *(float d, Vector3 a) => a * d;
}

public struct Quaternion
{
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new(0f, 0f, 0f, 1f);
    public static Quaternion Euler(float x, float y, float z) => Axis(1, y) * Axis(0, x) * Axis(2, z);
    static Quaternion Axis(int i, float degrees)
    {
        var (v, h) = (new float[3], degrees * Mathf.Deg2Rad / 2f);
        v[i] = (float)Math.Sin(h);
        return new(v[0], v[1], v[2], (float)Math.Cos(h));
    }
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(
        a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
        a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
}

public static class Mathf
{
    public const float Deg2Rad = (float)Math.PI / 180f;
    public static float Clamp(float value, float min, float max) => Math.Max(min, Math.Min(max, value));
    public static float Clamp01(float value) => Clamp(value, 0f, 1f);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float Min(float a, float b) => Math.Min(a, b);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static int RoundToInt(float f) => (int)Math.Round(f);
}

public struct Rect
{
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    public Rect(Vector2 position, Vector2 size) : this(position.x, position.y, size.x, size.y) { }
}

public struct Color
{
    public float r, g, b, a;
    public Color(float r, float g, float b, float a = 1f) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static Color white => new(1f, 1f, 1f);
}

public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

public class Texture : Object { public Texture(string name = null) { this.name = name; } }
public class Texture2D : Texture { public Texture2D(string name = null) : base(name) { } }
public class Material : Object { public Material(string name) { this.name = name; } }
public class Sprite : Object { public Texture2D texture { get; } public Sprite(string name) { texture = new(name); this.name = name; } }

public class Renderer : Component
{
    Material[] mats = { };
    /// <summary>
    /// This stub copies only the array, so the same Material objects stay shared. Unity's materials
    /// getter also instantiates a copy of each material for this renderer.
    /// </summary>
    public Material[] materials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
    public Material[] sharedMaterials { get => mats; set => mats = value; }
    public void SetMaterials(Material[] materials, int count) => mats = materials.Take(count).ToArray();
}

public class Animator : Behaviour
{
    readonly Dictionary<int, string> states = new();
    public void Play(string stateName, int layer = 0) => states[layer] = stateName;
    /// <summary>
    /// This stub switches state instantly and ignores the duration. Unity blends over the given
    /// time, and the old state stays current until the transition ends.
    /// </summary>
    public void CrossFadeInFixedTime(string stateName, float duration, int layer = 0) => Play(stateName, layer);
    public string GetCurrentStateName(int layer) => states.TryGetValue(layer, out var s) ? s : null;
    public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new() { state = GetCurrentStateName(layer) };
}

public struct AnimatorStateInfo { internal string state; public bool IsName(string name) => state != null && state == name; }

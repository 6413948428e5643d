// Stand-in for the Unity engine, which can't run here: objects, components and values, with only
// the members that the game's scripts and the example host call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public class Object
{
    public string name;
    internal bool destroyed;

    static bool Dead(Object o) => o is null || o.destroyed;

    public static bool operator ==(Object a, Object b) => ReferenceEquals(a, b) || Dead(a) && Dead(b);

    public static bool operator !=(Object a, Object b) => !(a == b);

    public static implicit operator bool(Object o) => !Dead(o);

    public override bool Equals(object o) => base.Equals(o);

    public override int GetHashCode() => base.GetHashCode();

    /// <summary>
    /// Destroys the object and every object under it.
    /// </summary>
    public static void DestroyImmediate(GameObject obj)
    {
        Engine.objects.Where(go => go.Under(obj)).ToList().ForEach(go => go.Destroy());
    }

    public static void DontDestroyOnLoad(GameObject target)
    {
        target.kept = true;
    }

    /// <summary>
    /// A copy of the object with copies of its components' public fields.
    /// </summary>
    public static GameObject Instantiate(GameObject original)
    {
        // Unity clones the whole hierarchy with its serialized fields, private ones with
        // SerializeField included. This stub copies only the object's own components and their
        // public fields, so children are not cloned.
        GameObject copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
        copy.SetActive(false);
        foreach (Component c in original.components)
        {
            Component n = c is Transform ? copy.transform : copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                f.SetValue(n, f.GetValue(c));
            }
        }
        copy.SetActive(original.activeSelf);
        return copy;
    }
}

public class GameObject : Object
{
    internal List<Component> components = new List<Component>();
    internal bool kept;
    bool active = true;
    /// <summary>
    /// Any string can be set as the tag here, while Unity throws when the tag isn't defined in the
    /// project.
    /// </summary>
    public string tag = "Untagged";
    public Transform transform;

    public GameObject(string name)
    {
        this.name = name;
        transform = Attach(new Transform());
        Engine.objects.Add(this);
    }

    public bool activeSelf => active;

    public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

    internal GameObject root => transform.parent is null ? this : transform.parent.gameObject.root;

    internal bool Under(GameObject a) => this == a || transform.parent is not null && transform.parent.gameObject.Under(a);

    public void SetActive(bool value)
    {
        active = value;
        Engine.Wake(null);
    }

    public T AddComponent<T>() where T : Component, new()
    {
        T c = Attach(new T());
        if (c is MonoBehaviour b)
        {
            Engine.Wake(b);
        }
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public bool CompareTag(string tag) => this.tag == tag;

    internal T Attach<T>(T c) where T : Component
    {
        c.gameObject = this;
        c.name = name;
        components.Add(c);
        return c;
    }

    internal void Destroy()
    {
        destroyed = true;
        components.ForEach(c => c.destroyed = true);
        Engine.objects.Remove(this);
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }

    public Transform transform => gameObject.transform;

    public T GetComponent<T>() => gameObject.GetComponent<T>();
}

public class Transform : Component
{
    public Vector3 position;
    public Quaternion rotation = new Quaternion(0, 0, 0, 1);
    public Transform parent;

    public void LookAt(Transform target)
    {
        rotation = Quaternion.LookRotation(target.position - position);
    }
}

public class Behaviour : Component
{
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken, started;

    public void StartCoroutine(string methodName)
    {
        Engine.Run(this, Engine.Send(this, methodName));
    }

    public void StartCoroutine(string methodName, object value)
    {
        Engine.Run(this, Engine.Send(this, methodName, value));
    }

    public void Invoke(string methodName, float time)
    {
        Engine.Run(this, Later(methodName, time));
    }

    IEnumerator Later(string methodName, float time)
    {
        yield return new WaitForSeconds(time);
        Engine.Send(this, methodName);
    }
}

public class Collider : Component
{
    public bool enabled = true;
    public bool isTrigger;
}

/// <summary>
/// An axis-aligned box of this size around its object's position.
/// </summary>
public class BoxCollider : Collider
{
    public Vector3 size = new Vector3(1, 1, 1);
}

public class Collision
{
    public GameObject gameObject;
}

public class Renderer : Component
{
    public bool enabled = true;
}

public class Light : Behaviour
{
}

public class Animator : Behaviour
{
    Dictionary<string, bool> bools = new Dictionary<string, bool>();

    /// <summary>
    /// Any name is stored here, while Unity's Animator sets only parameters its controller defines
    /// and logs a warning for others.
    /// </summary>
    public void SetBool(string name, bool value)
    {
        bools[name] = value;
    }

    public bool GetBool(string name) => bools.GetValueOrDefault(name);
}

/// <summary>
/// A named blank placeholder for the game's art.
/// </summary>
public class Sprite : Object
{
}

public struct Vector3
{
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
}

public struct Quaternion
{
    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w)
    {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    /// <summary>
    /// A turn about y toward forward, then a tilt about x.
    /// </summary>
    public static Quaternion LookRotation(Vector3 forward)
    {
        float yaw = MathF.Atan2(forward.x, forward.z) / 2;
        float pitch = MathF.Atan2(-forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)) / 2;
        return new Quaternion(MathF.Cos(yaw) * MathF.Sin(pitch), MathF.Sin(yaw) * MathF.Cos(pitch), -MathF.Sin(yaw) * MathF.Sin(pitch), MathF.Cos(yaw) * MathF.Cos(pitch));
    }

    public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
    {
        t = Mathf.Clamp01(t);
        float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
        float angle = MathF.Acos(Math.Min(Math.Abs(dot), 1));
        float s = MathF.Sin(angle);
        float wa = s < 1e-5f ? 1 - t : MathF.Sin((1 - t) * angle) / s;
        float wb = (s < 1e-5f ? t : MathF.Sin(t * angle) / s) * (dot < 0 ? -1 : 1);
        return new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
    }
}

public static class Mathf
{
    public static float Clamp01(float value) => Math.Clamp(value, 0f, 1f);
}

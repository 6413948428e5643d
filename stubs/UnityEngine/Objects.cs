// Stand-in for the Unity engine, which can't run here: objects, components and the values they
// hold, with only the members that the game's scripts and the example host call.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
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
            foreach (GameObject go in Engine.objects.ToArray())
            {
                for (Transform t = go.transform; t is not null; t = t.parent)
                {
                    if (t.gameObject == obj)
                    {
                        go.Destroy();
                    }
                }
            }
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.kept = true;
        }

        /// <summary>
        /// A copy of the object with copies of its components and their public fields.
        /// </summary>
        public static GameObject Instantiate(GameObject original)
        {
            GameObject copy = new GameObject(original.name + "(Clone)");
            copy.SetActive(false);
            copy.tag = original.tag;
            foreach (Component c in original.components)
            {
                Component n = c is Transform ? copy.transform : copy.Attach((Component)System.Activator.CreateInstance(c.GetType()));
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

        public void SetActive(bool value)
        {
            active = value;
            Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = Attach(new T());
            Engine.Wake(this);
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
            Engine.pending.Add(new Engine.Pending { owner = this, method = methodName, at = Engine.time + time });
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

        public float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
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
        /// Turns about y toward forward, then tilts about x, with y up.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward)
        {
            double yaw = System.Math.Atan2(forward.x, forward.z) / 2;
            double pitch = System.Math.Atan2(-forward.y, System.Math.Sqrt(forward.x * forward.x + forward.z * forward.z)) / 2;
            double cy = System.Math.Cos(yaw), sy = System.Math.Sin(yaw), cp = System.Math.Cos(pitch), sp = System.Math.Sin(pitch);
            return new Quaternion((float)(cy * sp), (float)(sy * cp), (float)(-sy * sp), (float)(cy * cp));
        }

        public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
        {
            t = Mathf.Clamp01(t);
            double dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
            double angle = System.Math.Acos(System.Math.Min(System.Math.Abs(dot), 1));
            double s = System.Math.Sin(angle);
            double wa = s < 1e-6 ? 1 - t : System.Math.Sin((1 - t) * angle) / s;
            double wb = (s < 1e-6 ? t : System.Math.Sin(t * angle) / s) * System.Math.Sign(dot + 1e-12);
            return new Quaternion((float)(wa * a.x + wb * b.x), (float)(wa * a.y + wb * b.y), (float)(wa * a.z + wb * b.z), (float)(wa * a.w + wb * b.w));
        }
    }

    public static class Mathf
    {
        public static float Clamp01(float value) => System.Math.Clamp(value, 0f, 1f);
    }
}

namespace UnityEngine.UI
{
    /// <summary>
    /// onClick stands for the listeners that a scene file wires to the button.
    /// </summary>
    public class Button : MonoBehaviour
    {
        public System.Action onClick;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }
}

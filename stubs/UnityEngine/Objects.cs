// Stand-in for Unity's scene objects and components (UnityEngine): only the members that the
// game's scripts call, each doing its work. Engine.cs runs them frame by frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        // Copies a prefab with its components and children into the loaded scene.
        public static Object Instantiate(Object original)
        {
            return ((GameObject)original).Copy();
        }

        // The loaded scene's components of a type, those of inactive objects too when asked.
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object
        {
            return Engine.objects.Where(o => includeInactive || o.activeSelf).SelectMany(o => o.components.OfType<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        public string name;
        public bool activeSelf = true;
        public readonly Transform transform;
        internal readonly List<Component> components = new List<Component>();

        // A new object is part of the loaded scene, as in Unity.
        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public static GameObject Find(string name)
        {
            return Engine.objects.Find(o => o.activeSelf && o.name == name);
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component, new()
        {
            return (T)Add(new T());
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        internal GameObject Copy()
        {
            var copy = new GameObject(name) { activeSelf = activeSelf };
            copy.transform.position = transform.position;
            copy.transform.rotation = transform.rotation;
            copy.transform.localScale = transform.localScale;
            foreach (var component in components)
                copy.Add(component.Copy());
            foreach (var child in transform.children)
                child.gameObject.Copy().transform.SetParent(copy.transform);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        // By the type's name, as scripts reach built-in components such as the Halo.
        public Component GetComponent(string type)
        {
            return gameObject.components.Find(c => c.GetType().Name == type);
        }

        // A copy keeps the field values of the original.
        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        internal readonly List<Transform> children = new List<Transform>();

        // In degrees from 0 to 360, for Unity's order: Z, then X, then Y.
        public Vector3 eulerAngles
        {
            get
            {
                var q = rotation;
                return new Vector3(Degrees(System.Math.Asin(System.Math.Clamp(2 * (q.w * q.x - q.y * q.z), -1, 1))),
                                   Degrees(System.Math.Atan2(2 * (q.x * q.z + q.w * q.y), 1 - 2 * (q.x * q.x + q.y * q.y))),
                                   Degrees(System.Math.Atan2(2 * (q.x * q.y + q.w * q.z), 1 - 2 * (q.x * q.x + q.z * q.z))));
            }
        }

        static float Degrees(double radians)
        {
            return (float)((radians * 180 / System.Math.PI + 360) % 360);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo)
        {
            rotation = rotation * Quaternion.Euler(new Vector3(xAngle, yAngle, zAngle));
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform parent)
        {
            parent.children.Add(this);
        }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public Quaternion rotation => transform.rotation;

        // Only impulses are given: the velocity changes at once by force / mass.
        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity = velocity + force * (1f / mass);
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        // The physics step: gravity, then the velocity. With no colliders here the floor is y = 0.
        internal void Step(float deltaTime)
        {
            velocity.y -= 9.81f * deltaTime;
            transform.position = transform.position + velocity * deltaTime;
            if (transform.position.y <= 0f)
            {
                transform.position.y = 0f;
                velocity.y = 0f;
            }
        }
    }

    public class Camera : Behaviour
    {
    }

    public class Material
    {
        public Color color = new Color(1f, 1f, 1f);
    }

    public class MeshRenderer : Component
    {
        public Material material = new Material();

        // Each copy gets its own material, so fading one crumb fades no other.
        internal override Component Copy()
        {
            var copy = (MeshRenderer)base.Copy();
            copy.material = new Material { color = material.color };
            return copy;
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying = true;
        // Sparks emitted so far; nothing draws them.
        public int emitted;

        // Stops emission over time only: Emit still fires.
        public void Stop()
        {
            isPlaying = false;
        }

        public void Emit(int count)
        {
            emitted += count;
        }
    }

    // The built-in light halo; scripts set its size through SerializedObject, by the field's name.
    public class Halo : Behaviour
    {
        public float m_Size = 0.5f;
    }

    public class TextMesh : Component
    {
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute
    {
    }
}

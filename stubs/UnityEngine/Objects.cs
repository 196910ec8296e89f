// Stand-in for the game engine (UnityEngine API, 4.x style): objects, game objects, components, transforms. No renderer, no device.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null.
    /// </summary>
    public class Object
    {
        private static int lastInstanceId;

        internal int instanceId;
        internal bool destroyed;
        private string objectName = "";

        public Object()
        {
            instanceId = ++lastInstanceId;
        }

        public virtual string name
        {
            get => objectName;
            set => objectName = value;
        }

        /// <summary>Destroyed at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            Host.QueueDestroy(obj, -1.0);
        }

        /// <summary>Destroyed once t more seconds of scaled game time have passed.</summary>
        public static void Destroy(Object obj, float t)
        {
            Host.QueueDestroy(obj, t > 0f ? Host.gameTime + t : -1.0);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (target is GameObject go)
            {
                go.keepOnLoad = true;
            }
            else if (target is Component c && !ReferenceEquals(c.owner, null))
            {
                c.owner.keepOnLoad = true;
            }
        }

        public static Object Instantiate(Object original)
        {
            return Host.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Host.Clone(original, position, rotation);
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object found in Host.FindAll(type))
            {
                return found;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return new List<Object>(Host.FindAll(type)).ToArray();
        }

        internal Object ShallowCopy()
        {
            Object copy = (Object)MemberwiseClone();
            copy.instanceId = ++lastInstanceId;
            copy.destroyed = false;
            return copy;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull)
            {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object obj)
        {
            return !ReferenceEquals(obj, null) && !obj.destroyed;
        }

        public override bool Equals(object other)
        {
            if (!ReferenceEquals(other, null) && !(other is Object))
            {
                return false;
            }
            return this == (Object)other;
        }

        public override int GetHashCode()
        {
            return instanceId;
        }

        public override string ToString()
        {
            // Gives only the name. Unity's Object.ToString also appends the type in parentheses,
            // for example "Player (UnityEngine.GameObject)".
            return name;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool isAsset;
        internal bool keepOnLoad;
        private readonly Transform ownTransform;
        private string ownTag = "Untagged";

        public GameObject() : this("New Game Object", false)
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        /// <summary>An asset (isAsset) is kept out of the scene: no messages, not found by Find*.</summary>
        internal GameObject(string name, bool isAsset)
        {
            this.name = name;
            this.isAsset = isAsset;
            ownTransform = new Transform();
            ownTransform.owner = this;
            components.Add(ownTransform);
            if (!isAsset)
            {
                Host.sceneObjects.Add(this);
            }
        }

        public string tag
        {
            get => ownTag;
            // Any string is stored. Unity throws when the tag is not defined in the project's tag
            // list.
            set => ownTag = value;
        }

        public Transform transform => ownTransform;
        public Animation animation => GetComponent<Animation>();
        public Renderer renderer => GetComponent<Renderer>();
        public Collider collider => GetComponent<Collider>();

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                throw new ArgumentException("AddComponent needs a concrete component type, got " + componentType);
            }
            if (componentType == typeof(Transform))
            {
                return ownTransform;
            }
            return Attach(componentType, true);
        }

        internal Component Attach(Type componentType, bool awake)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.owner = this;
            components.Add(c);
            if (!isAsset && c is MonoBehaviour behaviour)
            {
                Host.behaviours.Add(behaviour);
                if (awake)
                {
                    Host.Awake(behaviour);
                }
            }
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (!c.destroyed && type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (Component c in components)
            {
                if (!c.destroyed && c is T t)
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        /// <summary>This object's and all its descendants' components of type T.</summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> found = new List<T>();
            foreach (GameObject go in Host.Hierarchy(this))
            {
                found.AddRange(go.GetComponents<T>());
            }
            return found.ToArray();
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            foreach (GameObject go in Host.sceneObjects)
            {
                if (!go.destroyed && go.tag == tag)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject => owner;
        public Transform transform => ReferenceEquals(owner, null) ? null : owner.transform;
        public Animation animation => ReferenceEquals(owner, null) ? null : owner.animation;
        public Renderer renderer => ReferenceEquals(owner, null) ? null : owner.renderer;
        public Collider collider => ReferenceEquals(owner, null) ? null : owner.collider;
        public string tag => ReferenceEquals(owner, null) ? "Untagged" : owner.tag;

        /// <summary>The game object's name.</summary>
        public override string name
        {
            get => ReferenceEquals(owner, null) ? base.name : owner.name;
            set
            {
                if (ReferenceEquals(owner, null))
                {
                    base.name = value;
                }
                else
                {
                    owner.name = value;
                }
            }
        }

        public T GetComponent<T>() where T : Component
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return owner.GetComponentsInChildren<T>();
        }

        /// <summary>Copies the engine-side state of a component of the same type (Instantiate).</summary>
        internal virtual void CopyFrom(Component original)
        {
        }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            // Only the flag changes. Unity also sends OnEnable or OnDisable to a MonoBehaviour
            // when this value flips.
            set => isEnabled = value;
        }

        internal override void CopyFrom(Component original)
        {
            isEnabled = ((Behaviour)original).isEnabled;
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        /// <summary>Runs the routine up to its first yield now; the frame loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Host.StartCoroutine(this, routine);
        }

        /// <summary>Starts the parameterless IEnumerator method of that name (any visibility).</summary>
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo method = Host.FindMethod(GetType(), methodName, Type.EmptyTypes);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Host.ReportError(new InvalidOperationException(
                    "Coroutine '" + methodName + "' couldn't be started!"));
                return null;
            }
            IEnumerator routine;
            try
            {
                routine = (IEnumerator)method.Invoke(this, null);
            }
            catch (TargetInvocationException e)
            {
                Host.ReportError(e.InnerException ?? e);
                return null;
            }
            return Host.StartCoroutine(this, routine);
        }

        public void StopAllCoroutines()
        {
            Host.StopCoroutines(this);
        }

        public static void print(object message)
        {
            Debug.Log(message);
        }
    }

    /// <summary>
    /// Position and rotation are kept in world space; moving a transform moves its children by the
    /// same amount. Rotating a parent does not turn its children.
    /// </summary>
    public class Transform : Component
    {
        private Vector3 worldPosition;
        private Quaternion worldRotation = Quaternion.identity;
        private Vector3 scale = Vector3.one;
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 position
        {
            get => worldPosition;
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children.ToArray())
                {
                    child.position = child.position + delta;
                }
            }
        }

        public Quaternion rotation
        {
            get => worldRotation;
            set => worldRotation = value;
        }

        public Vector3 localScale
        {
            get => scale;
            // The scale is kept for this transform alone and does not affect its children. In
            // Unity, a parent's scale multiplies into each child's world scale.
            set => scale = value;
        }

        public Transform parent
        {
            get => parentTransform;
            set
            {
                if (ReferenceEquals(parentTransform, value) || ReferenceEquals(value, this))
                {
                    return;
                }
                if (!ReferenceEquals(parentTransform, null))
                {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (!ReferenceEquals(value, null))
                {
                    value.children.Add(this);
                }
            }
        }

        public Vector3 forward => worldRotation * Vector3.forward;
        public Vector3 right => worldRotation * Vector3.right;
        public Vector3 up => worldRotation * Vector3.up;

        /// <summary>Turns by the Euler angles about the transform's own axes.</summary>
        public void Rotate(Vector3 eulerAngles)
        {
            worldRotation = worldRotation * Quaternion.Euler(eulerAngles);
        }

        /// <summary>Turns (yaw and pitch) so forward points at the point.</summary>
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - this.worldPosition;
            if (direction.sqrMagnitude > 0f)
            {
                worldRotation = Quaternion.LookRotation(direction);
            }
        }

        internal override void CopyFrom(Component original)
        {
            Transform t = (Transform)original;
            worldPosition = t.worldPosition;
            worldRotation = t.worldRotation;
            scale = t.scale;
        }
    }

    public class Renderer : Component
    {
        private bool isEnabled = true;
        private Material currentMaterial;

        public bool enabled
        {
            get => isEnabled;
            set => isEnabled = value;
        }

        public Material material
        {
            // Returns the shared Material object itself. Unity's renderer.material gives the
            // renderer its own copy of the material on first access, so edits there don't reach
            // other renderers.
            get => currentMaterial;
            set => currentMaterial = value;
        }

        internal override void CopyFrom(Component original)
        {
            Renderer r = (Renderer)original;
            isEnabled = r.isEnabled;
            currentMaterial = r.currentMaterial;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        private Color currentColor = Color.white;

        /// <summary>
        /// Unity's Material has no parameterless constructor. It must be built from a shader or
        /// from another material.
        /// </summary>
        public Material()
        {
        }

        public Color color
        {
            get => currentColor;
            set => currentColor = value;
        }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>Remembers which clip plays and each clip's state; nothing is animated.</summary>
    public class Animation : Behaviour
    {
        private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
        private string playing;

        public bool Play(string animation)
        {
            // Any name is accepted and true is returned. Unity returns false when the component
            // has no clip of that name.
            playing = animation;
            return true;
        }

        public bool IsPlaying(string name)
        {
            // Nothing advances time here, so a clip stays "playing" until another Play call. In
            // Unity, a clip that does not loop stops being reported once it ends.
            return playing != null && playing == name;
        }

        public AnimationState this[string name]
        {
            get
            {
                // An unknown name creates a new state with speed 1. Unity's indexer returns null
                // for a name with no clip.
                if (!states.TryGetValue(name, out AnimationState state))
                {
                    state = new AnimationState(name);
                    states[name] = state;
                }
                return state;
            }
        }

        internal override void CopyFrom(Component original)
        {
            base.CopyFrom(original);
            Animation a = (Animation)original;
            playing = a.playing;
            foreach (KeyValuePair<string, AnimationState> pair in a.states)
            {
                this[pair.Key].speed = pair.Value.speed;
            }
        }
    }

    public class AnimationState
    {
        internal AnimationState(string name)
        {
            this.name = name;
        }

        public string name { get; set; }
        public float speed { get; set; } = 1f;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }
}

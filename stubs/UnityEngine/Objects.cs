// Stand-in for Unity 4's scene objects (UnityEngine.Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform); Unity itself is not here. Engine.cs runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        public string name { get; set; }

        public static void Destroy(Object obj) {
            if (obj is GameObject gameObject) {
                Engine.MarkDestroyed(gameObject);
            } else if (obj is Component component) {
                // The component is removed at once here, while Unity removes it at the end of the
                // frame.
                component.gameObject.components.Remove(component);
            }
        }

        /// <summary>
        /// A fresh copy of the original's hierarchy with the same component types, at the position.
        /// </summary>
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            GameObject copy = null;
            Engine.Build(() => {
                copy = Copy(source, null);
                copy.transform.position = position;
                copy.transform.rotation = rotation;
            });
            return original is Component ? copy.GetComponent(original.GetType()) : copy;
        }

        private static GameObject Copy(GameObject source, Transform parent) {
            // The copy keeps the source's name, starts active and gets freshly created components.
            // Unity adds (Clone) to the name and copies the active state and serialized fields.
            GameObject copy = new GameObject(source.name);
            copy.transform.parent = parent;
            copy.transform.localPosition = source.transform.localPosition;
            foreach (Component component in source.components) {
                copy.AddComponent(component.GetType());
            }
            foreach (Transform child in source.transform) {
                Copy(child.gameObject, copy.transform);
            }
            return copy;
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool isDestroyed;

        public GameObject(string name) {
            this.name = name;
            transform = new Transform();
            transform.gameObject = this;
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; } = true;

        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public Renderer renderer {
            get { return GetComponent<Renderer>(); }
        }

        public void SetActive(bool value) {
            // Only the flag changes here. In Unity, activation also sends Awake the first time,
            // and OnEnable or OnDisable.
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component {
            return (T)GetComponent(typeof(T));
        }

        public Component GetComponent(Type type) {
            return components.Find(type.IsInstanceOfType);
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        /// <summary>
        /// Calls the method on every script of this object; one that takes no value is called without it.
        /// </summary>
        public void SendMessage(string methodName, object value = null) {
            bool isReceived = false;
            foreach (Component component in components.ToArray()) {
                isReceived |= component is MonoBehaviour && Engine.Send(component, methodName, value);
            }
            if (!isReceived) {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        /// <summary>
        /// The active object of that name.
        /// </summary>
        public static GameObject Find(string name) {
            return Engine.objects.Find(o => o.name == name && o.activeInHierarchy && !o.isDestroyed);
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public Renderer renderer {
            get { return gameObject.renderer; }
        }

        public Rigidbody2D rigidbody2D {
            get { return GetComponent<Rigidbody2D>(); }
        }

        public T GetComponent<T>() where T : Component {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour {
        internal bool isStarted;

        public void StartCoroutine(IEnumerator routine) {
            Engine.StartCoroutine(this, routine, null);
        }

        public void StartCoroutine(string methodName) {
            Engine.StartCoroutine(this, (IEnumerator)Engine.Call(this, methodName, null), methodName);
        }

        public void StopCoroutine(string methodName) {
            Engine.StopCoroutine(this, methodName);
        }
    }

    /// <summary>
    /// Position is the parent's position plus the local position; rotation is kept as set.
    /// </summary>
    public class Transform : Component, IEnumerable {
        private readonly List<Transform> children = new List<Transform>();
        private Transform parent_;

        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;

        public Vector3 position {
            get { return parent_ == null ? localPosition : parent_.position + localPosition; }
            set { localPosition = parent_ == null ? value : value - parent_.position; }
        }

        public Transform parent {
            get { return parent_; }
            set {
                if (parent_ != null) {
                    parent_.children.Remove(this);
                }
                // Setting the parent keeps localPosition, so the world position moves. Unity's
                // parent setter keeps the world position instead.
                parent_ = value;
                if (value != null) {
                    value.children.Add(this);
                }
            }
        }

        public IEnumerator GetEnumerator() {
            return children.GetEnumerator();
        }
    }
}

// Stand-in for Unity's object model (UnityEngine.Object, Component, MonoBehaviour, GameObject, ScriptableObject):
// objects registered by name in one scene, components, messages and Unity's "destroyed equals null" rule.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Objects made with the public GameObject constructor join one scene list that Find,
    /// FindObjectOfType and EngineHost walk; == counts a destroyed object as null, and Instantiate
    /// copies serialized fields onto all new components before any of them gets Awake.
    /// </summary>
    public class Object
    {
        private string m_name = string.Empty;
        internal bool m_destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool a_null = (object)a == null || a.m_destroyed;
            bool b_null = (object)b == null || b.m_destroyed;
            if (a_null || b_null) return a_null && b_null;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return o != null; }

        public override bool Equals(object other) { return ReferenceEquals(this, other); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>
        /// Unlike Unity, which destroys at the end of the frame and sends OnDisable and OnDestroy,
        /// this takes effect at once and sends no message.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if ((object)obj == null || obj.m_destroyed) return;
            if (obj is GameObject game_object)
            {
                foreach (var component in game_object.m_components.ToArray()) Destroy(component);
                EngineHost.unregister(game_object);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour behaviour) behaviour.StopAllCoroutines();
                component.gameObject?.m_components.Remove(component);
            }
            obj.m_destroyed = true;
        }

        /// <summary>
        /// Does nothing here, unlike Unity, where it keeps the object across scene loads;
        /// EngineHost.reset destroys it with the rest.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }

        public static Object Instantiate(Object original)
        {
            if (original is GameObject prefab)
            {
                var copy = new GameObject(prefab.name + "(Clone)");
                var added = new List<Component>();
                foreach (var component in prefab.m_components)
                {
                    var clone = (Component)Activator.CreateInstance(component.GetType(), true);
                    Serialization.copy_fields(component, clone);
                    clone.gameObject = copy;
                    copy.m_components.Add(clone);
                    added.Add(clone);
                }
                foreach (var component in added) EngineHost.send(component, "Awake");
                return copy;
            }
            // Unlike Unity, which clones a component's whole GameObject, a component copied here
            // is bare, with no gameObject.
            var instance = (Object)Activator.CreateInstance(original.GetType(), true);
            Serialization.copy_fields(original, instance);
            instance.name = original.name + "(Clone)";
            return instance;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var game_object in EngineHost.scene_objects())
            {
                var found = game_object.GetComponent<T>();
                if (found != null) return found;
            }
            return null;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public override string name
        {
            get { return gameObject != null ? gameObject.name : base.name; }
            set { if (gameObject != null) gameObject.name = value; else base.name = value; }
        }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }

        public void SendMessage(string methodName) { gameObject.SendMessage(methodName); }

        public void SendMessage(string methodName, object value) { gameObject.SendMessage(methodName, value); }
    }

    public class MonoBehaviour : Component
    {
        internal readonly List<Coroutine> m_coroutines = new List<Coroutine>();
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine) { return EngineHost.start_coroutine(this, routine); }

        public void StopAllCoroutines()
        {
            foreach (var coroutine in m_coroutines.ToArray()) EngineHost.stop_coroutine(coroutine);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) EngineHost.stop_coroutine(routine); }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Unlike Unity, no Awake is sent to the new instance.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T), true); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();

        public GameObject(string name) : this(name, true) { }

        internal GameObject(string name, bool in_scene)
        {
            this.name = name;
            if (in_scene) EngineHost.register(this);
        }

        public GameObject gameObject { get { return this; } }

        public static GameObject Find(string name)
        {
            foreach (var game_object in EngineHost.scene_objects())
            {
                if (game_object.name == name) return game_object;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (var component in m_components)
            {
                if (component is T found) return found;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (var component in m_components)
            {
                if (component is T item) found.Add(item);
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            m_components.Add(component);
            if (EngineHost.is_in_scene(this)) EngineHost.send(component, "Awake");
            return component;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null); }

        /// <summary>Calls the named method on every component that has it; logs an error when none has.</summary>
        public void SendMessage(string methodName, object value)
        {
            bool received = false;
            foreach (var component in m_components.ToArray())
            {
                received |= value == null ? EngineHost.send(component, methodName) || EngineHost.send(component, methodName, new object[] { null })
                                          : EngineHost.send(component, methodName, value);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}

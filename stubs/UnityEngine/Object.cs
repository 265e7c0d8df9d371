// Stand-in for the Unity engine's objects (Object, GameObject, Component, Transform, MonoBehaviour): only what the
// scripts and the example call. Engine.cs runs them. Not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original)
        {
            return Engine.Copy(original);
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal List<Component> components = new List<Component>();

        public Transform transform { get; internal set; }

        public bool activeInHierarchy
        {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public GameObject(string _name)
        {
            name = _name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public void SetActive(bool value)
        {
            // Only sets the flag: unlike Unity, no Awake, OnEnable or OnDisable runs when an
            // object is switched on or off.
            activeSelf = value;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T _component = new T();
            _component.gameObject = this;
            components.Add(_component);
            return _component;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone()
        {
            return (Component)MemberwiseClone();
        }
    }

    // Positions are world positions: a parent only groups its children.
    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        public Vector3 localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Run(this, null, routine);
        }

        public void StartCoroutine(string methodName)
        {
            Engine.Run(this, methodName, (IEnumerator)Call(methodName));
        }

        public void StopCoroutine(string methodName)
        {
            Engine.Stop(this, methodName);
        }

        public void Invoke(string methodName, float time)
        {
            Engine.Run(this, null, Later(methodName, time));
        }

        IEnumerator Later(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Call(methodName);
        }

        // Calls the script's own method of that name, private ones too, if it has one.
        internal object Call(string methodName, params object[] args)
        {
            MethodInfo _method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return _method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
        }
    }
}

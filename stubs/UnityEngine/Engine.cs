// Stand-in for the Unity player's loop, which the example drives: the live objects of the scene, Awake, Start and
// Update, coroutines and Invoke, OnTriggerEnter when two box colliders start to overlap, and Instantiate's copies.
// Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public string name;
            public IEnumerator body;
            public int due;
        }

        public static readonly List<GameObject> objects = new List<GameObject>();
        static int frame;
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

        // Loads a scene: drops the last one, builds the new one's objects, then wakes its scripts.
        public static void Load(Action build)
        {
            objects.Clear();
            routines.Clear();
            touching.Clear();
            build();
            // Wakes every script, inactive objects included; Unity calls Awake only once an object
            // is first active.
            foreach (MonoBehaviour _script in Scripts(objects))
                _script.Call("Awake");
        }

        // Takes a built object and its children out of the scene, to be copied by Instantiate.
        public static GameObject MakePrefab(GameObject root)
        {
            List<GameObject> _parts = Tree(root).ToList();
            objects.RemoveAll(_parts.Contains);
            return root;
        }

        public static void Frame()
        {
            frame++;
            List<MonoBehaviour> _scripts = Scripts(objects.Where(o => o.activeInHierarchy));
            foreach (MonoBehaviour _script in _scripts.Where(s => !s.started))
            {
                _script.started = true;
                _script.Call("Start");
            }
            foreach (MonoBehaviour _script in _scripts)
                _script.Call("Update");
            foreach (Routine _routine in routines.ToArray())
                if (frame >= _routine.due && routines.Contains(_routine))
                    Step(_routine);
            Triggers();
            Input.Clear();
        }

        public static void SendAll(string methodName, params object[] args)
        {
            foreach (MonoBehaviour _script in Scripts(objects))
                _script.Call(methodName, args);
        }

        internal static void Run(MonoBehaviour owner, string name, IEnumerator body)
        {
            Routine _routine = new Routine { owner = owner, name = name, body = body };
            routines.Add(_routine);
            Step(_routine);
        }

        internal static void Stop(MonoBehaviour owner, string name)
        {
            routines.RemoveAll(r => r.owner == owner && r.name == name);
        }

        static void Step(Routine routine)
        {
            if (!routine.body.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            WaitForSeconds _wait = routine.body.Current as WaitForSeconds;
            // Any yield other than WaitForSeconds, WaitForEndOfFrame too, resumes a frame later,
            // whereas Unity resumes WaitForEndOfFrame in the same frame; 0.5 seconds becomes
            // ceil(30 − 0.001) = 30 frames.
            float _frames = _wait == null ? 1 : _wait.seconds / Time.deltaTime - 0.001f;
            routine.due = frame + Math.Max(1, (int)Math.Ceiling(_frames));
        }

        static List<MonoBehaviour> Scripts(IEnumerable<GameObject> from)
        {
            return from.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
        }

        static IEnumerable<GameObject> Tree(GameObject root)
        {
            return root.transform.children.SelectMany(c => Tree(c.gameObject)).Prepend(root);
        }

        static void Triggers()
        {
            List<BoxCollider> _boxes = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<BoxCollider>()).ToList();
            HashSet<(BoxCollider, BoxCollider)> _now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < _boxes.Count; i++)
            {
                for (int j = i + 1; j < _boxes.Count; j++)
                {
                    BoxCollider a = _boxes[i], b = _boxes[j];
                    Vector3 _distance = a.transform.position - b.transform.position, _size = a.size + b.size;
                    // Any two overlapping active boxes fire OnTriggerEnter on both sides; Unity
                    // also needs a Rigidbody and an isTrigger collider, and sends OnTriggerExit,
                    // which this stub never does.
                    if (Mathf.Abs(_distance.x) * 2 >= _size.x || Mathf.Abs(_distance.y) * 2 >= _size.y || Mathf.Abs(_distance.z) * 2 >= _size.z)
                        continue;
                    _now.Add((a, b));
                    if (touching.Contains((a, b)))
                        continue;
                    foreach (MonoBehaviour _script in Scripts(new[] { a.gameObject }))
                        _script.Call("OnTriggerEnter", b);
                    foreach (MonoBehaviour _script in Scripts(new[] { b.gameObject }))
                        _script.Call("OnTriggerEnter", a);
                }
            }
            touching = _now;
        }

        // A live copy of a prefab, its children and components; its references to its own parts point at the copy's.
        internal static GameObject Copy(GameObject original)
        {
            Dictionary<object, object> _copies = new Dictionary<object, object>();
            foreach (GameObject _part in Tree(original).ToList())
            {
                GameObject _copy = new GameObject(_part.name) { tag = _part.tag, activeSelf = _part.activeSelf };
                _copies[_part] = _copy;
                _copy.components = _part.components.Select(c => c.Clone()).ToList();
                for (int i = 0; i < _copy.components.Count; i++)
                    _copies[_part.components[i]] = _copy.components[i];
                _copy.transform = (Transform)_copies[_part.transform];
            }
            foreach (Component _component in _copies.Values.OfType<Component>())
            {
                for (Type t = _component.GetType(); t != null; t = t.BaseType)
                {
                    foreach (FieldInfo _field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object _value = _field.GetValue(_component);
                        if (_value is IList _list)
                        {
                            IList _newList = (IList)Activator.CreateInstance(_value.GetType());
                            foreach (object _item in _list)
                                _newList.Add(_item != null && _copies.ContainsKey(_item) ? _copies[_item] : _item);
                            _field.SetValue(_component, _newList);
                        }
                        else if (_value != null && _copies.ContainsKey(_value))
                            _field.SetValue(_component, _copies[_value]);
                    }
                }
            }
            // Awake runs on every copied script, inactive ones too, unlike Unity's Instantiate.
            foreach (MonoBehaviour _script in _copies.Values.OfType<MonoBehaviour>())
                _script.Call("Awake");
            return (GameObject)_copies[original];
        }
    }
}

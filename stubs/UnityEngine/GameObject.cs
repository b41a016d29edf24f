// Stand-in for UnityEngine.GameObject: components, hierarchy activity, SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        bool _activeSelf = true;
        internal bool _prefabRoot;

        public GameObject(string name) : this(name, false) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (var t in components) AddComponent(t);
        }
        internal GameObject(string name, bool rectTransform)
        {
            this.name = name;
            Attach(rectTransform ? new RectTransform() : new Transform());
            Engine.Objects.Add(this);
        }

        /// <summary>
        /// Any int is stored here; Unity's setter accepts only layers 0 to 31 and logs an error for
        /// any other value.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored here, so no tag is ever rejected; Unity's setter throws a
        /// UnityException for a tag that is not defined in the project.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        public Transform transform => (Transform)Components[0];
        public GameObject gameObject => this;
        public bool activeSelf => _activeSelf;
        public bool activeInHierarchy => _activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        /// <summary>Not under a prefab root (Engine.CreatePrefab).</summary>
        internal bool InScene
        {
            get { var t = transform; while (t.parent != null) t = t.parent; return !t.gameObject._prefabRoot; }
        }
        /// <summary>Gets lifecycle calls: alive, active in hierarchy, in the scene, no scene load running.</summary>
        internal bool Live => !_destroyed && !Engine.Loading && activeInHierarchy && InScene;

        public void SetActive(bool value)
        {
            if (value == _activeSelf) return;
            Engine.ChangeHierarchy(this, () => _activeSelf = value);
        }
        internal void SetActiveSilently(bool value) => _activeSelf = value;
        internal void Attach(Component c) { c._gameObject = this; Components.Add(c); }

        /// <summary>This object and all below it, parents before children.</summary>
        internal List<GameObject> Subtree()
        {
            var list = new List<GameObject>();
            void Walk(Transform t) { list.Add(t.gameObject); for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i)); }
            Walk(transform);
            return list;
        }

        // ---- components ----
        public Component GetComponent(Type type) => Components.FirstOrDefault(c => !c._destroyed && type.IsInstanceOfType(c));
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public T[] GetComponents<T>() => Components.Where(c => !c._destroyed).OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => All(includeInactive).OfType<T>().ToArray();
        // Skips objects switched off themselves (activeSelf) and all below them, but not the state of
        // the ancestors above this object: UIMessage.SetContent reads a button's Text while its panel is
        // still hidden, which the game expects to work.
        IEnumerable<Component> All(bool includeInactive)
        {
            var list = new List<Component>();
            void Walk(GameObject o)
            {
                if (!includeInactive && !o.activeSelf) return;
                list.AddRange(o.Components.Where(c => !c._destroyed));
                for (int i = 0; i < o.transform.childCount; i++) Walk(o.transform.GetChild(i).gameObject);
            }
            Walk(this);
            return list;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(transform is RectTransform)) transform.ReplaceWith(new RectTransform());
                return transform;
            }
            var c = (Component)Serialization.Create(type);
            Serialization.FillNulls(c);
            Attach(c);
            if (Live && c is Behaviour b) Engine.Wake(b);
            return c;
        }

        // ---- messages ----
        /// <summary>Calls the method (any visibility, inherited too) on every script of this object.</summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            if (activeInHierarchy && !_destroyed)
                foreach (var c in Components.ToArray())
                {
                    if (c._destroyed) continue;
                    var m = Engine.FindMethod(c.GetType(), methodName, value != null ? 1 : 0) ?? Engine.FindMethod(c.GetType(), methodName, value != null ? 0 : 1);
                    if (m == null) continue;
                    received = true;
                    Engine.Call(c, m, m.GetParameters().Length == 1 ? new[] { value } : null);
                }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
    }
}

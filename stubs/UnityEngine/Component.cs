// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (enabled, with OnEnable/OnDisable).

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;
        // Lifecycle state kept by Engine: Awake called, OnEnable called (and no OnDisable since), Start called.
        internal bool _awake, _onEnabled, _started;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject?.transform;
        public override string name
        {
            get => (object)_gameObject != null ? _gameObject.name : base.name;
            set { if ((object)_gameObject != null) _gameObject.name = value; else base.name = value; }
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();
        public T[] GetComponents<T>() => _gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        /// <summary>Turning it off stops Update (not coroutines) and calls OnDisable; on calls OnEnable.</summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (_gameObject == null || !_awake || !_gameObject.Live) return;
                if (value && !_onEnabled) { _onEnabled = true; Engine.Call(this, "OnEnable"); }
                else if (!value && _onEnabled) { _onEnabled = false; Engine.Call(this, "OnDisable"); }
            }
        }
        /// <summary>True from OnEnable on while enabled and active in a running scene.</summary>
        public bool isActiveAndEnabled => _onEnabled && m_Enabled && !_destroyed;
    }
}

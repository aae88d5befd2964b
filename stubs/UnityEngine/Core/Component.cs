// Stand-in for Unity's UnityEngine.Component and UnityEngine.Behaviour: a part of a GameObject,
// and a part that can be enabled (OnEnable/OnDisable) and gets the engine's messages.
namespace UnityEngine
{
    /// <summary>A part of a GameObject.</summary>
    public class Component : Object
    {
        internal GameObject gameObjectValue;

        /// <summary>The GameObject this component is on.</summary>
        public GameObject gameObject
        {
            get { return gameObjectValue; }
        }

        /// <summary>The Transform of the GameObject.</summary>
        public Transform transform
        {
            get { return gameObjectValue.transform; }
        }

        /// <summary>The GameObject's name.</summary>
        public override string name
        {
            get { return gameObjectValue.name; }
            set { gameObjectValue.name = value; }
        }

        /// <summary>The first component of type T on the same GameObject, or null.</summary>
        public T GetComponent<T>()
        {
            return gameObjectValue.GetComponent<T>();
        }

        /// <summary>The components of type T on the GameObject and its descendants, depth first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObjectValue.GetComponentsInChildren<T>(includeInactive);
        }
    }

    /// <summary>A component that can be enabled and disabled and that gets the engine's messages.</summary>
    public class Behaviour : Component
    {
        [SerializeField]
        private bool enabledValue = true;

        /// <summary>Awake has run.</summary>
        internal bool awoken;

        /// <summary>Start has run (or started).</summary>
        internal bool started;

        /// <summary>OnEnable ran last (not OnDisable).</summary>
        internal bool enableSent;

        /// <summary>Enabled behaviours get Update; changing it on an active object raises OnEnable/OnDisable.</summary>
        public bool enabled
        {
            get
            {
                return enabledValue;
            }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                if (awoken && !destroyed && gameObjectValue.activeInHierarchy)
                {
                    EngineHost.SetEnableState(this, value);
                }
            }
        }

        /// <summary>Enabled and on an active GameObject.</summary>
        public bool isActiveAndEnabled
        {
            get { return enabledValue && gameObjectValue.activeInHierarchy; }
        }
    }
}

// Stand-in for UnityEngine.Behaviour (engine stand-in): a component that can be enabled and disabled.
namespace UnityEngine
{
    /// <summary>A component with an enabled switch; only enabled ones on active objects get updates.</summary>
    public class Behaviour : Component
    {
        private bool _enabled = true;

        /// <summary>True between OnEnable and OnDisable.</summary>
        internal bool onEnabled;

        /// <summary>Set once Start has run.</summary>
        internal bool started;

        /// <summary>Toggling fires OnEnable/OnDisable when the object is active; disabled behaviours get no updates.</summary>
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value)
                    return;
                _enabled = value;
                if (destroyed || !awoken || !gameObject.activeInHierarchy)
                    return;
                if (value)
                    Engine.Enable(this);
                else
                    Engine.Disable(this);
            }
        }

        /// <summary>True while the behaviour is enabled on an active object (between OnEnable and OnDisable).</summary>
        public bool isActiveAndEnabled
        {
            get { return onEnabled && !destroyed; }
        }
    }
}

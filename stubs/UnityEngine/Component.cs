// Stand-in for the Unity engine's Component and Behaviour (UnityEngine): the parts every component shares.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject engineGameObject;

        public GameObject gameObject { get { return engineGameObject; } internal set { engineGameObject = value; } }
        public Transform transform { get { return engineGameObject.transform; } }
        public override string name { get { return engineGameObject.name; } set { engineGameObject.name = value; } }
        /// <summary>
        /// Read-only in this stub; Unity's Component.tag also has a setter.
        /// </summary>
        public string tag { get { return engineGameObject.tag; } }

        public T GetComponent<T>() { return engineGameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return engineGameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return engineGameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return engineGameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return engineGameObject.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return engineGameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        internal bool engineEnabledValue = true;

        public bool enabled
        {
            get { return engineEnabledValue; }
            set
            {
                if (engineEnabledValue == value) return;
                engineEnabledValue = value;
                if (this is MonoBehaviour b) Engine.UpdateState(b);
            }
        }
    }
}

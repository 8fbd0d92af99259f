/*
 * Base for script actions and conditions. Init walks up the hierarchy to find the nearest Room and
 * Environment, which subclasses reach through protected properties, and Release clears them, so
 * subclasses call base.Init before using either. Static helpers gather components on direct
 * children or search ancestors.
 */
using System.Collections.Generic;
using UnityEngine;

namespace SS
{
    public class Element : MonoBehaviour
    {
        private Zenmetor.ContractKiller3.Room _room;
        protected Zenmetor.ContractKiller3.Room Room
        {
            get { return _room; }
        }
        
        private Environment _environment;
        protected Environment Environment
        {
            get { return _environment; }
        }
        
        public virtual void Init()
        {
            _room = FindInParent<Zenmetor.ContractKiller3.Room>(transform);
            _environment = FindInParent<Environment>(transform);
        }
        
        public virtual void Release()
        {
            _room = null;
            _environment = null;
        }
        
        public static T GetChildOfType<T> (Transform objectTransform) where T : Component
        {
            List<T> result = GetChildrenOfType<T>(objectTransform);
            // Needs at least one matching direct child; an empty list makes the index throw.
            return result[0];
        }
        
        public static List<T> GetChildrenOfType<T>(Transform objectTransform) where T : Component
        {
            List<T> result = new List<T>();
            // Iterating a Transform visits only its direct children, in hierarchy order.
            foreach (Transform child in objectTransform) {
                T node = child.GetComponent<T>();
                if (node != null) {
                    result.Add(node);
                }
            }
            return result;
        }
        
        public static T FindInParent <T>(Transform t) where T : Component
        {
            // Starts at t itself, so a component on the same object wins; returns null once past
            // the root.
            while (t != null)
            {
                T result = t.GetComponent<T>();
                if(result != null)
                {
                    return result;
                }
                t = t.parent;
            }
            return null;
        }
    }
}

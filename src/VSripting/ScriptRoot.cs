/*
 * Serializable plumbing for the visual scripting graph. PropertyRef names a public field or
 * property on a Unity object and reads or writes it by reflection. PropertyList fans one value out
 * to several PropertyRefs. DataIn and DataOut wrap these for inspector use. ScriptRoot holds the
 * graph's nodes and the bindings between properties.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace VSripting
{
    [Serializable]
    public class PropertyRef
    {
        public string Name;
        public Object Target;

        public bool IsValid
        {
            get
            {
                // A reference with no target resolves to nothing.
                if (Target == null)
                    return false;
                // Lookups use the member's exact name; fields are checked before properties.
                Type type = Target.GetType();

                var field = type.GetField(Name);
                if (field != null)
                    return true;

                var property = type.GetProperty(Name);
                if (property != null)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Writes the first match: a field if one exists, else a property. If neither exists the
        /// call does nothing. A value of the wrong type makes the reflection call throw.
        /// </summary>
        public void SetValue<T>(T value)
        {
            Type type = Target.GetType();

            var field = type.GetField(Name);
            if (field != null)
            {
                field.SetValue(Target, value);
            }
            else
            {
                var property = type.GetProperty(Name);
                if (property != null)
                    property.SetValue(Target, value, emptyObjects);
            }
        }

        /// <summary>
        /// Index argument list for properties that are not indexers.
        /// </summary>
        private static object[] emptyObjects = new object[] { };

        public object GetValue()
        {
            return GetValue<object>();
        }

        /// <summary>
        /// Returns default(T) when no member matches. The (T) cast unboxes without converting, so
        /// reading an int field as float throws.
        /// </summary>
        public T GetValue<T>()
        {
            Type type = Target.GetType();

            var field = type.GetField(Name);
            if (field != null)
            {
                return (T)field.GetValue(Target);
            }
            else
            {
                var property = type.GetProperty(Name);
                if (property != null)
                    return (T)property.GetValue(Target, emptyObjects);
            }

            return default(T);
        }

        public void Clear()
        {
            Name = string.Empty;
            Target = null;
        }
    }

    [Serializable]
    public class PropertyList
    {
        public List<PropertyRef> destinations = new List<PropertyRef>();

        /// <summary>
        /// Every destination gets the same value, in list order; an empty list does nothing.
        /// </summary>
        public void Set<T>(T value)
        {
            destinations.ForEach((d) => d.SetValue(value));
        }

        public void Set(object value)
        {
            destinations.ForEach((d) => d.SetValue(value));
        }
    }

    [Serializable]
    public class DataIn
    {
        public PropertyRef property;
    }

    [Serializable]
    public class DataOut
    {
        public PropertyList properties;
    }

    /// <summary>
    /// Typed entry point for the graph: forwards its argument to every destination.
    /// </summary>
    public class PropertyAdaptor<T> : MonoBehaviour
    {
        public DataOut destinations;

        [ScriptMethod]
        public void Assign(T value)
        {
            destinations.properties.Set(value);
        }
    }

    public class ScriptRoot : MonoBehaviour
    {
        public List<ScriptNode> nodes = new List<ScriptNode>();

        [Serializable]
        public class Binding
        {
            /// <summary>
            /// Both ends are created up front, so IsValid works on a fresh Binding.
            /// </summary>
            [SerializeField]
            private PropertyRef From = new PropertyRef();
            [SerializeField]
            private PropertyRef To = new PropertyRef();

            public bool IsValid
            {
                get
                {
                    // Both ends must resolve.
                    return From.IsValid && To.IsValid;
                }
            }
        }

        [Serializable]
        public class ScriptNode
        {
            public Vector2 position;
            public Object component;
            [SerializeField]
            private string name;

            public string Name
            {
                get
                {
                    // Falls back to the component's name when no name is stored. The implicit bool
                    // check treats a destroyed component as missing.
                    return string.IsNullOrEmpty(name) ? (component ? component.name : name) : name;
                }
                set
                {
                    this.name = value;
                }
            }

            /// <summary>
            /// The stored name is not copied, so a clone shows its component's name.
            /// </summary>
            public ScriptNode Clone()
            {
                return new ScriptNode()
                {
                    position = this.position,
                    component = this.component,
                };
            }
        }

        public List<Binding> bindings = new List<Binding>();

        /// <summary>
        /// Starts as an empty delegate, so invoking it needs no null check.
        /// </summary>
        public Action Updated = () => { };
    }
}

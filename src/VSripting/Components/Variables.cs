/*
 * Stores a value of type T, set either directly or by reading a referenced property, and logs each
 * new value.
 */
using UnityEngine;

namespace VSripting.Components
{
    public class Variable<T> : MonoBehaviour
    {
        public DataIn dataSource;
        public T value;

        [ScriptMethod]
        public void SetValue(T value)
        {
            this.value = value;
            Debug.Log(this.value);
        }

        [ScriptMethod]
        public void Set()
        {
            // The value is cast to T, so a field of a different type throws instead of being
            // converted.
            value = dataSource.property.GetValue<T>();
            Debug.Log(value);
        }
    }

    public class VariableAny : Variable<object> { }

    [ToolScript]
    class VariableBool : Variable<bool> { }
}

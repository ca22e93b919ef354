/*
 * On Assign, reads the value named by source and writes it to every property listed in
 * destinations.
 */
using UnityEngine;

namespace VSripting.Components
{
    public class SetProperty : MonoBehaviour
    {
        public DataIn source;
        public DataOut destinations;

        [ScriptMethod]
        public void Assign()
        {
            destinations.properties.Set(source.property.GetValue());
        }
    }
}

// Stand-in for DevToDev.CustomEventParams (DevToDev analytics SDK, not rebuilt): named values attached to a custom event.

using System.Collections.Generic;

namespace DevToDev
{
    public class CustomEventParams
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void AddParam(string key, int value)
        {
            Values[key] = value;
        }

        public void AddParam(string key, double value)
        {
            Values[key] = value;
        }
    }
}

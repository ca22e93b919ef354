// Stand-in for DevToDev.Analytics (DevToDev analytics SDK, not rebuilt): nothing is sent anywhere; every call is kept
// in Analytics.Recorded, which a test can read, and printed as one line on stdout.

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DevToDev
{
    public static class Analytics
    {
        /// <summary>One analytics call as the game made it.</summary>
        public sealed class Record
        {
            /// <summary>The SDK method called: CustomEvent, StartProgressionEvent, EndProgressionEvent, RealPayment, CurrencyAccrual.</summary>
            public string Method { get; }

            /// <summary>The event name, location name, product name or currency name the call names.</summary>
            public string Name { get; }

            /// <summary>The values given with the call, by name (a copy).</summary>
            public IReadOnlyDictionary<string, object> Parameters { get; }

            internal Record(string method, string name, Dictionary<string, object> parameters)
            {
                Method = method;
                Name = name;
                Parameters = parameters;
            }

            public override string ToString()
            {
                var text = Method + " \"" + Name + "\"";
                foreach (var pair in Parameters)
                {
                    text += " " + pair.Key + "=" + Format(pair.Value);
                }
                return text;
            }

            private static string Format(object value)
            {
                if (value is IDictionary dictionary)
                {
                    var parts = new List<string>();
                    foreach (DictionaryEntry entry in dictionary)
                    {
                        parts.Add(entry.Key + ":" + Format(entry.Value));
                    }
                    return "{" + string.Join(",", parts) + "}";
                }
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>Every call made since the start (or the last engine reset), oldest first.</summary>
        public static readonly List<Record> Recorded = new List<Record>();

        public static void CustomEvent(string eventName)
        {
            Add("CustomEvent", eventName, new Dictionary<string, object>());
        }

        public static void CustomEvent(string eventName, CustomEventParams eventParams)
        {
            Add("CustomEvent", eventName, Copy(eventParams == null ? null : eventParams.Values));
        }

        public static void StartProgressionEvent(string locationName, LocationEventParams eventParams)
        {
            Add("StartProgressionEvent", locationName, Copy(eventParams == null ? null : eventParams.Values));
        }

        public static void EndProgressionEvent(string locationName, LocationEventParams eventParams)
        {
            Add("EndProgressionEvent", locationName, Copy(eventParams == null ? null : eventParams.Values));
        }

        public static void RealPayment(string paymentId, float inAppPrice, string inAppName, string inAppCurrencyISOCode)
        {
            Add("RealPayment", inAppName, new Dictionary<string, object>
            {
                { "paymentId", paymentId },
                { "price", inAppPrice },
                { "currency", inAppCurrencyISOCode }
            });
        }

        public static void CurrencyAccrual(int amount, string currencyName, AccrualType accrualType)
        {
            Add("CurrencyAccrual", currencyName, new Dictionary<string, object>
            {
                { "amount", amount },
                { "accrualType", accrualType }
            });
        }

        internal static void ResetState()
        {
            Recorded.Clear();
        }

        private static Dictionary<string, object> Copy(Dictionary<string, object> values)
        {
            return values == null ? new Dictionary<string, object>() : values.ToDictionary(p => p.Key, p => p.Value);
        }

        private static void Add(string method, string name, Dictionary<string, object> parameters)
        {
            var record = new Record(method, name, parameters);
            Recorded.Add(record);
            Console.WriteLine("DevToDev: " + record);
        }
    }
}

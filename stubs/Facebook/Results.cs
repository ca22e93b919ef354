// Stand-in for the result interfaces of the Facebook SDK for Unity (not rebuilt): IResult, IGraphResult, ILoginResult,
// IAppRequestResult, and the one plain class that carries any of them.

using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IResult
    {
        /// <summary>The error message, or null when the call succeeded.</summary>
        string Error { get; }

        /// <summary>The answer as parsed JSON: Dictionary&lt;string, object&gt;, List&lt;object&gt;, string, long, bool.</summary>
        IDictionary<string, object> ResultDictionary { get; }

        /// <summary>The answer as JSON text.</summary>
        string RawResult { get; }

        bool Cancelled { get; }
    }

    public interface IGraphResult : IResult
    {
        /// <summary>The image a picture query answers with, else null.</summary>
        Texture2D Texture { get; }
    }

    public interface ILoginResult : IResult
    {
    }

    public interface IAppRequestResult : IResult
    {
    }

    internal sealed class FacebookResult : IGraphResult, ILoginResult, IAppRequestResult
    {
        private static readonly JsonSerializerOptions Json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public string Error { get; private set; }
        public IDictionary<string, object> ResultDictionary { get; private set; }
        public string RawResult { get; private set; }
        public bool Cancelled { get; private set; }
        public Texture2D Texture { get; private set; }

        private FacebookResult(Dictionary<string, object> dictionary)
        {
            ResultDictionary = dictionary;
            RawResult = JsonSerializer.Serialize(dictionary, Json);
        }

        internal static FacebookResult Success(Dictionary<string, object> dictionary, Texture2D texture = null)
        {
            return new FacebookResult(dictionary) { Texture = texture };
        }

        internal static FacebookResult Cancel()
        {
            return new FacebookResult(new Dictionary<string, object> { { "cancelled", true } }) { Cancelled = true };
        }

        internal static FacebookResult Failure(int code, string type, string message)
        {
            var error = new Dictionary<string, object> { { "message", message }, { "type", type }, { "code", (long)code } };
            return new FacebookResult(new Dictionary<string, object> { { "error", error } }) { Error = message };
        }
    }
}

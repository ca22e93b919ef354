// Stand-in for Facebook.Unity.FB (Facebook SDK for Unity, not rebuilt). Nothing leaves the machine: Init completes at
// once, login succeeds for the local user whose id the host sets in FB.Host.UserId (and is cancelled while none is set),
// and the Graph API calls the game makes (me, me/apprequests, a user, a user's picture, DELETE of a request) and app
// requests work on an in-memory store that the host or a test fills through FB.Host. Callbacks run during the call;
// an exception a callback throws is reported as the engine reports one from a message (Engine.Report), not thrown
// into the caller.

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Facebook.Unity.Editor.Dialogs;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        /// <summary>Host/test side: the local user, the other users the Graph API knows, and the app requests.</summary>
        public static class Host
        {
            /// <summary>One app request in the store, from one user to one other.</summary>
            public sealed class Request
            {
                public string Id { get; internal set; }
                public string FromId { get; internal set; }
                public string ToId { get; internal set; }
                public string Data { get; internal set; }
                public string Message { get; internal set; }
                public string Title { get; internal set; }
                public DateTime CreatedTime { get; internal set; }
            }

            /// <summary>The local user's id; login is cancelled while it is null or empty.</summary>
            public static string UserId;
            public static string UserName;
            /// <summary>"male" or "female", as the Graph API spells it.</summary>
            public static string Gender;
            public static string Locale;
            public static int AgeMin;
            /// <summary>Null when the age range is open above.</summary>
            public static int? AgeMax;
            /// <summary>The user's currency (ISO code), the answer to me?fields=currency.</summary>
            public static string Currency;

            /// <summary>The logged-in session's access token (null while logged out).</summary>
            public static string AccessToken { get; internal set; }

            internal static readonly Dictionary<string, string> Users = new Dictionary<string, string>();
            internal static readonly List<Request> Store = new List<Request>();
            internal static long LastObjectId;

            static Host()
            {
                SetDefaults();
            }

            /// <summary>A snapshot of every app request in the store, oldest first.</summary>
            public static IReadOnlyList<Request> Requests
            {
                get { return Store.ToList(); }
            }

            /// <summary>Makes another user known to the Graph API (their id answers with this name and a picture).</summary>
            public static void AddUser(string id, string name)
            {
                Users[id] = name;
            }

            /// <summary>Stores an app request from one user to another and returns its id.</summary>
            public static string AddRequest(string fromId, string toId, string data, string message = "")
            {
                return Send(fromId, new[] { toId }, data, message, string.Empty)[0].Id;
            }

            internal static List<Request> Send(string fromId, IEnumerable<string> toIds, string data, string message, string title)
            {
                LastObjectId++;
                var objectId = LastObjectId.ToString(CultureInfo.InvariantCulture);
                var sent = new List<Request>();
                foreach (var toId in toIds)
                {
                    var request = new Request
                    {
                        Id = objectId + "_" + toId,
                        FromId = fromId,
                        ToId = toId,
                        Data = data,
                        Message = message,
                        Title = title,
                        CreatedTime = DateTime.UtcNow
                    };
                    Store.Add(request);
                    sent.Add(request);
                }
                return sent;
            }

            internal static void SetDefaults()
            {
                UserId = null;
                UserName = "Local User";
                Gender = "male";
                Locale = "en_US";
                AgeMin = 21;
                AgeMax = null;
                Currency = "USD";
                AccessToken = null;
                Users.Clear();
                Store.Clear();
                LastObjectId = 1000;
            }
        }

        private static string loggedInUserId;

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return loggedInUserId != null; }
        }

        public static void Init()
        {
            IsInitialized = true;
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            RequireInit();
            if (string.IsNullOrEmpty(Host.UserId))
            {
                Deliver(callback, FacebookResult.Cancel());
                return;
            }
            loggedInUserId = Host.UserId;
            Host.AccessToken = "local-token-" + loggedInUserId;
            MockLoginDialog.Open(Host.AccessToken);
            var granted = permissions == null ? new List<object>() : permissions.Cast<object>().ToList();
            Deliver(callback, FacebookResult.Success(new Dictionary<string, object>
            {
                { "user_id", loggedInUserId },
                { "access_token", Host.AccessToken },
                { "granted_permissions", granted }
            }));
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            RequireInit();
            Deliver(callback, Answer(query, method));
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, string data = "", string title = "",
            FacebookDelegate<IAppRequestResult> callback = null)
        {
            RequireInit();
            if (!IsLoggedIn)
            {
                Deliver(callback, FacebookResult.Failure(2500, "OAuthException", "An active access token must be used to send app requests."));
                return;
            }
            var ids = to == null ? new List<string>() : to.Where(id => !string.IsNullOrEmpty(id)).Distinct().ToList();
            if (ids.Count == 0)
            {
                // Nobody chosen: the request dialog was closed without sending.
                Deliver(callback, FacebookResult.Cancel());
                return;
            }
            var sent = Host.Send(loggedInUserId, ids, data, message, title);
            Deliver(callback, FacebookResult.Success(new Dictionary<string, object>
            {
                { "request", sent[0].Id.Substring(0, sent[0].Id.IndexOf('_')) },
                { "to", ids.Cast<object>().ToList() }
            }));
        }

        internal static void ResetState()
        {
            IsInitialized = false;
            loggedInUserId = null;
            Host.SetDefaults();
        }

        private static void RequireInit()
        {
            if (!IsInitialized)
            {
                throw new InvalidOperationException("Facebook object is not yet loaded. Did you call FB.Init()?");
            }
        }

        private static void Deliver<T>(FacebookDelegate<T> callback, FacebookResult result) where T : class, IResult
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback(result as T);
            }
            catch (Exception e)
            {
                Engine.Report(e);
            }
        }

        // The Graph API over the in-memory store: "path[?name=value&...]".
        private static FacebookResult Answer(string query, HttpMethod method)
        {
            var parts = (query ?? string.Empty).Split(new[] { '?' }, 2);
            var path = parts[0].Trim('/').Split('/');
            var arguments = new Dictionary<string, string>();
            if (parts.Length > 1)
            {
                foreach (var pair in parts[1].Split('&'))
                {
                    var nameValue = pair.Split(new[] { '=' }, 2);
                    arguments[Uri.UnescapeDataString(nameValue[0])] = nameValue.Length > 1 ? Uri.UnescapeDataString(nameValue[1]) : string.Empty;
                }
            }

            if (!IsLoggedIn)
            {
                return path[0] == "me"
                    ? FacebookResult.Failure(2500, "OAuthException", "An active access token must be used to query information about the current user.")
                    : FacebookResult.Failure(104, "OAuthException", "An access token is required to request this resource.");
            }
            var id = path[0] == "me" ? loggedInUserId : path[0];

            if (method == HttpMethod.DELETE)
            {
                var request = path.Length == 1 ? Host.Store.Find(r => r.Id == id && r.ToId == loggedInUserId) : null;
                if (request == null)
                {
                    return FacebookResult.Failure(100, "GraphMethodException", "Unsupported delete request: " + query);
                }
                Host.Store.Remove(request);
                return FacebookResult.Success(new Dictionary<string, object> { { "success", true } });
            }

            var user = Describe(id);
            if (user == null)
            {
                return FacebookResult.Failure(803, "OAuthException", "(#803) Some of the aliases you requested do not exist: " + id);
            }
            if (path.Length == 1)
            {
                return FacebookResult.Success(SelectFields(user, arguments));
            }
            if (path.Length == 2 && path[1] == "apprequests" && id == loggedInUserId)
            {
                var data = Host.Store.Where(r => r.ToId == id).Select(r => (object)Describe(r)).ToList();
                return FacebookResult.Success(new Dictionary<string, object> { { "data", data } });
            }
            if (path.Length == 2 && path[1] == "picture")
            {
                var width = Size(arguments, "width");
                var height = Size(arguments, "height");
                return FacebookResult.Success(new Dictionary<string, object>(), new Texture2D(width, height));
            }
            return FacebookResult.Failure(100, "GraphMethodException", "Unsupported get request: " + query);
        }

        // Every field the store knows of a user, or null for an unknown id.
        private static Dictionary<string, object> Describe(string id)
        {
            if (id == loggedInUserId)
            {
                var ageRange = new Dictionary<string, object> { { "min", (long)Host.AgeMin } };
                if (Host.AgeMax.HasValue)
                {
                    ageRange["max"] = (long)Host.AgeMax.Value;
                }
                var user = new Dictionary<string, object> { { "id", id }, { "age_range", ageRange } };
                AddIfSet(user, "name", Host.UserName);
                AddIfSet(user, "gender", Host.Gender);
                AddIfSet(user, "locale", Host.Locale);
                if (!string.IsNullOrEmpty(Host.Currency))
                {
                    user["currency"] = new Dictionary<string, object> { { "user_currency", Host.Currency } };
                }
                return user;
            }
            string name;
            if (id != null && Host.Users.TryGetValue(id, out name))
            {
                return new Dictionary<string, object> { { "id", id }, { "name", name } };
            }
            return null;
        }

        private static Dictionary<string, object> Describe(Host.Request request)
        {
            var entry = new Dictionary<string, object>
            {
                { "id", request.Id },
                { "from", Reference(request.FromId) },
                { "to", Reference(request.ToId) },
                { "message", request.Message ?? string.Empty },
                { "created_time", request.CreatedTime.ToString("yyyy-MM-dd'T'HH:mm:ss'+0000'", CultureInfo.InvariantCulture) }
            };
            if (request.Data != null)
            {
                entry["data"] = request.Data;
            }
            return entry;
        }

        // A user as the Graph API names one inside another object: id, and name when known.
        private static Dictionary<string, object> Reference(string id)
        {
            var user = Describe(id);
            var reference = new Dictionary<string, object> { { "id", id } };
            if (user != null && user.ContainsKey("name"))
            {
                reference["name"] = user["name"];
            }
            return reference;
        }

        // The fields a query asks for (id always); without a fields argument, id and name.
        private static Dictionary<string, object> SelectFields(Dictionary<string, object> user, Dictionary<string, string> arguments)
        {
            string fields;
            var wanted = arguments.TryGetValue("fields", out fields)
                ? fields.Split(',').Select(f => f.Trim()).Where(f => f.Length > 0)
                : new[] { "name" };
            var result = new Dictionary<string, object> { { "id", user["id"] } };
            foreach (var field in wanted)
            {
                if (user.ContainsKey(field))
                {
                    result[field] = user[field];
                }
            }
            return result;
        }

        private static void AddIfSet(Dictionary<string, object> user, string field, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                user[field] = value;
            }
        }

        // A picture size argument; the Graph API's default picture is 50 pixels square.
        private static int Size(Dictionary<string, string> arguments, string name)
        {
            string text;
            int size;
            return arguments.TryGetValue(name, out text) && int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out size) && size > 0
                ? size
                : 50;
        }
    }
}

/*
 * Lets the player ask Facebook friends for lives and send lives to them through Facebook app
 * requests, with a per-friend cooldown kept in persistent storage. Each friend's entry records
 * when a life was last sent to them and when one was last requested from them, and each action is
 * allowed again only after twelve hours. A coroutine fetches incoming requests from the Graph API,
 * removes duplicates, looks up sender names and caches the list for thirty seconds. A successful
 * send deletes the requests it answers and marks that cache stale.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using RaceForNuts;
using DevToDev;
using Facebook.Unity;
using Assets.Scripts.Game.UI.Views.Settings;

public class LifeRequestsController
{
    /// <summary>
    /// One entry per friend id. Times are Unix seconds and zero means never, so a fresh entry
    /// allows both actions.
    /// </summary>
    [Serializable]
    public class LifeRequestData
    {
        public string fbId;
        public int sentTime;
        public int requestTime;

        public bool canSend
        {
            get
            {
                // True once more than 12*60*60 = 43200 seconds have passed since the last send;
                // e.g. if it was sent at 1000, sending is allowed again from 44201.
                return sentTime + 12 * 60 * 60 < DateTimeUtils.ToUnixTime(DateTime.UtcNow); ;
            }
        }

        public bool canRequest
        {
            get
            {
                return requestTime + 12 * 60 * 60 < DateTimeUtils.ToUnixTime(DateTime.UtcNow); ;
            }
        }
    }

    [Serializable]
    public class FBRequest
    {
        public string requestId;
        public string from;
        public string data;
        public string name;

        public void Delete()
        {
            FB.API(requestId, HttpMethod.DELETE, null);
        }

        /// <summary>
        /// Two requests match when they share sender and payload, whatever their request ids; the
        /// fetch uses this to drop duplicates.
        /// </summary>
        public static bool Comparer(FBRequest a, FBRequest b)
        {
            return a.from == b.from && a.data == b.data;
        }
    }

    /// <summary>
    /// The cache and its expiry, measured in Time.realtimeSinceStartup seconds; an expiry of 0
    /// makes the next fetch go to the network.
    /// </summary>
    IEnumerable<FBRequest> AppRequestsCache;
    float AppRequestsTime;

    public List<LifeRequestData> requests
    {
        get
        {
            return PersistentStorage.data.LifeRequestsData;
        }
    }

    /// <summary>
    /// Returns the friend's entry, or appends a new zeroed one to the persisted list; this method
    /// does not call PersistentStorage.Save itself.
    /// </summary>
    public LifeRequestData GetRequest(string fbId)
    {
        var result = requests.FirstOrDefault(r => r.fbId == fbId);
        if (result == null)
        {
            result = new LifeRequestData() { fbId = fbId, sentTime = 0, requestTime = 0 };
            requests.Add(result);
        }
        return result;
    }

    public bool CanSendRequestTo(string fbId)
    {
        return GetRequest(fbId).canRequest;
    }

    public bool CanSendLifeTo(string fbId)
    {
        return GetRequest(fbId).canSend;
    }

    public void RequestSent(string fbId)
    {
        GetRequest(fbId).requestTime = DateTimeUtils.ToUnixTime(DateTime.UtcNow);
        DevToDev.Analytics.CustomEvent("FBRequest_AskLife");
    }

    public void LifeSent(string fbId)
    {
        GetRequest(fbId).sentTime = DateTimeUtils.ToUnixTime(DateTime.UtcNow);
        DevToDev.Analytics.CustomEvent("FBRequest_SendLife");
    }

    /// <summary>
    /// Reports 0 without contacting Facebook when it is not initialized or logged in; otherwise it
    /// bypasses the cache and counts only AskLife and SendLife requests.
    /// </summary>
    public void GetRequestsCount(Action<int> callback)
    {
        if (!FB.IsInitialized || !FB.IsLoggedIn)
        {
            callback(0);
            return;
        }

        YieldUtils.Run(GetAppRequests(requests => { callback(requests.Count(r => r.data == "AskLife" || r.data == "SendLife")); }, true));
    }

    public void SendLifesTo(IEnumerable<string> ids)
    {
        // Uses the cached list while it is fresh and gathers the ids of AskLife requests from
        // these friends, so answering them consumes those requests.
        YieldUtils.Run(GetAppRequests(requests => { SendLifesTo(ids, requests.Where(r => ids.Contains(r.from) && r.data == "AskLife").Select(r => r.requestId)); }, false));
    }

    public void SendLifesTo(IEnumerable<string> ids, IEnumerable<string> consumeReqeustsId)
    {
        FB.AppRequest(message: LocalizationDB.Localize("@@LifeSendFBMessage"), to: ids, data: "SendLife", title: string.Empty, callback: delegate (IAppRequestResult result)
        {
            // On cancel or error nothing is deleted and no send time is stamped.
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                return;
            // Requests are deleted only after the send succeeded, and the cache is invalidated so
            // the next fetch does not return them.
            foreach (var id in consumeReqeustsId)
                FB.API(id, HttpMethod.DELETE, null);
            NeedRequestsUpdate();
            foreach (var id in ids)
                LifeSent(id);
            PersistentStorage.Save();
        });
    }

    public void RequestLifesFrom(IEnumerable<string> ids)
    {
        // The request time is stamped only after Facebook reports success, so a cancelled dialog
        // leaves the cooldown untouched.
        FB.AppRequest(message: LocalizationDB.Localize("@@LifeRequestFBMessage"), to: ids, data: "AskLife", title: string.Empty, callback: delegate (IAppRequestResult result)
        {
            if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
                return;
            foreach (var id in ids)
                RequestSent(id);
            PersistentStorage.Save();
        });
    }

    public void NeedRequestsUpdate()
    {
        AppRequestsTime = 0;
    }

    public IEnumerator GetAppRequests(Action<IEnumerable<FBRequest>> callback, bool forceUpdate = false)
    {
        // The cached list is reused only while it is younger than thirty seconds and no forced
        // refresh is asked for.
        if(AppRequestsTime > Time.realtimeSinceStartup && AppRequestsCache != null && !forceUpdate)
        {
            callback(AppRequestsCache);
            yield break;
        }

        while (!FB.IsInitialized)
            yield return null;

        var result = new List<FBRequest>();
        var pendingRequests = 0;

        // pendingRequests counts outstanding callbacks: one for login plus the request list, and
        // one per name lookup. The coroutine waits until it is back at zero, and the login failure
        // callback also decrements it, so a failed login ends with an empty list.
        pendingRequests++;
        Settings.FBLogin(() =>
        {
            FB.API("me/apprequests", HttpMethod.GET, (IGraphResult r) =>
            {
                Debug.Log(r.RawResult);
                try
                {
                    // The finally blocks decrement even when parsing or a name lookup throws, so
                    // the wait still ends and the callback gets whatever was parsed so far.
                    var data = r.ResultDictionary["data"] as List<object>;
                    foreach (Dictionary<string, object> entry in data)
                    {
                        var request = new FBRequest() { data = entry["data"] as string, from = (entry["from"] as Dictionary<string, object>)["id"].ToString(), requestId = entry["id"].ToString() };
                        // A request with the same sender and payload as one already kept is
                        // deleted on the server and skipped; e.g. of two AskLife requests from one
                        // friend, only the first is kept.
                        if (result.Any(er => FBRequest.Comparer(er, request)))
                        {
                            request.Delete();
                            continue;
                        }
                        result.Add(request);
                        pendingRequests++;
                        FB.API(request.from, HttpMethod.GET, (IGraphResult userInfo) => 
                        {
                            try
                            {
                                request.name = userInfo.ResultDictionary["name"].ToString();
                            }
                            finally
                            {
                                pendingRequests--;
                            }
                        });
                    }
                }
                finally
                {
                    pendingRequests--;
                }
            });
        }, () => { pendingRequests--; });

        while (pendingRequests > 0)
            yield return null;

        AppRequestsCache = result;
        AppRequestsTime = Time.realtimeSinceStartup + 30;

        callback(result);
    }

}

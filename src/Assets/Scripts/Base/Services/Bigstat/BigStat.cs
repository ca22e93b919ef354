/*
 * Sends analytics events as fire-and-forget HTTP GET requests to a fixed base URL followed by the
 * app id and the event name. Exceptions from creating the request or from reading the response are
 * swallowed, so sending an event never throws into the caller.
 */
using System;
using System.Net;

namespace Assets.Scripts.Base.Services.Bigstat
{
    public static class BigStat
    {
        private static string _url = "http://api.bigstat.net";
        private static int _appId = 0;

        public static void SendEvent(string eventName)
        {
            try
            {
                var req = (HttpWebRequest)WebRequest.Create(PrepareString(eventName));
                req.Method = "GET";
                // Returns at once; Callback later ends the request and closes the response.
                req.BeginGetResponse(Callback, req);
            }
            catch (Exception e)
            {
            }
        }

        private static void Callback(IAsyncResult ar)
        {
            try
            {
                ((HttpWebRequest)ar.AsyncState).EndGetResponse(ar).Close();
            }
            catch (Exception e)
            {
            }
        }

        private static string PrepareString(string path)
        {
            // The event name is inserted into the path unescaped.
            string finalUrl = string.Format("{0}/{1}/{2}", _url, _appId, path);

            return finalUrl;
        }
    }
}

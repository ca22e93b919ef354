// Stand-in for UnityEngine.SystemInfo (engine not rebuilt): the device id, stable for this machine and user.
using System;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string deviceId;

        /// <summary>40 lowercase hex digits derived from the machine and user names, the same on every run.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    var seed = Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName);
                    deviceId = Convert.ToHexString(SHA1.HashData(seed)).ToLowerInvariant();
                }
                return deviceId;
            }
        }
    }
}

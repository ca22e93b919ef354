// Stand-in for DevToDev.LocationEventParams (DevToDev analytics SDK, not rebuilt): the details of a progression event
// (level start or end). Only the values that were set are reported.

using System.Collections.Generic;

namespace DevToDev
{
    public class LocationEventParams
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void SetSuccessfulCompletion(bool success)
        {
            Values["success"] = success;
        }

        public void SetDuration(long duration)
        {
            Values["duration"] = duration;
        }

        public void SetSpent(Dictionary<string, int> spent)
        {
            Values["spent"] = new Dictionary<string, int>(spent);
        }

        public void SetEarned(Dictionary<string, int> earned)
        {
            Values["earned"] = new Dictionary<string, int>(earned);
        }
    }
}

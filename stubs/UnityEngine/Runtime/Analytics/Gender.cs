// Stand-in for UnityEngine.Analytics.Gender (engine not rebuilt): the analytics gender values.
namespace UnityEngine.Analytics
{
    public enum Gender
    {
        Male = 0,
        Female = 1,
        Unknown = 2
    }
}

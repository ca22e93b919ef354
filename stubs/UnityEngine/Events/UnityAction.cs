// Stand-in for UnityEngine.Events.UnityAction (engine not rebuilt): the delegate types UnityEvents call.
namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);
}

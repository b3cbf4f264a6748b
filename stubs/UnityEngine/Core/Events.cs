// Stand-in for UnityEngine.Events.UnityAction (engine stand-in): the delegates of the scene events.
namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
}

// Stand-in for UnityEngine.EventSystems (engine stand-in): the pointer-click interface and its event data.
namespace UnityEngine.EventSystems
{
    /// <summary>Marks a component that receives event-system events.</summary>
    public interface IEventSystemHandler
    {
    }

    /// <summary>Receives a click on the object (what a pointer press and release on it does).</summary>
    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    /// <summary>Data of an event-system event.</summary>
    public class BaseEventData
    {
    }

    /// <summary>Data of a pointer event.</summary>
    public class PointerEventData : BaseEventData
    {
    }
}

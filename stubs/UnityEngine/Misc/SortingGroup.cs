// Stand-in for UnityEngine.Rendering.SortingGroup (engine stand-in): the sorting layer its renderers draw in.
namespace UnityEngine.Rendering
{
    /// <summary>Draws its object's renderers together in one sorting layer.</summary>
    public sealed class SortingGroup : Behaviour
    {
        public string sortingLayerName { get; set; } = "Default";
    }
}

// Stand-in for UnityEngine.CanvasGroup (engine stand-in): a UI group's alpha and click blocking.
namespace UnityEngine
{
    /// <summary>Fades and blocks clicks for a UI object and its children.</summary>
    public sealed class CanvasGroup : Behaviour
    {
        /// <summary>Opacity multiplied into every child graphic, 0..1.</summary>
        public float alpha { get; set; } = 1f;

        /// <summary>Whether the group's graphics can be clicked.</summary>
        public bool blocksRaycasts { get; set; } = true;
    }
}

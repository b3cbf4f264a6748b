// Stand-in for UnityEngine.RectTransform (engine stand-in): a Transform with a UI rectangle.
// anchoredPosition is the local x/y (anchors and pivot at the centre); rect is sizeDelta centred on the pivot.
namespace UnityEngine
{
    /// <summary>The transform of a UI object: a size and a position relative to its anchors.</summary>
    public sealed class RectTransform : Transform
    {
        internal RectTransform()
        {
        }

        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>The rectangle in local space: sizeDelta centred on the pivot.</summary>
        public Rect rect
        {
            get { return new Rect(-sizeDelta.x / 2f, -sizeDelta.y / 2f, sizeDelta.x, sizeDelta.y); }
        }

        internal override void CopyPoseFrom(Transform other)
        {
            base.CopyPoseFrom(other);
            var rectOther = other as RectTransform;
            if (rectOther != null)
                sizeDelta = rectOther.sizeDelta;
        }
    }
}

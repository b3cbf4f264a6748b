// Stand-in for DOTween's delegates (DG.Tweening.Core.DOGetter/DOSetter, DG.Tweening.TweenCallback).
namespace DG.Tweening.Core
{
    /// <summary>Reads the current value of a tweened property.</summary>
    public delegate T DOGetter<out T>();

    /// <summary>Writes a new value to a tweened property.</summary>
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    /// <summary>Callback raised by a tween (OnUpdate, OnComplete).</summary>
    public delegate void TweenCallback();
}

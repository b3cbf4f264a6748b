using Assets._Scripts.All.Abstract.Interfaces;
using Assets._Scripts.Game.Hedges;
using System;
using UnityEngine;

namespace Assets._Scripts.Game.Car
{
    /// <summary>
    /// A pooled projectile as the car's gun sees it: it fires along a line or at a target and
    /// raises OnComplate when the shot is over.
    /// </summary>
    public interface IBullet : IInitializable, IPauseble
    {
        void Enable();

        void Disable();

        /// <summary>
        /// Fires along startPos.right for the given distance; the callback gets the obstacle that
        /// was hit.
        /// </summary>
        void ShutStrict(Transform startPos, float distance, Action<HedgesBehaviour> onComplate = null);

        void Shut(Transform startPos, Transform target, Action onComplate = null);

        event Action<IBullet> OnComplate;
    }
}

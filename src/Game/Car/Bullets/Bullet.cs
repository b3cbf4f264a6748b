/*
 * Abstract MonoBehaviour base for projectiles that combines the IBullet, IInitializable and
 * IPauseble contracts. Subclasses implement initialization, pausing, the two firing modes, showing
 * and hiding, and the OnComplate event raised when a shot ends.
 */
using Assets._Scripts.All.Abstract.Interfaces;
using Assets._Scripts.Game.Hedges;
using System;
using UnityEngine;

namespace Assets._Scripts.Game.Car.Bullets
{
    public abstract class Bullet : MonoBehaviour, IBullet, IInitializable, IPauseble
    {
        public abstract void Init();

        public abstract void Pause();

        public abstract void Restore();

        public abstract void ShutStrict(Transform startPos, float distance, Action<HedgesBehaviour> onComplate = null);

        public abstract void Shut(Transform startPos, Transform target, Action onComplate = null);

        public abstract void Enable();

        public abstract void Disable();
        
        public abstract event Action<IBullet> OnComplate;
    }
}

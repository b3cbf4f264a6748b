/*
 * Keeps a set of projectiles for reuse by one weapon. Each projectile is registered once, wired to
 * return itself to the pool through its OnComplate event, and left disabled until GetFreeObject
 * hands it out. Pause and Restore reach only the projectiles currently in flight.
 */
using Assets._Scripts.All;
using Assets._Scripts.All.Abstract.Interfaces;
using System.Collections.Generic;
using UnityEngine;

namespace Assets._Scripts.Game.Car
{
    /// <summary>
    /// Pool of projectiles; a projectile counts as free while it is not in InUseObjects.
    /// </summary>
    internal class CarGun : IObjectsPooller<IBullet>, IPauseble
    {
        public CarGun(params IBullet[] bullets)
        {
            AllObjects = new List<IBullet>(bullets.Length);
            foreach (IBullet bullet in bullets)
            {
                // Each projectile joins the pool, is initialised, hooked to return itself on
                // completion, and starts disabled.
                AddObject(bullet);
            }

            InUseObjects = new List<IBullet>(bullets.Length);
        }

        public List<IBullet> AllObjects { get; set; }
        public List<IBullet> InUseObjects { get; set; }

        public void AddObject(IBullet @object)
        {
            AllObjects.Add(@object);
            @object.Init();
            @object.OnComplate += ReturnObject;
            @object.Disable();
        }

        public void RemoveObject(IBullet @object)
        {
            @object.OnComplate -= ReturnObject;
            // Returning first disables the projectile and clears it from InUseObjects before it
            // leaves the pool.
            ReturnObject(@object);
            AllObjects.Remove(@object);
        }

        public IBullet GetFreeObject()
        {
            // One projectile from AllObjects that is not in InUseObjects is taken through the
            // Distinct and Some helpers, then marked in use and enabled.
            IBullet bullet = AllObjects.Distinct(InUseObjects).Some();
            InUseObjects.Add(bullet);
            bullet.Enable();
            return bullet;
        }

        /// <summary>
        /// This is also the OnComplate handler, so a projectile that finishes disables itself and
        /// becomes free again.
        /// </summary>
        public void ReturnObject(IBullet @object)
        {
            @object.Disable();
            InUseObjects.Remove(@object);
        }

        public void Pause()
        {
            foreach (IBullet bullet in InUseObjects)
            {
                bullet.Pause();
            }
        }

        public void Restore()
        {
            foreach (IBullet bullet in InUseObjects)
            {
                bullet.Restore();
            }
        }
    }
}

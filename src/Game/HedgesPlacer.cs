/*
 * Reads hedge placements from a JSON asset, groups them into blocks, and keeps a pool of hedge
 * objects that are placed one block at a time as the camera moves right. Init parses the data,
 * works out the visible width, and preallocates each prefab from the per-block counts that Group
 * returns. Each LateUpdate returns hedges that fall far enough behind the camera to the pool. It
 * then fills the next pending block from free pooled objects when its left edge comes into view.
 * Pooled objects are parked at a fixed off-screen position and paused until they are reused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets._Scripts.All;
using Assets._Scripts.All.Abstract.Interfaces;
using Assets._Scripts.DataModel;
using Assets._Scripts.Game.Hedges;
using UnityEngine;

namespace Assets._Scripts.Game
{
    class HedgesPlacer : MonoBehaviour, IInitializable
    {
        public TextAsset DatAsset;
        private HedgesStats _hedgesStats;

        public HedgesBehaviour[] HedgesPrefabs;
        public Transform Parent;
        private Camera _camera;
        /// <summary>
        /// Off-screen spot where idle pooled hedges are parked.
        /// </summary>
        private Vector2 _startPos = new Vector2(-40, 700);
        /// <summary>
        /// Blocks still waiting to be placed, keyed by the position of each block's first hedge.
        /// </summary>
        private Dictionary<Vector3, HedgesStats> _blocks;
        private float _frustumWidth;

        private void Awake()
        {
            Init();
        }

        public void Init()
        {
            _hedgesStats = JsonUtility.FromJson<HedgesStats>(DatAsset.text);
            _camera = Camera.main;
            // Must exist before Group runs, because Group adds the BlockId blocks straight into
            // it.
            _blocks = new Dictionary<Vector3, HedgesStats>();
            InUseObjects = new List<HedgesBehaviour>();
            AllObjects = new List<HedgesBehaviour>();
            // Frustum height at distance 10 (2·10·tan(fov/2)); with a 60° field of view that gives
            // 11.55, and with a 16:9 aspect the width is about 20.5.
            var frustumHeight = 20f * Mathf.Tan(_camera.fieldOfView * 0.5f * Mathf.Deg2Rad);
            _frustumWidth = frustumHeight * _camera.aspect;
            var groupes = Group();
            StartHadgesHp = new Dictionary<string, float>();
            foreach (var prefab in HedgesPrefabs)
            {
                StartHadgesHp[prefab.Stats.Name] = prefab.Stats.Hp;
                if (!groupes.ContainsKey(prefab.Stats.Name))
                    continue;
                // Preallocates 15% over the largest count needed in one block: a count of 4 gives
                // 5 objects (i < 4.6), and a count of 10 gives 12.
                for (int i = 0; i < groupes[prefab.Stats.Name] * 1.15f; i++)
                {
                    var hb = Instantiate(prefab, _startPos, Quaternion.identity, Parent);
                    hb.Init();
                    hb.Pause();
                    AddObject(hb);
                }
            }
            // Draws red debug lines between every pair of hedges in each block, held for 20
            // seconds.
            var keys = _blocks.Keys.ToArray();
            foreach (var key in keys)
            {
                foreach (var d in _blocks[key].Hedges)
                {
                    foreach (var hedge in _blocks[key].Hedges)
                    {
                        Debug.DrawLine(d.Position, hedge.Position, Color.red, 20);
                    }
                }
            }
        }

        /// <summary>
        /// Splits the hedge list into blocks and returns, for each prefab name, the most copies of
        /// it found in any single block.
        /// </summary>
        private Dictionary<string, int> Group()
        {
            Dictionary<Vector3, HedgesStats> blocks=new Dictionary<Vector3, HedgesStats>();
            var hedges = new HedgesStats {Hedges = new List<HedgesStat>()};

            var minBound = _hedgesStats.Hedges[0].Bounds;
            hedges.Hedges.Add(_hedgesStats.Hedges[0]);
            for (int i = 1; i < _hedgesStats.Hedges.Count; i++)
            {
                var bounds = _hedgesStats.Hedges[i].Bounds;
                // minBound holds the largest right edge seen so far, and a hedge at least 0.5
                // units past it starts a new block. If that edge is 10, a hedge starting at 10.5
                // opens a new block, while one starting at 10.4 joins the current one.
                if (minBound.max.x + 0.5f <= bounds.min.x)
                {
                    blocks.Add(hedges.Hedges[0].Position,hedges);
                    hedges = new HedgesStats { Hedges = new List<HedgesStat>() };
                }
                hedges.Hedges.Add(_hedgesStats.Hedges[i]);
                if (minBound.max.x < bounds.max.x)
                {
                    minBound = bounds;
                }
            }
            blocks.Add(hedges.Hedges[0].Position, hedges);
            // When the first record has a BlockId of 0 or more, the pending blocks come from
            // BlockId groups instead, and empty ids are skipped. Pool sizes are still taken from
            // the gap-based blocks.
            if (_hedgesStats.Hedges[0].BlockId >= 0)
            {
                hedges = new HedgesStats { Hedges = new List<HedgesStat>() };

                int min = _hedgesStats.Hedges.Min(stat => stat.BlockId);
                int max = _hedgesStats.Hedges.Max(stat => stat.BlockId)+1;
                for (int i = min; i < max; i++)
                {
                    hedges.Hedges.AddRange(_hedgesStats.Hedges.Where(stat => stat.BlockId == i));
                    if (hedges.Hedges.Count > 0)
                    {
                        _blocks.Add(hedges.Hedges[0].Position, hedges);
                        hedges = new HedgesStats { Hedges = new List<HedgesStat>() };
                    }
                }
            }
            else
                _blocks = blocks;
            // A prefab that never appears in any block gets no entry, so Init preallocates none of
            // it.
            var dicth = new Dictionary<string, int>();
            foreach (var block in blocks)
            {
                foreach (var prefab in HedgesPrefabs)
                {
                    int prefabCount = block.Value.Hedges.Count(stat => stat.Hedges.Name == prefab.Stats.Name);
                    if (!dicth.ContainsKey(prefab.Stats.Name))
                    {
                        if (prefabCount == 0)
                        continue;
                        dicth[prefab.Stats.Name] = prefabCount;
                    }
                    else
                    {
                        if (dicth[prefab.Stats.Name] < prefabCount)
                            dicth[prefab.Stats.Name] = prefabCount;
                    }
                }
            }
            return dicth;
        }

        private void LateUpdate()
        {
            // i only advances when nothing was removed, because ReturnObject takes the current
            // item out of InUseObjects and shifts the rest down.
            for (int i = 0; i < InUseObjects.Count;)
            {
                if (InUseObjects[i].transform.position.x < _camera.transform.position.x - _frustumWidth)
                {
                    ReturnObject(InUseObjects[i]);
                }
                else
                {
                    i++;
                }
                    
            }
            if(_blocks.Count<=0)
                return;
           
            // At most one block is placed per frame, once the camera's view reaches the left edge
            // of the first pending block.
            if (_camera.transform.position.x + _frustumWidth >= _blocks.First().Value.Hedges[0].Bounds.min.x)
            {
                int i = 0;
                var hedgesStats = _blocks.First().Value.Hedges;
                var hedgesBehaviours = GetFreeObjects(hedgesStats);
                foreach (var hedgesBehaviour in hedgesBehaviours)
                {
                    // Each hedge gets the whole array of its block, so it can reach its
                    // neighbours.
                    hedgesBehaviour.Block = hedgesBehaviours;
                    hedgesBehaviour.transform.SetParent(Parent);
                    hedgesBehaviour.transform.position = hedgesStats[i].Position;
                    hedgesBehaviour.transform.localRotation = Quaternion.Euler(hedgesStats[i].Rotation);
                    hedgesBehaviour.transform.localScale = hedgesStats[i].Scale;
                    // Resets HP to the prefab's value recorded in Init, because reused objects
                    // keep the damage from their last use.
                    hedgesBehaviour.Stats.Hp = StartHadgesHp[hedgesBehaviour.Stats.Name];
                    i++;
                   
                }
                // Removing the block once it is placed keeps it from being placed again.
                _blocks.Remove(_blocks.First().Key);
            }
        }


        public List<HedgesBehaviour> AllObjects { get; set; }
        public List<HedgesBehaviour> InUseObjects { get; set; }
        public void AddObject(HedgesBehaviour @object)
        {
            AllObjects.Add(@object);
        }

        public void RemoveObject(HedgesBehaviour @object)
        {
            AllObjects.Remove(@object);
            InUseObjects.Remove(@object);
        }

        public HedgesBehaviour GetFreeObject()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns one object per record, in the same order, which LateUpdate relies on when it
        /// indexes hedgesStats[i]. A name with no free object causes a new instance to be created
        /// and added to the pool.
        /// </summary>
        public HedgesBehaviour[] GetFreeObjects(List<HedgesStat> prefabs)
        {
            HedgesBehaviour[] retHB = new HedgesBehaviour[prefabs.Count];
            var freeObjects = AllObjects.Distinct(InUseObjects);
            int i = 0;
            foreach (var prefab in prefabs)
            {
                var hb = freeObjects.FirstOrDefault(hedgesBehaviour => hedgesBehaviour.Stats.Name == prefab.Hedges.Name);
                if (hb == null)
                {
                    hb = Instantiate(HedgesPrefabs.First(hedgesBehaviour => hedgesBehaviour.Stats.Name == prefab.Hedges.Name));
                    AddObject(hb);
                }
                else
                    freeObjects.Remove(hb);
                retHB[i++] = hb;
                InUseObjects.Add(hb);
                hb.Restore();
            }
            return retHB;
        }

        public HedgesBehaviour GetFreeObject(string prefabName)
        {
            var hb = AllObjects.Distinct(InUseObjects).
                FirstOrDefault(hedgesBehaviour => hedgesBehaviour.Stats.Name == prefabName);
            if (hb == null)
            {
                print("Inst "+prefabName);
                hb = Instantiate(HedgesPrefabs.First(hedgesBehaviour => hedgesBehaviour.Stats.Name == prefabName));
                AddObject(hb);
            }
            InUseObjects.Add(hb);
            hb.Restore();
            return hb;
        }



        private Dictionary<string, float> StartHadgesHp;

        /// <summary>
        /// The object stays in AllObjects so it can be reused. Aliens also get ToStart before being
        /// parked and paused.
        /// </summary>
        public void ReturnObject(HedgesBehaviour @object)
        {
            InUseObjects.Remove(@object);
            Hedges.Alien alien = @object as Hedges.Alien;
            if(alien != null)
            alien.ToStart();
            @object.transform.position = _startPos;
            @object.Pause();
        }
    }
}

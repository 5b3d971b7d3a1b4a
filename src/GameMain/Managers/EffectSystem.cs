/*
 * Plays pooled particle effects and passes in-game icon calls on to an ObjUIControl. StartParticle
 * takes an idle object for the effect name from its queue, or instantiates the configured prefab
 * under this system's transform. It wraps the object in a pooled ParticleObj that starts playback.
 * OnUpdate returns each finished effect's object to the queue for its name and releases the
 * wrapper. OnStart must run first because it creates the list and pool and initialises
 * objUIControl, whose late update OnLateUpdate forwards.
 */
using System.Collections.Generic;
using GameFramework;
using GameMain.GameUtility;
using GameMain.UI;
using UnityEngine;

namespace GameMain.Managers
{
    public class EffectSystem : BaseSystem
    {
        [SerializeField] private Dictionary<ParticleName, GameObject> particleDict;

        [SerializeField] private ObjUIControl objUIControl;

        private Transform _tr;
        private List<ParticleObj> _activeParticleObjs;
        /// <summary>
        /// One queue of idle objects per effect name. A queue is created on the first return, so a
        /// name has no entry until one of its effects has finished.
        /// </summary>
        private Dictionary<ParticleName, Queue<GameObject>> _particlePoolDict;

        public enum ParticleName
        {
            /// <summary>
            /// 烟雾
            /// </summary>
            YanWu
        }

        public override void OnStart()
        {
            _tr = transform;
            _activeParticleObjs = new List<ParticleObj>();
            _particlePoolDict = new Dictionary<ParticleName, Queue<GameObject>>();
            objUIControl.Init();
        }

        public override void OnUpdate()
        {
            for (var i = 0; i < _activeParticleObjs.Count; i++)
            {
                var particleObj = _activeParticleObjs[i];
                // IsAlive turns false once the system and its children have no live particles,
                // which is when the object can be reused.
                if (!particleObj.ParticleSystem.IsAlive())
                {
                    if (!_particlePoolDict.ContainsKey(particleObj.Name))
                    {
                        _particlePoolDict.Add(particleObj.Name, new Queue<GameObject>());
                    }

                    _particlePoolDict[particleObj.Name].Enqueue(particleObj.Go);
                    // Releasing to GameFramework's ReferencePool calls Clear, which stops and
                    // deactivates the object that was just queued.
                    ReferencePool.Release(particleObj);
                    _activeParticleObjs.RemoveAt(i);
                    // Steps back because RemoveAt shifted the next entry into slot i.
                    i--;
                }
            }
        }

        public override void OnLateUpdate()
        {
            objUIControl.OnLateUpdate();
        }

        public override void OnFixedUpdate()
        {
        }

        public void StartParticle(ParticleName pName, Vector3 position)
        {
            GameObject go;
            // Takes an object from the pool when one is idle. Otherwise it instantiates the prefab
            // from particleDict, which must have an entry for pName.
            if (_particlePoolDict.ContainsKey(pName))
            {
                if (_particlePoolDict[pName].Count > 0)
                {
                    go = _particlePoolDict[pName].Dequeue();
                }
                else
                {
                    go = Instantiate(particleDict[pName], _tr);
                }
            }
            else
            {
                go = Instantiate(particleDict[pName], _tr);
            }

            go.transform.position = position;
            _activeParticleObjs.Add(ParticleObj.Create(pName, go));
        }

        public void AddWantIcon(MyEnum.EnumHandObj handObj, Transform customer, Vector3 offset)
        {
            objUIControl.AddIcon(handObj,  customer, offset);
        }

        public void HideWantIcon(Transform tr)
        {
            objUIControl.HideIcon(tr);
        }

        public RectTransform GetInGameUICanvasRect()
        {
            return objUIControl.RectTransform;
        }

        public class ParticleObj : IReference
        {
            public ParticleName Name;
            public GameObject Go;
            public ParticleSystem ParticleSystem;
            public float StartTime;

            public static ParticleObj Create(ParticleName name, GameObject go)
            {
                // The wrapper comes from the reference pool. Its object is reactivated and played
                // here, which undoes the Clear from its last use.
                var particleObj = ReferencePool.Acquire<ParticleObj>();
                GameTools.SetActiveBetter(go, true);
                particleObj.Name = name;
                particleObj.Go = go;
                particleObj.ParticleSystem = go.GetComponent<ParticleSystem>();
                particleObj.ParticleSystem.Play();
                particleObj.StartTime = Time.time;
                return particleObj;
            }

            public void Clear()
            {
                ParticleSystem.Stop();
                GameTools.SetActiveBetter(Go, false);
            }
        }
    }
}

// Stand-in for Unity's UnityEngine.ParticleSystem and ParticleSystemForceField: a plain state holder.
// A played system is playing for its duration (or until stopped, when looping) and alive while playing or
// while emitted particles (GetParticles) live; playOnAwake plays it when its object becomes active.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        public float duration = 5f;
        public bool looping = true;
        public bool playOnAwake = true;
        public float startLifetime = 5f;
        private bool m_Playing;
        private float m_PlayStart;
        private float m_ParticlesDieAt = float.NegativeInfinity;
        [NonSerialized]
        internal readonly List<ParticleSystemForceField> m_Influences = new List<ParticleSystemForceField>();

        public struct MainModule
        {
            private readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public float duration
            {
                get { return m_System.duration; }
                set { m_System.duration = value; }
            }

            public bool loop
            {
                get { return m_System.looping; }
                set { m_System.looping = value; }
            }
        }

        public struct ExternalForcesModule
        {
            private readonly ParticleSystem m_System;

            internal ExternalForcesModule(ParticleSystem system)
            {
                m_System = system;
            }

            public void AddInfluence(ParticleSystemForceField field) => m_System.m_Influences.Add(field);

            public void RemoveAllInfluences() => m_System.m_Influences.Clear();
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public float rotation { get; set; }
            public float startLifetime { get; set; }
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float rotation { get; set; }
            internal float dieAt;
        }

        private readonly List<Particle> m_Particles = new List<Particle>();

        /// <summary>Copies the live emitted particles into particles and returns how many were copied.</summary>
        public int GetParticles(Particle[] particles)
        {
            m_Particles.RemoveAll(p => p.dieAt <= Time.time);
            int n = Math.Min(m_Particles.Count, particles.Length);
            m_Particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public MainModule main => new MainModule(this);

        public ExternalForcesModule externalForces => new ExternalForcesModule(this);

        public bool isPlaying => m_Playing && (looping || Time.time < m_PlayStart + duration);

        internal override void EngineEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        public void Play() => Play(true);

        public void Play(bool withChildren)
        {
            if (!isPlaying)
            {
                m_PlayStart = Time.time;
            }
            m_Playing = true;
            if (withChildren)
            {
                foreach (ParticleSystem child in Children())
                {
                    child.Play(false);
                }
            }
        }

        public void Stop() => Stop(true);

        public void Stop(bool withChildren)
        {
            m_Playing = false;
            if (withChildren)
            {
                foreach (ParticleSystem child in Children())
                {
                    child.Stop(false);
                }
            }
        }

        public bool IsAlive() => IsAlive(true);

        public bool IsAlive(bool withChildren)
        {
            if (isPlaying || Time.time < m_ParticlesDieAt)
            {
                return true;
            }
            if (withChildren)
            {
                foreach (ParticleSystem child in Children())
                {
                    if (child.IsAlive(false))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void Emit(EmitParams emitParams, int count)
        {
            if (count <= 0)
            {
                return;
            }
            float life = emitParams.startLifetime > 0f ? emitParams.startLifetime : startLifetime;
            m_ParticlesDieAt = Math.Max(m_ParticlesDieAt, Time.time + life);
            for (int i = 0; i < count; i++)
            {
                m_Particles.Add(new Particle { position = emitParams.position, rotation = emitParams.rotation, dieAt = Time.time + life });
            }
        }

        private IEnumerable<ParticleSystem> Children()
        {
            foreach (ParticleSystem p in m_GameObject.GetComponentsInChildren<ParticleSystem>(true))
            {
                if (!ReferenceEquals(p, this))
                {
                    yield return p;
                }
            }
        }
    }

    public sealed class ParticleSystemForceField : Behaviour
    {
        public float startRange;
        public float endRange = 1f;
        public float gravityStrength;
    }
}

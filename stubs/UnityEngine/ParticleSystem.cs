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
        }

        public struct Particle
        {
            public Vector3 position { get; set; }
            public float rotation { get; set; }
            internal float dieAt;
        }

        private readonly List<Particle> m_Particles = new List<Particle>();

        // Copies the live emitted particles into particles and returns how many were copied.
        public int GetParticles(Particle[] particles)
        {
            m_Particles.RemoveAll(p => p.dieAt <= Time.time);
            int n = Math.Min(m_Particles.Count, particles.Length);
            m_Particles.CopyTo(0, particles, 0, n);
            return n;
        }

        public ExternalForcesModule externalForces => new ExternalForcesModule(this);

        public bool isPlaying => m_Playing && (looping || Time.time < m_PlayStart + duration);

        internal override void EngineEnable()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        public void Play()
        {
            if (!isPlaying)
            {
                m_PlayStart = Time.time;
            }
            m_Playing = true;
        }

        public void Stop() => m_Playing = false;

        public bool IsAlive() => isPlaying || Time.time < m_ParticlesDieAt;

        public void Emit(EmitParams emitParams, int count)
        {
            m_ParticlesDieAt = Math.Max(m_ParticlesDieAt, Time.time + startLifetime);
            for (int i = 0; i < count; i++)
            {
                m_Particles.Add(new Particle { position = emitParams.position, rotation = emitParams.rotation, dieAt = Time.time + startLifetime });
            }
        }
    }

    public sealed class ParticleSystemForceField : Behaviour
    {
    }
}

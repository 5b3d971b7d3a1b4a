// Stand-in for Unity's UnityEngine.ParticleSystem and ParticleSystemForceField: a plain state holder.
// A played system is playing for its duration (or until stopped, when looping) and alive while playing or
// while emitted particles live; playOnAwake plays it when its object becomes active. Each Emit is logged to the
// console, as nothing here draws the particles.
using System;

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

        // Force fields only bend particles in flight, which nothing here draws.
        public struct ExternalForcesModule
        {
            public void AddInfluence(ParticleSystemForceField field)
            {
            }

            public void RemoveAllInfluences()
            {
            }
        }

        public struct EmitParams
        {
            public Vector3 position { get; set; }
            public float rotation { get; set; }
        }

        public ExternalForcesModule externalForces => new ExternalForcesModule();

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
            Debug.Log("[ParticleSystem] " + name + " emits " + count + " at " + emitParams.position + ", rotation " +
                      emitParams.rotation.ToString("F2", System.Globalization.CultureInfo.InvariantCulture));
        }
    }

    public sealed class ParticleSystemForceField : Behaviour
    {
    }
}

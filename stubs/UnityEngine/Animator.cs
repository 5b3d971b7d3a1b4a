// Stand-in for Unity's UnityEngine.Animator: a plain state holder. Play sets the current state (reported by
// GetCurrentAnimatorStateInfo(0): IsName, normalizedTime advancing with game time and speed; every state is a
// one-second loop, as no clips exist here); float parameters and triggers are kept by name hash.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_ShortHash;
        internal int m_FullHash;
        internal float m_NormalizedTime;

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == m_ShortHash || h == m_FullHash;
        }

        public float normalizedTime => m_NormalizedTime;
        public bool loop => true;
    }

    public class Animator : Behaviour
    {
        private static readonly uint[] s_Crc = BuildCrc();

        private string m_State;
        private float m_StateTime;
        private float m_Mark = float.NaN;
        private float m_Speed = 1f;
        private readonly Dictionary<int, object> m_Parameters = new Dictionary<int, object>();
        private readonly HashSet<int> m_Triggers = new HashSet<int>();

        // Unity's name hash (CRC-32 of the UTF-8 name).
        public static int StringToHash(string name)
        {
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? string.Empty))
            {
                crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        private static uint[] BuildCrc()
        {
            uint[] table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                uint c = i;
                for (int k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }
                table[i] = c;
            }
            return table;
        }

        public float speed
        {
            get { return m_Speed; }
            set
            {
                Fold();
                m_Speed = value;
            }
        }

        // Adds the time played at the old speed since the last mark.
        private void Fold()
        {
            if (!float.IsNaN(m_Mark))
            {
                m_StateTime += (Time.time - m_Mark) * m_Speed;
            }
            m_Mark = Time.time;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            m_State = stateName;
            m_Mark = Time.time;
            m_StateTime = Math.Max(0f, normalizedTime);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string state = m_State ?? string.Empty;
            Fold();
            return new AnimatorStateInfo
            {
                m_ShortHash = StringToHash(state),
                m_FullHash = StringToHash("Base Layer." + state),
                m_NormalizedTime = m_State == null ? 0f : m_StateTime
            };
        }

        public void SetFloat(int id, float value) => m_Parameters[id] = value;

        // Kept; this stand-in has no transitions to consume it.
        public void SetTrigger(int id) => m_Triggers.Add(id);
    }
}

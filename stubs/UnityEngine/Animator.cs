// Stand-in for Unity's UnityEngine.Animator: a plain state holder. Play sets the current state (reported by
// GetCurrentAnimatorStateInfo(0).IsName). No clips or transitions exist here: every state loops, so its time is
// not kept, and parameters and triggers change nothing.
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_ShortHash;
        internal int m_FullHash;

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == m_ShortHash || h == m_FullHash;
        }

        // Read only for a state that does not loop.
        public float normalizedTime => 0f;
        public bool loop => true;
    }

    public class Animator : Behaviour
    {
        private static readonly uint[] s_Crc = BuildCrc();

        private string m_State;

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

        public float speed { get; set; } = 1f;

        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            m_State = stateName;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            string state = m_State ?? string.Empty;
            return new AnimatorStateInfo
            {
                m_ShortHash = StringToHash(state),
                m_FullHash = StringToHash("Base Layer." + state)
            };
        }

        public void SetFloat(int id, float value)
        {
        }

        public void SetTrigger(int id)
        {
        }
    }
}

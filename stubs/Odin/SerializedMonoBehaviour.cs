// Stand-in for Odin Inspector's SerializedMonoBehaviour (Sirenix.OdinInspector): a MonoBehaviour whose dictionaries
// and tuples are serialized too; the plain prefab/scene loader fills those fields, so nothing more is needed here.
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public abstract class SerializedMonoBehaviour : MonoBehaviour
    {
    }
}

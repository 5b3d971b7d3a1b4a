/*
 * Marks a drop-off spot registered with BuildSystem on Awake; IsInPoint reports true once a given
 * transform has stayed within 1.2 units of the point for over half a second.
 */
using GameMain.Managers;
using UnityEngine;

namespace GameMain.GameObjects
{
    public class GarbageCan: MonoBehaviour
    {
        [SerializeField] private Transform point;

        float _timer;

        public Vector3 PointPos => point.position;
        
        private void Awake()
        {
            SystemManager.GetSystem<BuildSystem>().RegisterGarbageCan(this);
        }

        public bool IsInPoint(Transform role)
        {
            if ((point.position - role.position).magnitude <= 1.2f)
            {
                // The timer grows per call, so IsInPoint has to be called once per frame, and it
                // keeps returning true while the role stays in range.
                _timer += Time.deltaTime;
                if (_timer > 0.5f)
                {
                    return true;
                }
            }
            else
            {
                _timer = 0;
            }

            return false;
        }
    }
}

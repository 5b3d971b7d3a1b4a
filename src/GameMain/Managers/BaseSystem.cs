/*
 * Base for systems driven through abstract start and per-frame hooks, and each instance registers
 * itself with SystemManager in Awake.
 */
using Sirenix.OdinInspector;

namespace GameMain.Managers
{
    public abstract class BaseSystem : SerializedMonoBehaviour
    {
        public abstract void OnStart();
        public abstract void OnUpdate();
        public abstract void OnLateUpdate();
        public abstract void OnFixedUpdate();

        private void Awake()
        {
            SystemManager.RegisterSystem(this);
        }
    }
}

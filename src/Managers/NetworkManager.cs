using Core.UIFramework;
using UnityGameFramework.Runtime;

namespace Managers
{
    /// <summary>
    /// 网络管理器
    /// 游戏没有服务器,只记录网络已经启动(SDK初始化成功后由MyGameEntry启动)
    /// </summary>
    public class NetworkManager : MonoSingleton<NetworkManager>
    {
        /// <summary>
        /// 网络是否已经启动
        /// </summary>
        public bool IsNetworkStarted { get; private set; }

        protected override void Init()
        {
            base.Init();
            // 切场景时保留
            DontDestroyOnLoad(gameObject);
            IsNetworkStarted = false;
        }

        /// <summary>
        /// 启动网络,重复调用只记一次
        /// </summary>
        public void InitNetwork()
        {
            if (IsNetworkStarted)
            {
                Log.Warning("网络已经启动过了");
                return;
            }

            IsNetworkStarted = true;
            Log.Info("网络启动(没有游戏服务器,不建立连接)");
        }
    }
}

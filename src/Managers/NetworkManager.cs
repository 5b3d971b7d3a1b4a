/*
 * Singleton that survives scene loads and whose InitNetwork only writes a log line, because the
 * game opens no server connection.
 */
using Core.UIFramework;
using UnityGameFramework.Runtime;

namespace Managers
{
    /// <summary>
    /// 网络管理器
    /// 游戏没有服务器,启动时只在日志里记一笔(SDK初始化成功后由MyGameEntry启动)
    /// </summary>
    public class NetworkManager : MonoSingleton<NetworkManager>
    {
        protected override void Init()
        {
            base.Init();
            // 切场景时保留
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// 启动网络
        /// </summary>
        public void InitNetwork()
        {
            Log.Info("网络启动(没有游戏服务器,不建立连接)");
        }
    }
}

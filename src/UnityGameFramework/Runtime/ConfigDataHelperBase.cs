/*
 * Abstract MonoBehaviour base for config helpers. Subclasses map a data type to a load path and
 * turn a loaded asset into config data added to the manager.
 */
using GameFramework;
using GameFramework.Config;
using GameFramework.Resource;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace UnityGameFramework.Runtime
{
    public abstract class ConfigDataHelperBase : MonoBehaviour, IConfigHelper
    {
        #region 函数
        
        public abstract string GetConfigPath(System.Type dataType);

        public abstract void CreateConfigData(IConfigManager configManager, object asset, System.Type configType);

        #endregion
    }
}

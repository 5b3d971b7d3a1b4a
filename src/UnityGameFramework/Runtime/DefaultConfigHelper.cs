/*
 * Default helper: the path is "Configs/" plus the type's short name, so Game.ItemConfig maps to
 * "Configs/ItemConfig". A text asset is parsed into a new instance of the requested type.
 */
using System;
using GameFramework.Config;
using Newtonsoft.Json;
using UnityEngine;
namespace UnityGameFramework.Runtime
{
    public class DefaultConfigHelper : ConfigDataHelperBase
    {
        #region 函数

        public override string GetConfigPath(System.Type dataType)
        {
        return GameFramework.Utility.Text.Format("Configs/{0}", dataType.Name);
        }

        public override void CreateConfigData(IConfigManager configManager, object asset, System.Type configType)
        {
            TextAsset data = asset as TextAsset;
            // Assets that are not text are logged and skipped, so nothing is added for that type.
            if (data == null)
            {
                Log.Fatal(GameFramework.Utility.Text.Format("{0} - 配置表读取失败", configType.ToString()));
                return;
            }

            // configType must be a ConfigData subclass with a public parameterless constructor, or
            // this line throws.
            ConfigData config = (ConfigData)System.Activator.CreateInstance(configType);
            config.LoadConfig(data.text);
            configManager.AddData(config, config.GetType());
        }
        #endregion
    }
}

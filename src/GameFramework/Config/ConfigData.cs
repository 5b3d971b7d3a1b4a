/*
 * Base of every config table. The manager finds all concrete subclasses and loads one asset for
 * each.
 */
namespace GameFramework.Config
{
    /// <summary>
    /// 配置表基类
    /// 每个非抽象子类是一张表,由配置助手创建(需要无参构造函数)并用LoadConfig解析
    /// </summary>
    public abstract class ConfigData
    {
        public abstract void LoadConfig(string json);

        public abstract void Clear();
    }
}

namespace GameFramework.Config
{
    /// <summary>
    /// 配置表基类
    /// 每个非抽象子类是一张表,从Configs/{类型名}读取文本后由LoadConfig解析
    /// 子类需要无参构造函数(由配置助手创建)
    /// </summary>
    public abstract class ConfigData
    {
        /// <summary>
        /// 解析配置文本
        /// </summary>
        /// <param name="textText">配置文本</param>
        public abstract void LoadConfig(string textText);

        /// <summary>
        /// 清理配置数据
        /// </summary>
        public abstract void Clear();
    }
}

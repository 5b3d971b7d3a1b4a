namespace GameMain.Data
{
    /// <summary>
    /// 文本表的一行(Configs/TextConfigData)
    /// </summary>
    public class TextCfg
    {
        /// <summary>
        /// 文本key
        /// </summary>
        public string id;

        /// <summary>
        /// 中文
        /// </summary>
        public string cn;

        /// <summary>
        /// 英文
        /// </summary>
        public string en;
    }
}

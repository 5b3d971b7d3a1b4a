namespace Core.Definition.Constant
{
    /// <summary>
    /// 常量
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// UI界面的资源名
        /// </summary>
        public static class UI
        {
            /// <summary>
            /// 主界面
            /// </summary>
            public const string UIView_MainUI = "UIView_MainUI";

            /// <summary>
            /// 设置界面
            /// </summary>
            public const string UIView_Setting = "UIView_Setting";
        }
    }
}

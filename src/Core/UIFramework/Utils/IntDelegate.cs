namespace Core.UIFramework.Utils
{
    /// <summary>
    /// 带一个int参数的回调(页签按钮的点击回调,参数是从1开始的页签序号)
    /// </summary>
    public delegate void IntDelegate(int index);
}

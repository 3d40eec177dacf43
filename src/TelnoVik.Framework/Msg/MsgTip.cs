namespace TelnoVik.Framework.Msg
{
    /// <summary>
    /// Shared prompt texts. YX5 and YX6 contain HTML markup, so they are meant for output that
    /// renders HTML, not plain-text display.
    /// </summary>
    public abstract class MsgTip
    {
        /// <summary>
        /// 提示
        /// </summary>
        public static string YX1 = "系统提示";
        /// <summary>
        /// 成功
        /// </summary>
        public static string YX2 = "操作成功";
        /// <summary>
        /// 失败
        /// </summary>
        public static string YX3 = "操作失败";
        /// <summary>
        /// 删除提示
        /// </summary>
        public static string YX4 = "确定要删除吗？";
        /// <summary>
        /// 删除提示（不可逆）
        /// </summary>
        public static string YX5 = "确定要删除吗？<br/>该操作不可逆！";
        /// <summary>
        /// 查询没结果
        /// </summary>
        public static string YX6 = "<font color=red>暂无符合条件的记录！</font>";
        /// <summary>
        /// 请至少选择一条记录
        /// </summary>
        public static string YX7 = "请至少选择一条记录";
        /// <summary>
        /// 请选择一条记录
        /// </summary>
        public static string YX8 = "请选择一条记录";
    }
}

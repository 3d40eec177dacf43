using System.Text;

namespace TelnoVik.Common
{
    /// <summary>
    /// 公共方法
    /// </summary>
    public abstract class CommonUtils
    {
        /// <summary>
        /// 生成指定个数的 HTML 空格（&amp;nbsp;），用于缩进
        /// </summary>
        /// <param name="count">空格个数</param>
        public static string Space(int count)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < count; i++)
            {
                sb.Append("&nbsp;");
            }
            return sb.ToString();
        }
    }
}

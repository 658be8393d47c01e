using System.Configuration;

namespace Common
{
    public class PubConstant
    {
        /// <summary>
        /// 数据库连接字符串（Web.config 的 appSettings）
        /// </summary>
        public static string ConnectionString
        {
            get { return ConfigurationManager.AppSettings["ConnectionString"]; }
        }
    }
}

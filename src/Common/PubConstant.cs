/*
 * Holds the connection string from appSettings, read once and used by DbHelper.Open for every
 * connection.
 */
using System.Configuration;

namespace Common
{
    public class PubConstant
    {
        /// <summary>
        /// 数据库连接字符串（Web.config 的 appSettings），启动时读一次
        /// </summary>
        public static readonly string ConnectionString = ConfigurationManager.AppSettings["ConnectionString"];
    }
}

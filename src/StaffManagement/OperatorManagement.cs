/*
 * Bundles one instance each of the operator, function, role and shared-method classes behind one
 * object. The constructor ignores both of its arguments, and every helper reaches the database
 * through DbHelper's configured connection string.
 */
namespace StaffManagement
{
    /// <summary>
    /// 操作员、功能、角色管理的入口
    /// </summary>
    public class OperatorManagement
    {
        /// <summary>
        /// 两种连接方式连到同一数据库
        /// </summary>
        public enum DataLinkType { SQLSERVER, DataComponents }

        /// <summary>
        /// These enums only select a PublicMethods overload; their values are never read.
        /// </summary>
        public enum DataListType_Update { Operator, FUNCTION }

        public enum DataListType_Add_Del { FUNCTION }

        public OperatorManagement(DataLinkType linkType, string connectionString)
        {
            OperatorMethod = new OperatorMethod();
            FunctionMethod = new FunctionMethod();
            RoleMethod = new RoleMethod();
            PublicMethods = new PublicMethods();
        }

        public OperatorMethod OperatorMethod { get; private set; }
        public FunctionMethod FunctionMethod { get; private set; }
        public RoleMethod RoleMethod { get; private set; }
        public PublicMethods PublicMethods { get; private set; }
    }
}

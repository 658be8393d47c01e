using System.Collections.Generic;
using Common;
using StaffManagement.Objects;

namespace StaffManagement
{
    /// <summary>
    /// 通用增删改
    /// </summary>
    public class PublicMethods
    {
        public ReturnStatus Update(OperatorManagement.DataListType_Update type, List<Operator> list)
        {
            foreach (Operator o in list)
            {
                DbHelper.Update("POWER_OPERATORS", o, "OPER_ID");
            }
            return new ReturnStatus { Status = true };
        }
    }
}

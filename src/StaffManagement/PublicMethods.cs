/*
 * Applies batch inserts, updates and deletes to operators and functions. The function overloads go
 * through Run, which restores doubled single quotes in MENU_VALUE and stops at the first exception
 * with Status false; rows done before it stay written, as no transaction wraps them. The operator
 * Update lets errors propagate.
 */
using System;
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

        public ReturnStatus Update(OperatorManagement.DataListType_Update type, List<Function> list)
        {
            return Run(list, f => DbHelper.Update("POWER_FUNCTIONS", f, "FUNC_ID"));
        }

        public ReturnStatus Add(OperatorManagement.DataListType_Add_Del type, List<Function> list)
        {
            return Run(list, f => DbHelper.Insert("POWER_FUNCTIONS", f, "FUNC_ID"));
        }

        /// <summary>
        /// 删除功能；仍有角色在用时不删
        /// </summary>
        public ReturnStatus Delete(OperatorManagement.DataListType_Add_Del type, List<Function> list)
        {
            return Run(list, f =>
            {
                // A function still granted to any role throws, which Run turns into Status false,
                // skipping the rest of the list.
                if (Convert.ToInt32(DbHelper.Scalar("SELECT COUNT(*) FROM POWER_ROLE_FUNCTIONS WHERE FUNC_ID=@p0", f.FUNC_ID)) > 0)
                    throw new InvalidOperationException("in use");
                DbHelper.Execute("DELETE FROM POWER_FUNCTIONS WHERE FUNC_ID=@p0", f.FUNC_ID);
            });
        }

        /// <summary>
        /// MENU_VALUE 传来时单引号已写成两个，存时还原
        /// </summary>
        private ReturnStatus Run(List<Function> list, Action<Function> action)
        {
            try
            {
                foreach (Function f in list)
                {
                    // For example O''Brien becomes O'Brien; a null MENU_VALUE throws here and so
                    // also yields Status false.
                    f.MENU_VALUE = f.MENU_VALUE.Replace("''", "'");
                    action(f);
                }
                return new ReturnStatus { Status = true };
            }
            catch (Exception)
            {
                return new ReturnStatus { Status = false };
            }
        }
    }
}

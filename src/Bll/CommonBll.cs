/*
 * Holds one shared, lazily-free instance of each business-logic class, created when the type
 * initializes, so callers reach every feature area through these static fields rather than
 * constructing objects.
 */
using Bll.BaseParameters;
using Bll.BuildingManage;
using Bll.CarriedData;
using Bll.ChargeForManage;
using Bll.ChargeForType;
using Bll.CommunityInfo;
using Bll.CustomersManage;
using Bll.LittleQuarterInfo;
using Bll.Meter;
using Bll.PaymentManagement;
using Bll.StatisticsReport;

namespace Bll
{
    /// <summary>
    /// 业务逻辑入口：每个成员是做那部分工作的对象
    /// </summary>
    public static class CommonBll
    {
        /// <summary>
        /// The fields are readonly, so each one refers to the same object for the life of the
        /// process.
        /// </summary>
        public static readonly BLL_LittleQuarterInfo ILittleQuarterInfo = new BLL_LittleQuarterInfo();
        public static readonly BLL_BaseParameter IBaseParameter = new BLL_BaseParameter();
        public static readonly BLL_CommunityInfo ICommunityInfo = new BLL_CommunityInfo();
        public static readonly BLL_BuildingManage IBuildingManage = new BLL_BuildingManage();
        public static readonly BLL_CustomersManage ICustomersManage = new BLL_CustomersManage();
        public static readonly BLL_ChargeItemInfo IChargeItemInfo = new BLL_ChargeItemInfo();
        public static readonly BLL_ChargeTypeInfo IChargeTypeInfo = new BLL_ChargeTypeInfo();
        public static readonly BLL_Meter IBllMeter = new BLL_Meter();
        public static readonly BLL_CarriedData IBLLCarriedData = new BLL_CarriedData();
        public static readonly BLL_PaymentManagement IPaymentManagement = new BLL_PaymentManagement();
        public static readonly BLL_StatisticsReport IStatisticsReport = new BLL_StatisticsReport();
    }
}

using System;
using System.Web;
using System.Drawing.Imaging;
using BDU.BaseParameters;

namespace LANRANIA.App_Code
{
    /// <summary>
    /// Shared keys, paths and flags. The account flags 15, 16 and 17 are string prefixes put in
    /// front of generated serial numbers. For example, "16" followed by a generated serial marks a
    /// refund.
    /// </summary>
    public class SystemConstSet
    {
        /// <summary>
        /// BaseDirectory normally ends with a separator, so the result holds a doubled backslash,
        /// e.g. "C:\site\" gives "C:\site\\bin\BDU.dll".
        /// </summary>
        public static string BDUPATH = AppDomain.CurrentDomain.BaseDirectory + "\\" + "bin" + "\\" + "BDU" + ".dll";

        public const string SYSTEM_PARAMETERS = "SYSTEM_PARAMETERS";

        public const string BDUBASEPARAMETERSNAME = "BDU.BaseParameters.BDU_";

        /// <summary>
        /// 列表分页条数
        /// </summary>
        public const int PAGESIZE = 15;
       
        /// <summary>
        /// 所有小区信息的xml文件名
        /// </summary>
        public const string LITTLEQUARTERINFO = "LITTLEQUARTERINFO";

        /// <summary>
        /// 房屋参数设置 -- 保存的文件名
        /// </summary>
        public const string ROOM_PARAM_AREAS_INFO = "ROOM_PARAM_AREAS_INFO";

        /// <summary>
        /// ARPI文件名
        /// </summary>
        public const string ARPI_FILE_NAME = "ARPI_FILE_NAME_";


        /// <summary>
        /// 保存图片路径
        /// </summary>
        public const string SAVEPICTUREPATH = "/Content/Images/xq/";

        /// <summary>
        /// 小区上传图片的最大数量
        /// </summary>
        public const int PHOTOCOUNT = 4;

        /// <summary>
        /// 保存楼栋图片路径
        /// </summary>
        public const string SAVEBUILDINGPICTUREPATH = "/Content/Images/Building/";

        /// <summary>
        /// 保存楼栋户型图片路径
        /// </summary>
        public const string SAVEROOMPICTUREPATH = "/Content/Images/room/";

        /// <summary>
        /// 单元具体房屋户型信息
        /// </summary>
        public const int ROOM_COMPANYS_CODE = 1;

        /// <summary>
        /// 出现错误页面路径
        /// </summary>
        public const string ERRORPATH = "Error";
        //页面
        public const string ERRORPAGE = "ErrorPage";
        //首页
        public const string LOGONPATH = "Home";
        //首页页面
        public const string LOGONPAGE = "LogOn";
        

        /// <summary>
        /// 保存小区，楼栋，单元，房屋的业主-租户-物业公司  - -业务联系人  的code前缀
        /// </summary>
        public const string PREFIX_OWNERS = "OWNERS_";
        /// <summary>
        /// Same code-prefix scheme as PREFIX_OWNERS, applied to people and companies.
        /// </summary>
        public const string PREFIX_PEOPLE = "PEOPLE_";
        public const string PREFIX_COMPANY = "COMPANY_";

        /// <summary>
        /// 默认密码（跟XML配置文件中的也要一样）
        /// </summary>
        public const string DEFAULT_PASS = "aaa111";

        /// <summary>
        /// 子页面中出现错误跳转的错误页面
        /// </summary>
        public const string CHILDERRORPATH = "Error";
        /// <summary>
        /// Page and path are both "Error", so RedirectToAction(CHILDERRORPAGE, CHILDERRORPATH)
        /// targets the Error action on the Error controller.
        /// </summary>
        public const string CHILDERRORPAGE = "Error";

        /// <summary>
        /// 账务管理中的支付标识
        /// </summary>
        public const string ACCOUNTPAYMENTFLAG = "15";

        /// <summary>
        /// 账务管理中的退费标识
        /// </summary>
        public const string ACCOUNTREFUNDFLAG = "16";

        /// <summary>
        /// 账务管理中的转费标识
        /// </summary>
        public const string ACCOUNTTRANSFERFLAG = "17";

        /// <summary>
        /// ChargeTypeStandingBook控制器中的收费标识
        /// </summary>
        public const string CHARGEFLAG = "11";

    }
}

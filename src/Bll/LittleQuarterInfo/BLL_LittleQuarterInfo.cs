/*
 * Handles areas, related companies and generic lookup and entity operations. The generic methods
 * pass an entity or a table name straight to DbHelper. Area creation also grants operators access
 * through POWER_AREA_ASSIGN and stores the area's images through Photos.
 */
using System.Data;
using BDU.LittleQuarterInfo;
using Common;

namespace Bll.LittleQuarterInfo
{
    /// <summary>
    /// 小区（区域）信息与相关单位
    /// </summary>
    public class BLL_LittleQuarterInfo
    {
        /// <summary>
        /// 下拉数据源：表的值列与文本列，queryWhere 为空或以 AND 起的条件
        /// </summary>
        public DataTable SeltDropDownList(string tableName, string value, string text, string queryWhere)
        {
            // The column and table names are concatenated into the SQL as given. queryWhere is
            // appended after WHERE 1=1, so it must be empty or begin with AND.
            return DbHelper.Query("SELECT " + value + "," + text + " FROM " + tableName + " WHERE 1=1 " + queryWhere);
        }

        public DataSet GetParamRelevanceCompanysInfo(string recoName, int indexPage, int pageSize)
        {
            return DbHelper.Page("SELECT R.*, T.COTY_NAME FROM PARAM_RELEVANCE_COMPANYS R LEFT JOIN PARAM_COMPANY_TYPE T ON T.COTY_CODE=R.COTY_CODE"
                + " WHERE R.RECO_NAME LIKE CONCAT('%',@p0,'%')", "RECO_CODE", indexPage, pageSize, recoName);
        }

        /// <summary>
        /// 操作员所管小区（POWER_AREA_ASSIGN）
        /// </summary>
        public DataSet GetRoomAreasInfo(string areaName, string operId, int indexPage, int pageSize)
        {
            // Only areas listed for this operator in POWER_AREA_ASSIGN are returned, filtered
            // further by a partial area name.
            return DbHelper.Page("SELECT A.*, C.COMP_NAME FROM ROOM_AREAS A LEFT JOIN ROOM_COMPANYS C ON C.COMP_CODE=A.COMP_CODE"
                + " WHERE A.AREA_NAME LIKE CONCAT('%',@p0,'%') AND A.AREA_CODE IN (SELECT AREA_CODE FROM POWER_AREA_ASSIGN WHERE OPER_ID=@p1)",
                "AREA_CODE", indexPage, pageSize, areaName, operId);
        }

        public Result AddLittleQuarterInfoByType<T>(T entity)
        {
            DbHelper.Insert(entity);
            return new Result { Flag = true, ErrorMsg = "新增信息保存成功！" };
        }

        public DataTable SeltLittleQuarterInfoByType<T>(T entity)
        {
            return DbHelper.Select(entity);
        }

        public Result EditLittleQuarterInfoByType<T>(T entity)
        {
            DbHelper.Update(entity);
            return new Result { Flag = true, ErrorMsg = "修改信息保存成功！" };
        }

        public Result DeltLittleQuarterInfoByType(string tableName, string primaryName, string ids)
        {
            // The table, key column and id list are passed through unchanged to DbHelper.Delete.
            DbHelper.Delete(tableName, primaryName, ids);
            return new Result { Flag = true, ErrorMsg = "信息删除成功！" };
        }

        /// <summary>
        /// 新小区交给超级管理员和新增它的操作员管理，并存其图片
        /// </summary>
        public Result AddRoomAreasInfo<T>(T area, string[] images, string operId)
        {
            // Insert returns the generated area key, which the access grant and the photo rows
            // both need.
            long areaCode = DbHelper.Insert(area);
            // One access row is written for every operator with OPER_TYPE '0', plus the creating
            // operator. Because of the OR, a creator who already has type '0' gets only one row.
            DbHelper.Execute("INSERT INTO POWER_AREA_ASSIGN (AREA_CODE, OPER_ID) SELECT @p0, OPER_ID FROM POWER_OPERATORS WHERE OPER_TYPE='0' OR OPER_ID=@p1", areaCode, operId);
            Photos.Save("ROOM_AREAS_PHOTO", "AREA_CODE", areaCode, images);
            return new Result { Flag = true, ErrorMsg = "小区信息保存成功！" };
        }

        /// <summary>
        /// 有新图片时替换原图片，否则保留
        /// </summary>
        public Result EditRoomAreasInfo(BDU_ROOM_AREAS area, string[] images)
        {
            DbHelper.Update(area);
            Photos.Save("ROOM_AREAS_PHOTO", "AREA_CODE", area.AREA_CODE, images);
            return new Result { Flag = true, ErrorMsg = "小区信息修改成功！" };
        }

        public DataTable SeltRoomAreasPhoto(string areaCode, int count)
        {
            return Photos.Select("ROOM_AREAS_PHOTO", "AREA_CODE", areaCode, count);
        }
    }
}

/*
 * Stores and reads the photo rows of an area, building or room, with the table and key column
 * passed in. When at least one new name is given, Save replaces the whole set for that code;
 * otherwise the existing photos stay as they are.
 */
using System;
using System.Data;
using System.Web;
using Common;

namespace Bll
{
    /// <summary>
    /// 小区、楼栋、房屋的图片表（主键列 + PHOTO_NAME），每个至多四张
    /// </summary>
    internal static class Photos
    {
        /// <summary>
        /// 有新上传的图片（cookie 中编码过的文件名）时替换原图片，否则保留
        /// </summary>
        public static void Save(string table, string key, long code, string[] images)
        {
            // An empty array also passes TrueForAll, so it leaves the existing photos untouched as
            // well.
            if (Array.TrueForAll(images, i => string.IsNullOrEmpty(i))) return;
            DbHelper.Execute("DELETE FROM " + table + " WHERE " + key + "=@p0", code);
            foreach (string image in images)
            {
                // Empty slots are skipped, so three names plus one blank slot store three rows.
                if (!string.IsNullOrEmpty(image))
                    DbHelper.Execute("INSERT INTO " + table + " (" + key + ", PHOTO_NAME) VALUES (@p0, @p1)", code, HttpUtility.UrlDecode(image));
            }
        }

        public static DataTable Select(string table, string key, string code, int count)
        {
            // Returns at most count rows, oldest PHOTO_ID first.
            return DbHelper.Query("SELECT PHOTO_ID, " + key + ", PHOTO_NAME FROM " + table + " WHERE " + key + "=@p0 ORDER BY PHOTO_ID LIMIT @p1", code, count);
        }
    }
}

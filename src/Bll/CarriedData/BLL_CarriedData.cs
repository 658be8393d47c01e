/*
 * ByidCarriedData and CarriedData both end in Carry. Carry clears the open fees, lists the room's
 * active priced items, and calls Fee once per item or once per approved reading. Fee prices the
 * amount, rounds it with Round and inserts the fee row. Exceptions from Carry are logged and
 * returned as false, but ByidCarriedData parses index outside that try.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Common;

namespace Bll.CarriedData
{
    /// <summary>
    /// 月结转：为房屋写当月的费用（CHARGE_FEE），每个收费项目一条，表计项目每个已审核的读数一条。
    /// 数量：非表计项目为房屋建筑面积，表计项目为读数之差乘倍率；单价：价格的单价，阶梯价按用量分段。
    /// 同一房屋同一月再结转时，未收费的费用重算，已收费的不再生成。CHFE_STATUS 0 无效，1 未审核，2 已审核，3 已收费，4 已退费
    /// </summary>
    public class BLL_CarriedData
    {
        private static readonly log4net.ILog _logger = log4net.LogManager.GetLogger(typeof(BLL_CarriedData));

        /// <summary>
        /// 小区的房屋编号
        /// </summary>
        public ArrayList Get_RoomList(string areaCode)
        {
            return new ArrayList(Rooms.Under("AREAS", areaCode));
        }

        public string Get_roomCount(string areaCode)
        {
            // Rebuilds the room list on every call, as ByidCarriedData does, so index positions
            // match only while the area's rooms stay unchanged.
            return Get_RoomList(areaCode).Count.ToString();
        }

        /// <summary>
        /// 结转小区的第 index 间房屋
        /// </summary>
        public bool ByidCarriedData(string index, string month, string areaCode, string noChargeValue)
        {
            ArrayList rooms = Get_RoomList(areaCode);
            int i = int.Parse(index);
            // An index outside 0..Count-1 returns false without carrying anything; a noChargeValue
            // of "1" turns on writing zero fees.
            return i >= 0 && i < rooms.Count && CarriedData(rooms[i].ToString(), month, noChargeValue == "1");
        }

        public bool CarriedData(string roomCode, string month)
        {
            return CarriedData(roomCode, month, false);
        }

        /// <summary>
        /// 结转一间房屋一个月；withZero 为 true 时金额为零的费用也写。出错时记日志，返回 false
        /// </summary>
        public bool CarriedData(string roomCode, string month, bool withZero)
        {
            try
            {
                Carry(roomCode, month, withZero);
                return true;
            }
            catch (Exception ex)
            {
                _logger.Error(string.Format("CarriedData room {0} month {1}", roomCode, month), ex);
                return false;
            }
        }

        private static void Carry(string roomCode, string month, bool withZero)
        {
            // Removes the month's fees in statuses 0–2 so they are recomputed; charged (3) and
            // refunded (4) fees stay.
            DbHelper.Execute("DELETE FROM CHARGE_FEE WHERE ROOM_CODE=@p0 AND CHFE_TIME=@p1 AND CHFE_STATUS IN (0,1,2)", roomCode, month);
            // OPPR_ID is the price's lowest detail id, or NULL when it has no details. The NOT IN
            // skips items that still have a non-meter fee (MEDO_ID 0) this month, which after the
            // delete means a charged or refunded one.
            DataTable items = DbHelper.Query("SELECT I.*, P.CHPR_CODE, P.CHPR_TYPE, P.CHPR_DEFAULT_PRICE, R.ROOM_BUILD_ACREAGE,"
                + " (SELECT MIN(OPPR_ID) FROM CHARGE_PRICE_DETAIL WHERE CHPR_CODE=P.CHPR_CODE) AS OPPR_ID FROM ROOMS R"
                + " INNER JOIN CHARGE_TYPE_DETAIL D ON D.CHTY_CODE=R.CHTY_CODE INNER JOIN CHARGE_ITEM I ON I.CHIT_CODE=D.CHIT_CODE AND I.CHIT_IS_USE<>0"
                + " INNER JOIN CHARGE_PRICE P ON P.CHPR_CODE=D.CHPR_CODE WHERE R.ROOM_CODE=@p0"
                + " AND I.CHIT_CODE NOT IN (SELECT CHIT_CODE FROM CHARGE_FEE WHERE ROOM_CODE=@p0 AND CHFE_TIME=@p1 AND MEDO_ID=0)", roomCode, month);
            foreach (DataRow item in items.Rows)
            {
                // Every type other than 1 is charged once on the building area: 89.5 m² at 1.2
                // gives 107.4 before rounding.
                if (item["CHIT_TYPE"].ToString() != "1")
                {
                    Fee(roomCode, month, item, 0, Convert.ToDecimal(item["ROOM_BUILD_ACREAGE"]), withZero);
                    continue;
                }
                // Selects only approved (status 2) readings of the month for this meter object,
                // skipping any MEDO_ID already on a charged or refunded fee. With no METER_TYPE
                // match the multiplier is NULL, so NUM is NULL and is treated as 0.
                DataTable readings = DbHelper.Query("SELECT G.MEDO_ID, (G.MEOD_END_NUM-G.MEDO_START_NUM)*T.METY_MULTIPLYING_FACTOR AS NUM FROM METER_DOSAGE G"
                    + " INNER JOIN METER_ASSIGN M ON M.MEAS_ID=G.MEAS_ID LEFT JOIN METER_TYPE T ON T.METY_CODE=M.METY_CODE"
                    + " WHERE M.ROOM_CODE=@p0 AND M.MEOB_CODE=@p1 AND G.MEOD_TIME=@p2 AND G.MEOD_STATUS=2"
                    + " AND G.MEDO_ID NOT IN (SELECT MEDO_ID FROM CHARGE_FEE WHERE CHFE_STATUS IN (3,4))", roomCode, item["MEOB_CODE"], month);
                foreach (DataRow reading in readings.Rows)
                {
                    Fee(roomCode, month, item, Convert.ToInt32(reading["MEDO_ID"]), reading["NUM"] == DBNull.Value ? 0 : Convert.ToDecimal(reading["NUM"]), withZero);
                }
            }
        }

        private static void Fee(string roomCode, string month, DataRow item, int medoId, decimal num, bool withZero)
        {
            decimal price = Convert.ToDecimal(item["CHPR_DEFAULT_PRICE"]), total = price * num;
            if (item["CHPR_TYPE"].ToString() == "3")
            {
                DataTable steps = DbHelper.Query("SELECT OPPR_START_NUM, OPPR_END_NUM, OPPR_PRICE FROM CHARGE_PRICE_DETAIL WHERE CHPR_CODE=@p0 AND OPPR_PRICE_TYPE=10 ORDER BY OPPR_START_NUM", item["CHPR_CODE"]);
                // Each step charges the part of num between its start and end. Steps 0–100 at 0.5
                // and 100–200 at 0.8 give 150 → 100×0.5 + 50×0.8 = 90. Usage above the top end
                // adds nothing.
                total = steps.Rows.Cast<DataRow>().Sum(s => Math.Max(0, Math.Min(num, (decimal)s["OPPR_END_NUM"]) - (decimal)s["OPPR_START_NUM"]) * (decimal)s["OPPR_PRICE"]);
                // The stored price becomes the average, 90/150 = 0.6; a num of 0 gives 0 instead
                // of dividing by zero.
                price = num == 0 ? 0 : total / num;
            }
            total = Round(total, Convert.ToInt32(item["CHIT_PRECISION"]), Convert.ToInt32(item["CHIT_ROUND"]));
            // Totals that are zero after rounding are skipped unless withZero is set.
            if (total == 0 && !withZero) return;
            // New fees start at status 1, with the late fee and paid amounts at 0. The price is
            // kept to 4 places, num is stored unrounded, and a NULL OPPR_ID becomes 0.
            DbHelper.Execute("INSERT INTO CHARGE_FEE (CHFE_TIME, ROOM_CODE, CHIT_CODE, CHPR_CODE, OPPR_ID, MEDO_ID, CHFE_PRICE, CHFE_NUM, CHFE_LATE_FEE, CHFE_TOTAL,"
                + " CHFE_USE_ACCOUNT_TOTAL, CHFE_FACT_TOTAL, CHFE_STATUS) VALUES (@p0, @p1, @p2, @p3, @p4, @p5, @p6, @p7, 0, @p8, 0, 0, 1)",
                month, roomCode, item["CHIT_CODE"], item["CHPR_CODE"], item["OPPR_ID"] == DBNull.Value ? 0 : item["OPPR_ID"], medoId, Math.Round(price, 4), num, total);
        }

        /// <summary>
        /// 按项目的小数位数（未设时两位）与进位方式（0 四舍五入，1 进位，2 舍去）取整
        /// </summary>
        private static decimal Round(decimal value, int precision, int mode)
        {
            // Negative precision falls back to 2 places; a precision above 28 overflows the
            // decimal cast.
            decimal scale = (decimal)Math.Pow(10, precision < 0 ? 2 : precision);
            // For 12.345 at 2 places, mode 1 gives 12.35 and mode 2 gives 12.34; any other mode
            // rounds half away from zero, to 12.35.
            return mode == 1 ? Math.Ceiling(value * scale) / scale : mode == 2 ? Math.Floor(value * scale) / scale : Math.Round(value * scale, MidpointRounding.AwayFromZero) / scale;
        }
    }
}

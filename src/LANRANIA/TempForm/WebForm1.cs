/*
 * Test page whose first button carries data over for each room returned by Get_RoomList("7") for a
 * fixed month, then reports the combined outcome through MessageBox.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Bll.CarriedData;

namespace LANRANIA.TempForm
{
    /// <summary>
    /// WebForm1 的摘要说明。
    /// </summary>
    public class WebForm1 : System.Web.UI.Page
    {
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        protected System.Web.UI.WebControls.Button Button1;
        protected System.Web.UI.WebControls.Button Button2;
        protected System.Web.UI.WebControls.Label Label1;

        protected void Page_Load(object sender, System.EventArgs e)
        {
           

        }

        /// <summary>
        /// 每月批处理按钮方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void Button1_Click(object sender, System.EventArgs e)
        {
            bool success=true;
            string monthdate="2010-07";
            BLL_CarriedData bll = new BLL_CarriedData();
            // An empty room list skips the loop and leaves success true, so the success message is
            // shown.
            ArrayList temp = bll.Get_RoomList("7");
            for (int i = 0; i < temp.Count; i++)
            {
                string roomno = temp[i].ToString();
                // Because the call sits to the left of &&, every room is still processed after a
                // failure. success ends true only if each call returns true: for rooms A, B and C
                // with B failing, all three run and the failure message is shown.
                success=bll.CarriedData(roomno, monthdate) && success;
            }
            if (success)
                MessageBox.Show(this, "结转成功");
            else
                MessageBox.Show(this, "结转失败,详情查看日志");
                                           
        }


        protected void Button2_Click(object sender, System.EventArgs e)
        {
            double dd = 3.270;
            int ii = (int)(dd+0.5);
        }
    }
}

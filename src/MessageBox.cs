/*
 * Writes browser alert and navigation scripts into WebForms pages. The Page methods all register a
 * startup script under type string and key "ok", so within one page request only the first of them
 * takes effect. OpenDialogInAjax instead uses ScriptManager so the alert reaches the client during
 * an UpdatePanel partial postback.
 */
using System.Web;
using System.Web.UI;

public class MessageBox
{
    public MessageBox()
    {
        
    }

    #region Show消息提示方法
    public static void Show(Page page, string inputStr)
    {
        // The text is placed inside single quotes in the JavaScript alert call.
        page.ClientScript.RegisterStartupScript(typeof(string), "ok",
       "<script language='javascript'>alert('" + inputStr + "');</script>");
    }
    #endregion
    #region 成功之后跳转
    /// <summary>
    /// 弹出对话框之后跳转。
    /// </summary>
    /// <param name="page">当前页面指针，一般为this</param>
    /// <param name="inputStr">输出的字符串</param>
    /// <param name="url">要跳转的网址</param>
    public static void ShowAndReturn(Page page, string inputStr, string url)
    {
        // The alert runs first, then the page navigates to url.
        page.ClientScript.RegisterStartupScript(typeof(string), "ok",
       "<script language='javascript'>alert('" + inputStr + "');window.location=\"\\" + url + "\"</script>");
    }
    /// <summary>
    /// 弹出对话框之后关闭窗体。
    /// </summary>
    /// <param name="page">当前页面指针，一般为this</param>
    /// <param name="inputStr">输出的字符串</param>
    public static void ShowAndReturnParent(Page page, string inputStr)
    {
        // The window is closed after the user dismisses the alert.
        page.ClientScript.RegisterStartupScript(typeof(string), "ok",
       "<script language='javascript'>alert('" + inputStr + "');window.close();</script>");
    }
    /// <summary>
    /// 不弹出对话框直接跳转。
    /// </summary>
    /// <param name="page">当前页面指针，一般为this</param>
    public static void NoShowReturn(Page page, string url)
    {
        // Navigates to url without any alert.
        page.ClientScript.RegisterStartupScript(typeof(string), "ok",
       "<script language='javascript'> window.location=\"\\" + url + "\"</script>");
    }
    #endregion
    /// <summary>
    /// ajax更新面板显示提示
    /// </summary>
    /// <param name="updatepanel">页面的updatepanel</param>
    /// <param name="message">提示消息</param>
    public static void OpenDialogInAjax(System.Web.UI.UpdatePanel updatepanel, string message)
    {
        // Registering against the UpdatePanel lets the block travel in the async postback
        // response. The final true makes ScriptManager add the script tags itself.
        System.Web.UI.ScriptManager.RegisterClientScriptBlock(updatepanel, typeof(System.Web.UI.UpdatePanel), "", "alert('" + message + "')", true);
    }
}

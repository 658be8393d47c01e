/*
 * Marks every page response uncacheable, then runs the normal load handling.
 */
using System;
using System.Web;
using System.Web.UI;

public class BasePage:Page
{
    protected override void OnLoad(EventArgs e)
    {
        Context.Response.Cache.SetCacheability(HttpCacheability.NoCache);
        base.OnLoad(e);
    }
}

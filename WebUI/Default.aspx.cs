/*
 * Sends each request for this page on to Content.aspx in the application root, and any exception
 * raised while redirecting is caught and dropped.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

/// <summary>
/// This page redirects to the content page.
/// </summary>
public partial class _Default : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState 
{
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
			Response.Redirect("~/Content.aspx");
        }
        catch
        {
        }
    }
}

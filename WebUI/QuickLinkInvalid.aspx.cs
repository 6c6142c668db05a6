using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

/// <summary>
/// This page is shown for invalid Quick Links.
/// </summary>
public partial class QuickLinkInvalid : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Deriving from Page rather than SRTPage, this page has no logon check and no load logic.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
    }
}

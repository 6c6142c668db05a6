using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SRT.Titan.Interop;

/// <summary>
/// This page is for quick links that havent been activated.
/// </summary>
public partial class QSNotActivated : SRTPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        IServer server = SRTServer;
    }
    
    /// <summary>
    /// This page doesn't require logon.
    /// </summary>
    /// <returns></returns>
    protected override bool RequiresLogon()
    {
        // Returning false lets this page load for a visitor with no logon.
        return false;
    } 
}

using System;
using System.Web;

/// <summary>
/// Just a test page.
/// </summary>
public partial class Test : SRTPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
    }
    
    /// <summary>
    /// This page doesn't require logon.
    /// </summary>
    /// <returns></returns>
    protected override bool RequiresLogon()
    {
        // Returning false lets this page load without a logon.
        return false;
    }

}

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using SRT.Titan.Interop;

/// <summary>
/// This page lets the user log on.
/// </summary>
public partial class Logon : SRTPage, System.Web.SessionState.IRequiresSessionState 
{
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // to check if module is enable
            ValidateModule("WebUI");

            // A WebUINoAutoComplete value of "1" turns browser autocomplete off on the form. Any
            // other value, or none, leaves it as is.
            IServer server = SRTServer;
            if (server != null)
            {
                string val = server.Params["WebUINoAutoComplete"];
                if (val == "1")
                {
                    form1.Attributes.Add("autocomplete", "off");
                }
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
    
    /// <summary>
    /// This page doesn't require logon.
    /// </summary>
    /// <returns></returns>
    protected override bool RequiresLogon()
    {
        return false;
    }
    
    /// <summary>
    /// This function is called when user clicks the logon button on the logon page.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void LogonBtn_Click(object sender, EventArgs e)
    {
        try
        {
            /// Get the logon name and password
            string logonName = (UserName.Enabled)?UserName.Text:"anonymous";
            string logonPassword = (UserPassword.Enabled)?UserPassword.Text:"";

            IServer server = SRTServer;
            SRT.Titan.Interop.FileSystem fileSystem = server.CreateFileSystem();
            if (fileSystem != null)
            {

                // REMOTE_ADDR is preferred, and UserHostAddress is used only when it is empty.
                string reqHost = HttpContext.Current.Request.ServerVariables["REMOTE_ADDR"];
                if (String.IsNullOrEmpty(reqHost))
                {
                    reqHost = HttpContext.Current.Request.UserHostAddress;
                }

                /// Try to logon and retrieve the session token which gets stored in the session state.
                IServerAPIResult result = fileSystem.Logon(logonName, logonPassword, reqHost, "");
                if (result.ErrorCode == SRTErrors.SRT_ERR_SUCCESS)
                {
                    // Stored under "SRTCookie", which GetSRTSession and the other pages read as
                    // the session token.
                    Session["SRTCookie"] = result.Result;
                    string refUrl = "~/Content.aspx"; // DefaultPage
                    // ReturnUrl is followed only when IsLocalUrl accepts it. Otherwise the user
                    // lands on Content.aspx.
                    if( !String.IsNullOrEmpty(Request["ReturnUrl"]) && IsLocalUrl(Request["ReturnUrl"]))
                    {
                        refUrl = Request["ReturnUrl"];
                    }
                    Response.Redirect(refUrl);
                }
                else
                {
                    LogonErrorMessage.Text = server.GetErrorMessage(result.ErrorCode);
                    LogonErrorMessage.Enabled = true;
                    LogonErrorMessage.Visible = true;
                }
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }

    protected void LogonErrorMessage_ServerValidate(object source, System.Web.UI.WebControls.ServerValidateEventArgs args)
    {
        // Always invalid, so the validator reports an error whenever it runs.
        args.IsValid = false;
    }

}

/*
 * Dialog page that, on its first request, copies the parent folder and session id from the query
 * string into the UploadDir and SRTSessionId controls, and closes if no folder was given.
 */
using System;
using System.Web;
using SRT.Titan.Interop;

/// <summary>
/// This dialog is used to upload files.
/// </summary>
public partial class UploadDialog : SRTPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!IsPostBack)
            {
                UploadDir.Value = Request.QueryString["parent"];
                SRTSessionId.Value = Request.QueryString["session"];
                    if (String.IsNullOrEmpty(UploadDir.Value))
                    {
                        CloseDialog(false);
                    }
            }
        }
        catch( Exception ex )
        {
            LogException(ex);
        }
    }

    /// <summary>
    /// Function callled when cancel is clicked.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Cancel_Click(object sender, EventArgs e)
    {
        // Emits a script block that calls the client uploadComplete function before the dialog
        // closes without a result.
        ClientScript.RegisterClientScriptBlock(typeof(UploadDialog), "forceupdate", "<script>uploadComplete();</script>");
        CloseDialog(false);
    }
    protected void cmdSend_Click(object sender, EventArgs e)
    {
    }
}

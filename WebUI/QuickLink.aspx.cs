/*
 * Shows the details of a quick-link file and starts its download. Page_Load takes the link id from
 * the qlid request value, or from the id kept in the session if qlid is absent. It logs on again
 * through QuickLinkLogon when the id has changed or no server session exists, then fills the file
 * name, expiry date and description labels from session values. DownloadButton_Click sets the
 * DownloadItem and DownloadMimeType session values that Download.aspx.cs reads and runs the client
 * reloadDownloadFrame script.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Telerik.Web.UI;

/// <summary>
/// This page handles downloading files through quick lnks.
/// </summary>
public partial class QuickLink : SRTPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // Acquire and set query variable to session variable
            string id = Request["qlid"];
            string password = Request["password"];

            if (String.IsNullOrEmpty(password))
            {
                password = "";
            }

            string lastId = (string)Session["QuickLink"];
            if (String.IsNullOrEmpty(lastId))
            {
                lastId = "";
            }

            bool IdContinues = true;
            if (String.IsNullOrEmpty(id))
            {
                id = (string)Session["QuickLink"];
            }
            else if (id != lastId && lastId != "")
            {
                IdContinues = false;
            }

            if (String.IsNullOrEmpty(id))
            {
                id = "";
            }

            QuickLinkError.Visible = false;
            QuickLinkID.Text = id;

            if (!IdContinues || String.IsNullOrEmpty(GetSRTSession()))
            {
                Session["QuickLink"] = id;
                QuickLinkLogon(password, true);
            }

            FileName.Text = (string)Session["DownloadOriginalFile"];
            ExpiresOn.Text = (string)Session["ExpiresOn"];
            string description = (string)Session["Description"];
            if (String.IsNullOrEmpty(description))
            {
                Description.Visible = false;
            }
            else
            {
                Description.Text = "Description: " + description;
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }

    protected void DownloadButton_Click(object sender, EventArgs e)
    {
        try
        {
            // Every quick-link download is sent as generic binary data, and Download.aspx.cs takes
            // the file name from DownloadOriginalFile.
            Session["DownloadMimeType"] = @"application/octet-stream";
            Session["DownloadItem"] = Session["QuickLink"];
            ScriptManager.RegisterStartupScript(this, this.GetType(), "download", "reloadDownloadFrame();", true);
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

    protected void btnOpenFile_Click(object sender, EventArgs e)
    {
    }
}

using System;
using System.Web;
using System.Web.UI.HtmlControls;
using SRT.Titan.Interop;

/// <summary>
/// This is the function to upload the client.
/// </summary>
public partial class UploadClient : SRTPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            string strUploadURL = GetUploadUrl(Request.QueryString["parent"]);
            if (strUploadURL != null)
            {
                // Each of the four controls is optional, and the same URL goes into every one that
                // exists.
                HtmlControl hc = (HtmlControl)this.FindControl("uploadId");
                if (hc != null)
                    hc.Attributes["value"] = strUploadURL;
                hc = (HtmlControl)this.FindControl("uploadId1");
                if (hc != null)
                    hc.Attributes["value"] = strUploadURL;
                hc = (HtmlControl)this.FindControl("uploadId2");
                if (hc != null)
                    hc.Attributes["value"] = strUploadURL;
                hc = (HtmlControl)this.FindControl("uploadId3");
                if (hc != null)
                    hc.Attributes["value"] = strUploadURL;
            }
            else
            {
                // Without a parent folder there is nothing to upload into, so the dialog closes.
                CloseDialog(false);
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
    /// Gets teh URL for uploading.
    /// </summary>
    /// <param name="directory"></param>
    /// <returns></returns>
    protected string GetUploadUrl(string directory)
    {
        string uploadUrl = null;
        try
        {
            // if no parent folder is a parameter in the query string return null
            if (String.IsNullOrEmpty(directory))
                return null;

            // build query
            String queryStr = "path=" + Server.UrlEncode(directory) + "&session=" + SRTSession;

            // build the url with query
            uploadUrl = Request.Url.AbsoluteUri;
            uploadUrl = uploadUrl.Replace(Request.Url.PathAndQuery, @"/");
            uploadUrl = uploadUrl + "UploadFiles.aspx?" + queryStr;
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
        // Null when no directory was given or building the URL threw.
        return uploadUrl;
    }

    /// <summary>
    /// This function represents clicking cancel.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Cancel_Click(object sender, EventArgs e)
    {
        try
        {
            // The script is emitted with this response before the dialog closes. The "forceupdate"
            // key keeps it from being registered twice for one page.
            ClientScript.RegisterClientScriptBlock(typeof(UploadClient), "forceupdate", "<script>uploadComplete();</script>");
            CloseDialog(false);
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
}

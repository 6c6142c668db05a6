using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SRT.Titan.Interop;

/// <summary>
/// This dialog is used to create new folder under the current folder.
/// </summary>
public partial class NewFolderDialog : SRTPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!IsPostBack)
            {
                // The parent path comes from the query string only on the first load. Ok_Click
                // runs on a postback, so it reads the path back from session.
                string parentFolder = Request.QueryString["parent"];
                // A missing or empty parent closes the dialog without a result.
                if (String.IsNullOrEmpty(parentFolder))
                {
                    CloseDialog(false);
                }
                else
                {
                    Session["NewFolderParent"] = parentFolder;
                }
            }
        }
        catch( Exception ex )
        {
            LogException(ex);
        }
    }
    
    /// <summary>
    /// This page is a dialog page.
    /// </summary>
    /// <returns></returns>
    protected override bool IsDialog()
    {
        return true;
    }

    /// <summary>
    /// On click of ok is called when the property page is closed.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Ok_Click(object sender, EventArgs e)
    {
        try
        {
            string newItemName = FolderName.Text.Trim();
            // The name must be non-empty after trimming and contain no invalid file-name
            // characters, path separators included, so it stays a single segment.
            if (!String.IsNullOrEmpty(newItemName) && newItemName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0 )
            {
                string parent = (string)Session["NewFolderParent"];
                // Example: parent "/docs" and name "new" give "/docs/new". A parent already ending
                // in "/" is not given a second slash.
                if (!parent.EndsWith("/"))
                    parent += "/";
                newItemName = parent + newItemName;
                SRT.Titan.Interop.FileSystem fileSystem = SRTServer.CreateFileSystem();
                ServerAPIResult result = fileSystem.CreateFolder(SRTSession, newItemName);
                // Only success closes the dialog. Any other code shows the server's message and
                // leaves the dialog open for another try.
                if (result.ErrorCode == SRTErrors.SRT_ERR_SUCCESS)
                {
                    CloseDialog(true);
                }
                else
                {
                    ErrorMessage.Text = SRTServer.GetErrorMessage(result.ErrorCode);
                }
            }
            else
            {
                // A rejected name shows the text held in the InvalidName control.
                ErrorMessage.Text = InvalidName.Text;
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }

    /// <summary>
    /// On click of Cancel action is called when the property page is closed.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Cancel_Click(object sender, EventArgs e)
    {
        try
        {
            CloseDialog(false);
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
}

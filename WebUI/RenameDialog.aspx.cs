using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SRT.Titan.Interop;

/// <summary>
/// This dialog is used to rename a file or folder inside its folder.
/// </summary>
public partial class RenameDialog : SRTPage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Runs only on the first load. The source path goes into ViewState so that Ok_Click gets the
    /// same path on postback. A missing or empty "src" closes the dialog without renaming.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!IsPostBack)
            {
                string origin = Request.QueryString["src"];
                if (String.IsNullOrEmpty(origin))
                {
                    CloseDialog(false);
                }
                else
                {
                    ViewState["RenameOrigin"] = origin;
                    // The name after the last '/' is offered for editing, for example
                    // "/docs/a.txt" gives "a.txt". With no '/', LastIndexOf gives -1 and the whole
                    // string is used.
                    NewName.Text = origin.Substring(origin.LastIndexOf('/') + 1);
                }
            }
        }
        catch (Exception ex)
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
    /// On click of ok renames the item and closes the dialog.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Ok_Click(object sender, EventArgs e)
    {
        try
        {
            string newItemName = NewName.Text.Trim();
            // An empty, all-blank or invalid name is refused. On Windows the invalid set includes
            // both slash characters, so a name cannot point into another folder.
            if (!String.IsNullOrEmpty(newItemName) && newItemName.IndexOfAny(System.IO.Path.GetInvalidFileNameChars()) < 0)
            {
                string origin = (string)ViewState["RenameOrigin"];
                // The parent prefix, including its trailing '/', is kept. For example
                // "/docs/a.txt" renamed to "b.txt" gives "/docs/b.txt".
                string newPath = origin.Substring(0, origin.LastIndexOf('/') + 1) + newItemName;
                ServerAPIResult result = SRTFileSystem.RenameFile(SRTSession, origin, newPath);
                if (result.ErrorCode == SRTErrors.SRT_ERR_SUCCESS)
                {
                    CloseDialog(true);
                }
                else
                {
                    // On failure the dialog stays open and shows the server's message.
                    ErrorMessage.Text = SRTServer.GetErrorMessage(result.ErrorCode);
                }
            }
            else
            {
                ErrorMessage.Text = InvalidName.Text;
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }

    /// <summary>
    /// On click of Cancel closes the dialog.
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

/*
 * Shows a folder tree for choosing where to move one remote item, then performs the move as a
 * rename. On first load it stores the src request value in session and builds the tree recursively
 * from the user's home directory. It leaves out the item being moved, which also leaves out the
 * folders beneath it. Ok_Click rebuilds the chosen folder's path from the node texts and appends
 * the item's last path segment before renaming.
 */
using System;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public class MoveDialog : SRTPage
{
    protected Label InjectScript;
    protected System.Web.UI.ScriptManager ScriptManager;
    protected Telerik.Web.UI.RadTreeView MoveTreeView;
    protected Button Ok;
    protected Button Cancel;
    protected Label ErrorMessage;
    protected System.Web.UI.HtmlControls.HtmlForm MoveForm;

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!this.Page.IsPostBack)
            {
                string src = this.Request["src"];
                // A missing src closes the dialog with a false result before anything is stored.
                if (string.IsNullOrEmpty(src))
                {
                    this.CloseDialog(false);
                    return;
                }

                this.Session["MoveItem"] = src.Trim();

                string usersHomeDir = (string)Session["UsersHomeDir"];
                // The root node's text is the full home path, while child nodes hold only folder
                // names. Ok_Click relies on this when it joins the node texts into a path.
                Telerik.Web.UI.RadTreeNode userHome = new Telerik.Web.UI.RadTreeNode(usersHomeDir);
                userHome.ImageUrl = "~/App_Themes/" + this.Page.Theme + "/Images/folder.gif";

                userHome.Expanded = true;
                MoveTreeView.Nodes.Add(userHome);
                BindTreeToDirectory(usersHomeDir, userHome);
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    protected override bool IsDialog()
    {
        return true;
    }

    /// <summary>
    /// Recurses into every listed folder, so first load reads the whole tree under the home
    /// directory from the server. The match against the moved item ignores case. On a listing error
    /// the message is shown and that branch stays empty.
    /// </summary>
    private void BindTreeToDirectory(string dirPath, Telerik.Web.UI.RadTreeNode parentNode)
    {
        try
        {
            string move = (string)Session["MoveItem"];
            SRT.Titan.Interop.ServerAPIResult result = null;
            System.Collections.IEnumerable elements = RemoteContentProvider.SelectDirectoryContent(this, ListFilter.Folders, dirPath, out result);

            if (result.ErrorCode == 0)
            {
                foreach (FileElement fi in elements)
                {
                    if (move.ToLower() != fi.Path.ToLower())
                    {
                        Telerik.Web.UI.RadTreeNode node = new Telerik.Web.UI.RadTreeNode(fi.Name);
                        node.ImageUrl = "~/App_Themes/" + this.Page.Theme + "/Images/folder.gif";
                        parentNode.Nodes.Add(node);
                        BindTreeToDirectory(fi.Path, node);
                    }
                }
            }
            else
            {
                this.ErrorMessage.Text = this.SRTServer.GetErrorMessage(result.ErrorCode);
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    protected void Ok_Click(object sender, EventArgs e)
    {
        try
        {
            Telerik.Web.UI.RadTreeNode curNode = this.MoveTreeView.SelectedNode;
            if (curNode != null)
            {
                string newPath = null;
                // Walks from the selected node up to the root, prefixing each parent's text. For
                // example, node 'b' under 'a' under root '/data' gives '/data/a/b'. A parent whose
                // text is exactly '/' is prefixed without an extra slash.
                while (curNode != null)
                {
                    if (newPath == null)
                    {
                        newPath = curNode.Text;
                    }
                    else if (curNode.Text == "/")
                    {
                        newPath = curNode.Text + newPath;
                    }
                    else { newPath = curNode.Text + "/" + newPath; }

                    curNode = curNode.Parent as Telerik.Web.UI.RadTreeNode;
                }

                // The name after the last '/' of the moved item is appended. Moving '/data/x.txt'
                // into '/data/a/b/' therefore targets '/data/a/b/x.txt'.
                if (!newPath.EndsWith("/")) newPath += "/";

                string oldPath = (string)Session["MoveItem"];
                if (!string.IsNullOrEmpty(oldPath))
                {
                    int pos = oldPath.LastIndexOf("/");
                    if (pos >= 0)
                    {
                        newPath = newPath + oldPath.Substring(pos + 1);
                        SRT.Titan.Interop.ServerAPIResult result = this.SRTFileSystem.RenameFile(this.SRTSession, oldPath, newPath);
                        if (result.ErrorCode == 0)
                        {
                            this.CloseDialog(true);
                        }
                        else
                        {
                            this.ErrorMessage.Text = this.SRTServer.GetErrorMessage(result.ErrorCode);
                            if (result.ErrorCode == SRT.Titan.Interop.SRTErrors.SRT_ERR_INVALID_SESSION)
                            {
                                this.CleanupSession();
                                this.Response.Redirect("~/Logon.aspx");
                            }
                        }
                    }
                }
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    protected void Cancel_Click(object sender, EventArgs e)
    {
        try
        {
            this.CloseDialog(false);
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }
}

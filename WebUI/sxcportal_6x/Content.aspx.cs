/*
 * Drives a remote file-browser page. It lists the current remote directory in a grid, keeps that
 * directory in a hidden field and in session state, and enables toolbar buttons from the number of
 * checked rows and the permission strings the server returns. GetCurrentRemoteDirectory resolves
 * the directory from the hidden field, then the session, then the server's working directory.
 * SetCurrentRemoteDirectory writes the hidden fields and the session, then rebinds the grid. Grid
 * events, toolbar clicks and item links all lead into BindListView and UpdateUIState, which
 * recompute toolbar state through GetSelectedBehavior. Every handler catches and logs its own
 * exceptions, so a failure still renders the page.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using SRT.Titan.Interop;

/// <summary>
/// Carries one checked grid row: its full remote path, joined to the current directory, and the
/// integer behavior flags read from the row's hidden field. DeleteSelected tests these flags
/// against FileElement.folderBehavior to choose between deleting a folder and deleting a file.
/// </summary>
internal struct FileItemInfo
{
    private string _path;
    private int _attributes;

    internal string Path
    {
        get
        {
            return this._path;
        }

        set
        {
            this._path = value;
        }
    }

    internal int Attributes
    {
        get
        {
            return this._attributes;
        }

        set
        {
            this._attributes = value;
        }
    }
}

/// <summary>
/// Holds which toolbar actions the current selection allows. Null means undecided.
/// UpdateToolbarState enables a button only when its value is exactly true, so a flag left null by
/// an exception in GetSelectedBehavior disables that button.
/// </summary>
internal class Behaviors
{
    internal bool? download = null;
    internal bool? move = null;
    internal bool? rename = null;
    internal bool? addFile = null;
    internal bool? delete = null;
    internal bool? properties = null;
    internal bool? addFolder = null;
}

public class Content : SRTPage
{
    #region named buttons

    private const string GoUpButton = "up";
    private const string DeleteButton = "delete";
    private const string DownloadButton = "download";
    private const string RenameButton = "rename";
    private const string MoveButton = "move";
    private const string PropertyButton = "properties";
    private const string UploadButton = "upload";
    private const string UploadClientButton = "clientupload";
    private const string RefreshButton = "refresh";
    private const string LogoutButton = "logout";
    private const string HomeButton = "home";
    private const string NewFolderButton = "newfolder";

    #endregion
    private const int StreamTransferSize = 1024;

    protected Telerik.Web.UI.RadCodeBlock RadCodeBlock1;
    protected Telerik.Web.UI.RadStyleSheetManager RadStyleSheetManager1;
    protected Telerik.Web.UI.RadScriptManager RadScriptManager;
    protected Telerik.Web.UI.RadAjaxManager RadAjaxManager;
    protected Localize FileCountStatusText;
    protected Localize ConfirmDelete;
    protected Localize ConfirmFolderDownload;
    protected HiddenField CurDirHiddenField;
    protected HiddenField CurDirHiddenBehavior;
    protected HiddenField UploadDir;
    protected HiddenField CurRemoteDir;
    protected Telerik.Web.UI.RadToolBar RemoteToolbar;
    protected TextBox RemoteLocationCombobox;
    protected ImageButton Go;
    protected CustomValidator RemoteLocationURLValidator;
    protected Image LoadPanelImage;
    protected Localize LoadingMessage;
    protected Telerik.Web.UI.RadAjaxLoadingPanel AjaxLoadingPanel;
    protected Telerik.Web.UI.RadGrid RemoteContentListView;
    protected Telerik.Web.UI.RadPane GridPane;
    protected Telerik.Web.UI.RadSplitter GridSplitterContainer;
    protected Localize StatusMessage;
    protected System.Web.UI.HtmlControls.HtmlTableCell ErrorMessage;
    protected System.Web.UI.HtmlControls.HtmlTable StatusTable;
    protected System.Web.UI.HtmlControls.HtmlGenericControl UploadErrorMsg;
    protected System.Web.UI.HtmlControls.HtmlTableCell tdFile;
    protected Localize FooterMessageStart;
    protected HyperLink SRTLink;
    protected Localize FooterMessageEnd;
    protected Telerik.Web.UI.RadWindow RenameDialog;
    protected Telerik.Web.UI.RadWindow NewFolderDialog;
    protected Telerik.Web.UI.RadWindow MoveDialog;
    protected Telerik.Web.UI.RadWindow UploadDialog;
    protected Telerik.Web.UI.RadWindow UploadClientDialog;
    protected Telerik.Web.UI.RadWindow PropertiesDialog;
    protected Telerik.Web.UI.RadWindowManager RadWindowManager;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Reset at the start of every request so that a failed check from an earlier postback does
        // not carry over. RemoteURlValidation decides validity for this request.
        RemoteLocationURLValidator.IsValid = true;

        try
        {
            //  make sure all buttons have same width.
            foreach (Telerik.Web.UI.RadToolBarItem item in RemoteToolbar.Items)
            {
                Telerik.Web.UI.RadToolBarButton b = item as Telerik.Web.UI.RadToolBarButton;
                if (b != null && !b.IsSeparator)
                {
                    b.Width = Unit.Pixel(60);
                }
            }

            // Resolving the directory here also seeds the session keys on the first visit, so
            // later handlers in the same request see the same value.
            this.CurDirHiddenField.Value = GetCurrentRemoteDirectory();

            // Pressing Enter (key code 13) in the location box clicks the Go button in the browser
            // and returns false, which stops the browser's own form submit.
            RemoteLocationCombobox.Attributes.Add("onkeydown", "if(event.which || event.keyCode){if ((event.which == 13) || (event.keyCode == 13)) {document.getElementById('" + this.Go.UniqueID + "').click();return false;}} else {return true}; ");

            //  clear the current error message
            ErrorMessage.InnerHtml = "";

            //  Set the default alignment for the size column
            RemoteContentListView.MasterTableView.GetColumn("Size").ItemStyle.HorizontalAlign = HorizontalAlign.Right;
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    protected void RemoteURlValidation(object source, ServerValidateEventArgs args)
    {
        try
        {
            // Starts invalid, so an empty box or an exception leaves the validator failing.
            args.IsValid = false;

            string text = this.RemoteLocationCombobox.Text.Trim();
            // A trailing slash gets '.' appended, so '/data/' is tested as '/data/.'. Go_Click
            // does not apply this step.
            if (text.EndsWith("/")) text += ".";

            if (text.Length > 0 && RemoteContentProvider.IsDirectory(this, text))
            {
                args.IsValid = true;
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    protected void ToggleRowSelection(object sender, System.EventArgs e)
    {
        // The checkbox sits two levels below its grid row, so Parent.Parent is the GridItem whose
        // selection follows the box. The toolbar is then recomputed for the new selection.
        try
        {
            (((CheckBox)sender).Parent.Parent as Telerik.Web.UI.GridItem).Selected = ((CheckBox)sender).Checked;
            UpdateUIState();
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    protected void ToggleSelectedState(object sender, EventArgs e)
    {
        try
        {
            // The header checkbox copies its state to every row. GetSelectedItems reads the row
            // checkboxes, not Selected, so both must be set for the toolbar to match what the grid
            // shows.
            if (((CheckBox)sender).Checked == true)
            {
                foreach (Telerik.Web.UI.GridDataItem dataItem in this.RemoteContentListView.MasterTableView.Items) //Go through the grid rows collection
                {
                    (dataItem.FindControl("ItemCheckBox") as CheckBox).Checked = true;
                    dataItem.Selected = true;
                }
            }
            else
            {
                foreach (Telerik.Web.UI.GridDataItem dataItem in this.RemoteContentListView.MasterTableView.Items) //Go through the grid rows collection
                {
                    (dataItem.FindControl("ItemCheckBox") as CheckBox).Checked = false;
                    dataItem.Selected = false;
                }
            }

            UpdateUIState();
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    /// <summary>
    /// Checks the CurRemoteDir hidden field first, then Session["CurRemoteDir"], then asks the
    /// server for the session's working directory. It falls back to "/" when the server gives
    /// nothing or no file system is created. Only the server branch writes the session keys, and it
    /// also stores that directory as UsersHomeDir, which GoHome and the move dialog read later. On
    /// an exception it returns whatever value it found so far, possibly null.
    /// </summary>
    private string GetCurrentRemoteDirectory()
    {
        string currentDir = null;

        try
        {
            currentDir = this.CurRemoteDir.Value;
            if (string.IsNullOrEmpty(currentDir))
            {
                currentDir = (string)Session["CurRemoteDir"];
                if (string.IsNullOrEmpty(currentDir))
                {
                    IServer server = this.SRTServer;
                    SRT.Titan.Interop.FileSystem fileSystem = server.CreateFileSystem();
                    if (fileSystem != null)
                    {
                        string session = this.SRTSession;
                        fileSystem.GetCWD(session, out currentDir);
                        if (string.IsNullOrEmpty(currentDir))
                        {
                            currentDir = "/";
                        }
                    }
                    else
                    {
                        currentDir = "/";
                    }

                    this.CurRemoteDir.Value = currentDir;
                    Session["CurRemoteDir"] = currentDir;
                    Session["UsersHomeDir"] = currentDir;
                }
                else
                {
                    this.CurRemoteDir.Value = currentDir;
                }
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }

        return currentDir;
    }

    private int GetSelectedCount()
    {
        return GetSelectedItems().Count;
    }

    /// <summary>
    /// Builds one FileItemInfo for each row whose ItemCheckBox is checked. The row's name label is
    /// joined to the current directory, and the attributes are parsed from the
    /// RemoteContentBehavior hidden field. A non-numeric field ends the loop, and the items
    /// collected before it are returned after logging.
    /// </summary>
    private List<FileItemInfo> GetSelectedItems()
    {
        List<FileItemInfo> res = new List<FileItemInfo>();

        try
        {
            foreach (Telerik.Web.UI.GridDataItem dataItem in RemoteContentListView.MasterTableView.Items) //Go through the grid rows collection
            {
                if ((dataItem.FindControl("ItemCheckBox") as CheckBox).Checked == true)
                {
                    Label label = dataItem.FindControl("RemoteContentNameLabel") as Label;
                    HiddenField hiddenField = (HiddenField)dataItem.FindControl("RemoteContentBehavior");
                    FileItemInfo fileInfo = new FileItemInfo();
                    fileInfo.Path = ConcatenatePathToCurDir(label.Text);
                    fileInfo.Attributes = Convert.ToInt32(hiddenField.Value);

                    res.Add(fileInfo);
                }
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }

        return res;
    }

    /// <summary>
    /// Starts from the selection count. With 2 items checked, delete is true but download, rename,
    /// move and properties are false. Adding files or folders needs nothing checked, and adding
    /// files also needs an empty UploadDir field. The permission checks below can only turn flags
    /// off, never on.
    /// </summary>
    private Behaviors GetSelectedBehavior()
    {
        Behaviors behavior = new Behaviors();
        try
        {
            List<FileItemInfo> items = GetSelectedItems();
            string uploadDir = UploadDir.Value.Trim();

            int count = items.Count;
            behavior.delete = count > 0;
            behavior.download = count == 1;
            behavior.rename = count == 1;
            behavior.move = count == 1;
            behavior.properties = count <= 1;
            behavior.addFile = count == 0 && uploadDir.Length == 0;
            behavior.addFolder = count == 0;

            SRT.Titan.Interop.IServer server = this.SRTServer;
            SRT.Titan.Interop.FileSystem fileSystem = server.CreateFileSystem();

            string permissionsStr = "RWADNMRLI";
            string session = this.SRTSession;
            int res = fileSystem.GetPermissions(session, GetCurrentRemoteDirectory(), out permissionsStr);
            // A permission string is used only when the call returns 0 and the string has at least
            // 9 characters. A '-' at index 5 disables addFolder, and a '-' at index 1 disables
            // addFile.
            if (res == 0 && !string.IsNullOrEmpty(permissionsStr) && permissionsStr.Length >= 9)
            {
                if (behavior.addFolder == true)
                {
                    behavior.addFolder = permissionsStr[5] != '-';
                }

                if (behavior.addFile == true)
                {
                    behavior.addFile = permissionsStr[1] != '-';
                }
            }


            // Every selected item is checked. A '-' at index 3 disables delete, at index 0
            // disables download, and at index 4 disables both rename and move. One item lacking a
            // permission disables that action for the whole selection.
            foreach (FileItemInfo item in items)
            {
                res = fileSystem.GetPermissions(session, item.Path, out permissionsStr);
                if (res == 0 && !string.IsNullOrEmpty(permissionsStr) && permissionsStr.Length >= 9)
                {
                    if (behavior.delete == true && permissionsStr[3] == '-')
                    {
                        behavior.delete = false;
                    }

                    if (behavior.download == true && permissionsStr[0] == '-')
                    {
                        behavior.download = false;
                    }

                    if (behavior.rename == true && permissionsStr[4] == '-')
                    {
                        behavior.rename = false;
                    }

                    if (behavior.move == true && permissionsStr[4] == '-')
                    {
                        behavior.move = false;
                    }
                }
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }

        return behavior;
    }

    private void UpdateUIState()
    {
        try
        {
            string curDir = GetCurrentRemoteDirectory();

            Telerik.Web.UI.RadToolBarItem item = GetToolbarButton(GoUpButton);
            // The up button is off only when the directory string is exactly "/".
            item.Enabled = curDir != "/";

            UpdateToolbarState();

            RemoteLocationCombobox.Text = curDir;

            int result = 0;
            string resultMsg = "";
            // A nonzero code from the server's most recent failure replaces the error cell text. A
            // zero code leaves whatever the cell already shows.
            this.GetServer().GetLastError(out result, out resultMsg);
            if (result != 0)
            {
                ErrorMessage.InnerHtml = resultMsg;
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    /// <summary>
    /// Writes the path to both hidden fields and the session before rebinding. BindListView reads
    /// the directory back through GetCurrentRemoteDirectory, which checks CurRemoteDir first, so it
    /// must already hold the new path.
    /// </summary>
    private void SetCurrentRemoteDirectory(string path)
    {
        try
        {
            this.CurDirHiddenField.Value = path;
            this.CurRemoteDir.Value = path;
            Session["CurRemoteDir"] = path;

            //  re-bind the list view
            BindListView(true);
            UpdateUIState();
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    /// <summary>
    /// Searches the buttons by CommandName and returns the first match, or null when no button has
    /// that name.
    /// </summary>
    private Telerik.Web.UI.RadToolBarItem GetToolbarButton(string name)
    {
        Telerik.Web.UI.RadToolBarItem res = null;

        try
        {
            foreach (Telerik.Web.UI.RadToolBarItem item in RemoteToolbar.Items)
            {
                Telerik.Web.UI.RadToolBarButton b = item as Telerik.Web.UI.RadToolBarButton;
                if (b != null && b.CommandName == name)
                {
                    res = item;
                    break;
                }
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }

        return res;
    }

    /// <summary>
    /// Maps each Behaviors flag onto its toolbar button, and both upload buttons follow addFile.
    /// Each call goes through GetSelectedBehavior, so it asks the server for permissions on the
    /// current directory and on every selected item.
    /// </summary>
    private void UpdateToolbarState()
    {
        try
        {
            Behaviors behavior = GetSelectedBehavior();

            Telerik.Web.UI.RadToolBarItem item = GetToolbarButton(DeleteButton);
            item.Enabled = behavior.delete == true;

            item = GetToolbarButton(DownloadButton);
            item.Enabled = behavior.download == true;

            item = GetToolbarButton(RenameButton);
            item.Enabled = behavior.rename == true;

            item = GetToolbarButton(MoveButton);
            item.Enabled = behavior.move == true;

            item = GetToolbarButton(PropertyButton);
            item.Enabled = behavior.properties == true;

            item = GetToolbarButton(UploadButton);
            item.Enabled = behavior.addFile == true;

            item = GetToolbarButton(UploadClientButton);
            item.Enabled = behavior.addFile == true;

            item = GetToolbarButton(NewFolderButton);
            item.Enabled = behavior.addFolder == true;
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    private string ConcatenatePathToCurDir(string path)
    {
        return base.ConcatenatePath(GetCurrentRemoteDirectory(), path);
    }

    protected void RemoteContentItem_Click(object source, EventArgs e)
    {
        try
        {
            LinkButton thisLinkButton = source as LinkButton;
            if (thisLinkButton != null)
            {
                Label nameLabel = thisLinkButton.FindControl("RemoteContentNameLabel") as Label;
                if (nameLabel != null && nameLabel.Text.Length > 0)
                {
                    bool isFolder = false;
                    Image icon = thisLinkButton.Parent.FindControl("icon") as Image;
                    // A row counts as a folder when its "icon" image URL contains "folder". A
                    // folder is opened by changing directory; anything else is downloaded. On the
                    // download branch isFolder is always false, so files get the octet-stream
                    // type.
                    if (icon != null && icon.ImageUrl.Contains("folder"))
                    {
                        isFolder = true;
                    }

                    string newPath = ConcatenatePathToCurDir(nameLabel.Text);
                    if (isFolder)
                    {
                        this.SetCurrentRemoteDirectory(newPath);
                    }
                    else
                    {
                        this.DownloadPath(newPath, isFolder);
                    }
                }
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    /// <summary>
    /// Does not send the content itself. It leaves the path and a MIME type in session, zip for
    /// folders and octet-stream otherwise, and registers a startup script that calls
    /// reloadDownloadFrame() in the browser. The script key is the download command name, so
    /// repeated calls in one response register the script once.
    /// </summary>
    protected void DownloadPath(string path, bool isFolder)
    {
        try
        {
            Session["DownloadMimeType"] = isFolder ? "application/zip" : "application/octet-stream";
            Session["DownloadItem"] = path;
            ScriptManager.RegisterStartupScript(this, this.GetType(), Content.DownloadButton, "reloadDownloadFrame();", true);
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    /// <summary>
    /// Always assigns the grid's data source, and the bind flag decides whether DataBind runs now.
    /// On an error code the server's message is shown, and an invalid session clears the session
    /// and redirects to the logon page.
    /// </summary>
    protected void BindListView(bool bind)
    {
        try
        {
            SRT.Titan.Interop.ServerAPIResult result = null;
            RemoteContentListView.DataSource = RemoteContentProvider.SelectDirectoryContent(this, ListFilter.All, GetCurrentRemoteDirectory(), out result);
            if (result.ErrorCode == 0)
            {
                if (bind)
                {
                    RemoteContentListView.DataBind();
                }

                UpdateStatusBarCount();
            }
            else
            {
                this.UpdateErrorMessage(this.SRTServer.GetErrorMessage(result.ErrorCode));
                if (result.ErrorCode == SRTErrors.SRT_ERR_INVALID_SESSION)
                {
                    this.CleanupSession();
                    this.Response.Redirect("/Logon.aspx");
                }
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    private void UpdateStatusBarCount()
    {
        try
        {
            // The count is taken only when the data source is a List<FileElement>. Otherwise the
            // status text is left unchanged.
            List<FileElement> files = RemoteContentListView.DataSource as List<FileElement>;

            if (files != null)
            {
                int fileCount = 0;
                int folderCount = 0;
                for (int i = 0; i < files.Count; ++i)
                {
                    // Only a Type of exactly "Folder" counts as a folder; every other entry counts
                    // as a file. The localized template receives folders as {0} and files as {1}.
                    // For example, 2 folders and 5 files give arguments 2 and 5.
                    if (files[i].Type == "Folder")
                    {
                        folderCount += 1;
                    }
                    else
                    {
                        fileCount += 1;
                    }
                }

                StatusMessage.Text = string.Format(FileCountStatusText.Text, folderCount, fileCount);
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    protected void RemoteContentListView_NeedDataSource(object source, Telerik.Web.UI.GridNeedDataSourceEventArgs e)
    {
        try
        {
            // Passes false because the grid binds itself after this event returns. Calling
            // DataBind here would bind twice.
            BindListView(false);
            UpdateUIState();
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    protected void UpButton_Click(object sender, EventArgs e)
    {
        try
        {
            // A null parent leaves the current directory unchanged.
            string parent = RemoteContentProvider.GetParentDirectory(GetCurrentRemoteDirectory());
            if (parent != null)
            {
                SetCurrentRemoteDirectory(parent);
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    protected void Go_Click(Object o, EventArgs e)
    {
        try
        {
            // The typed path is used as typed, without the trailing-slash step of the validator. A
            // path that is not a directory shows the validator and keeps the current directory.
            string s = RemoteLocationCombobox.Text.Trim();
            if (s.Length > 0)
            {
                if (RemoteContentProvider.IsDirectory(this, s))
                {
                    SetCurrentRemoteDirectory(s);
                }
                else
                {
                    RemoteLocationURLValidator.Enabled = true;
                    RemoteLocationURLValidator.Visible = true;
                }
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    private void Refresh()
    {
        try
        {
            BindListView(true);
            UpdateUIState();
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    /// <summary>
    /// Deletes each checked item in turn. One failure does not stop the rest. Refresh runs only
    /// when at least one item was checked.
    /// </summary>
    private void DeleteSelected()
    {
        try
        {
            bool recursive = true;
            int result = 0;
            string errMsg = "";
            List<FileItemInfo> items = GetSelectedItems();
            if (items.Count > 0)
            {
                foreach (FileItemInfo item in items)
                {
                    // An item is a folder only when all bits of folderBehavior are set in its
                    // attributes.
                    if ((item.Attributes & FileElement.folderBehavior) == FileElement.folderBehavior)
                    {
                        // Convert.ToInt32(true) passes 1 as the recursive flag.
                        result = this.SRTFileSystem.DeleteFolder(this.SRTSession, item.Path, Convert.ToInt32(recursive));
                    }
                    else
                    {
                        result = this.SRTFileSystem.DeleteFile(this.SRTSession, item.Path);
                    }

                    if (result != 0)
                    {
                        // errMsg keeps the message of the last failing item. It stays empty when
                        // every delete succeeds.
                        errMsg = this.SRTServer.GetErrorMessage(result);
                        this.UpdateErrorMessage(this.SRTServer.GetErrorMessage(result));
                        if (result == SRTErrors.SRT_ERR_INVALID_SESSION)
                        {
                            this.CleanupSession();
                            this.Response.Redirect("~/Logon.aspx");
                        }
                    }
                }

                Refresh();
                // The message is shown again after Refresh, because Refresh's UpdateUIState can
                // replace the error cell with the server's last error.
                UpdateErrorMessage(errMsg);
            }
        }
        catch (Exception x)
        {
            LogException(x);
        }
    }

    private void UpdateErrorMessage(string msg)
    {
        try
        {
            this.ErrorMessage.InnerHtml = msg;
        }
        catch (Exception x)
        {
            LogException(x);
        }
    }

    private void GoUpOneLevel()
    {
        try
        {
            string parent = RemoteContentProvider.GetParentDirectory(GetCurrentRemoteDirectory());
            if (parent != null)
            {
                SetCurrentRemoteDirectory(parent);
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    /// <summary>
    /// Downloads only the first checked item; the toolbar enables download for exactly one. Unlike
    /// the row link, it asks the provider whether the path is a directory, so folders get the zip
    /// type.
    /// </summary>
    private void DownloadSelection()
    {
        try
        {
            List<FileItemInfo> items = GetSelectedItems();
            if (items.Count > 0)
            {
                bool isFolder = RemoteContentProvider.IsDirectory(this, items[0].Path);
                DownloadPath(items[0].Path, isFolder);
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    private void GoHome()
    {
        try
        {
            // The home directory is the one GetCurrentRemoteDirectory stored when it first asked
            // the server. SetCurrentRemoteDirectory already rebinds, and Refresh binds once more.
            string home = (string)Session["UsersHomeDir"];
            SetCurrentRemoteDirectory(home);
            Refresh();
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    private void Logout()
    {
        try
        {
            this.CleanupSession();
            this.Response.Redirect("~/Logon.aspx");
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    protected void RemoteToolbar_OnClick(object sender, Telerik.Web.UI.RadToolBarEventArgs e)
    {
        try
        {
            Telerik.Web.UI.RadToolBarButton button = e.Item as Telerik.Web.UI.RadToolBarButton;
            if (button != null)
            {
                // Only these six commands run on the server here. Any other command name does
                // nothing in this handler.
                switch (button.CommandName)
                {
                    case HomeButton:
                        GoHome();
                        break;
                    case LogoutButton:
                        Logout();
                        break;
                    case Content.RefreshButton:
                        Refresh();
                        break;
                    case GoUpButton:
                        GoUpOneLevel();
                        break;
                    case DeleteButton:
                        DeleteSelected();
                        break;
                    case Content.DownloadButton:
                        DownloadSelection();
                        break;
                }
            }

            // Recomputed after every click, because the action may have changed the directory or
            // the selection.
            UpdateToolbarState();
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }
}

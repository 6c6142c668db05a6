/*
 * Shows the name, type, last-modified time and size of one server item in a dialog. On the first
 * request, Page_Load takes the item path from the src query string, builds the window title from
 * the last path segment and stores the path in the session as PropertySource.
 * PropertyGrid_NeedDataSource reads that session value back, fetches the item's properties from
 * the file system and binds them to PropertyGrid as a name/value table, so Page_Load must have run
 * first.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SRT.Titan.Interop;
using Telerik.Web.UI;
using DataTable = System.Data.DataTable;

/// <summary>
/// This page contains all the properties of the resource.
/// </summary>
public partial class PropertiesDialog : SRTPage, System.Web.SessionState.IRequiresSessionState
{
    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            if (!IsPostBack)
            {
                string title = "";
                string show = Request.QueryString["src"];
                if (!String.IsNullOrEmpty(show))
                {
                    // Backslashes are turned into forward slashes first, so Windows-style paths
                    // split on the same separator.
                    show = show.Replace('\\', '/');
                    show = show.Trim();
                    int index = show.LastIndexOf('/');
                    // For "\docs\report.txt" this gives "/docs/report.txt", index 5 and title
                    // "report.txt"; a path with no slash leaves the index at -1 and the title
                    // empty.
                    if (index >= 0 && show.Length > 1)
                    {
                        title = show.Substring(index + 1);
                    }
                    else if (index == 0)
                    {
                        title = show;
                    }
                }
                else
                {
                    CloseDialog(false);
                }
                
                // The PropertyMessage text follows the item name after a space, even when the name
                // is empty.
                Page.Title = title + " " + PropertyMessage.Text;
                Session["PropertySource"] = show;
            }
        }
        catch( Exception ex )
        {
            LogException(ex);
        }
    }


    /// <summary>
    /// Appends one row to PropertyTable with the name plus a colon and the value, styled by the
    /// propertiesName and propertiesValue classes, and logs any failure instead of throwing it.
    /// </summary>
    private void AddRow(string field1, string field2)
    {
        try
        {
            TableRow tr = new TableRow();
            TableCell tc = new TableCell();
            tc.CssClass = "propertiesName";
            tc.Text = field1 + ":";
            TableCell tc2 = new TableCell();
            tc2.CssClass = "propertiesValue";
            tc2.Text = field2;
            tr.Cells.Add(tc);
            tr.Cells.Add(tc2);
            PropertyTable.Rows.Add(tr);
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
            CloseDialog(false);
        }
        catch (Exception ex)
        {
            LogException(ex);
        }

    }

    protected void PropertyGrid_NeedDataSource(object source, GridNeedDataSourceEventArgs e)
    {
        try
        {
            SRT.Titan.Interop.FileSystem fileSystem = SRTServer.CreateFileSystem();
            if (fileSystem != null)
            {
                // The path comes from the session because Page_Load stores it only on the first
                // request, not on postbacks.
                ServerAPIResult result = fileSystem.GetProperties(SRTSession, (string)Session["PropertySource"], "");
                if (result.ErrorCode == SRTErrors.SRT_ERR_SUCCESS)
                {
                    DataRecord record = result.Result as DataRecord;
                    // A successful call whose result is not a DataRecord leaves the grid without a
                    // data source and shows no error.
                    if (record != null)
                    {
                        DataTable dataTable = new DataTable();
                        dataTable.Columns.Add("Name");
                        dataTable.Columns.Add("Value");
                        FileElement fileElem = new FileElement(record);

                        object[] rowValues = null;

                        // Labels come from the page's field controls, and the rows are always
                        // name, type, modified, size in that order.
                        rowValues = new object[]{NameField.Text, fileElem.Name}; 
                        dataTable.Rows.Add(rowValues);
                        rowValues = new object[] { AttributeField.Text, fileElem.Type }; 
                        dataTable.Rows.Add(rowValues);
                        rowValues = new object[] { LastModifiedField.Text, fileElem.Modified }; 
                        dataTable.Rows.Add(rowValues);
                        rowValues = new object[] { FileSizeField.Text, fileElem.Size }; 
                        dataTable.Rows.Add(rowValues);

                        PropertyGrid.DataSource = dataTable;
                    }
                }
                else
                {
                    ErrorMessage.Text = SRTServer.GetErrorMessage(result.ErrorCode);
                }
            }
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
}

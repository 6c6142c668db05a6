/*
 * Drives the dialog pages from a logged-on Browser. Each test opens a dialog by GET with its query
 * string, posts the form back with Ok, and checks the answer and the files on disk. A dialog that
 * succeeds answers a script calling CloseAndRefreshParentPage. A refused name shows the
 * ErrorMessage span and writes no script. RenameDialog keeps the item it renames in view state,
 * and the last test relies on that.
 */
using System.IO;
using Xunit;

public class DialogTests
{
    /// <summary>
    /// Compared exactly inside the ErrorMessage span, so this text must match the page's
    /// invalid-name message word for word.
    /// </summary>
    private const string InvalidName = "Enter a name, without the characters that a file name may not hold.";

    [Fact]
    public void NewFolderIsMade()
    {
        string folder = Browser.Folder("making");
        using (Browser browser = new Browser())
        {
            browser.Browse(folder);
            browser.Get("NewFolderDialog.aspx?parent=" + folder);
            browser.PostBack("NewFolderDialog.aspx", "FolderName=made", "Ok=OK");
            Assert.Contains("<script>CloseAndRefreshParentPage();</script>", browser.Html);
            Assert.True(Directory.Exists(Browser.OnDisk(folder + "/made")));
        }
    }

    /// <summary>
    /// Each dialog is tried with an empty name and with "a/b". RenameDialog trims the name, refuses
    /// an empty result and refuses any character in Path.GetInvalidFileNameChars, which includes
    /// "/".
    /// </summary>
    [Theory]
    [InlineData("NewFolderDialog.aspx?parent=/refused", "FolderName")]
    [InlineData("RenameDialog.aspx?src=/refused/a.txt", "NewName")]
    public void EmptyOrInvalidNameIsRefused(string dialog, string field)
    {
        Browser.Folder("refused", "a.txt", "x");
        using (Browser browser = new Browser())
        {
            browser.Browse("/refused");
            browser.Get(dialog);
            foreach (string name in new[] { "", "a/b" })
            {
                browser.PostBack(dialog, field + "=" + name, "Ok=OK");
                Assert.Contains("<span id=\"ErrorMessage\">" + InvalidName + "</span>", browser.Html);
                // From the first InjectScript onward the page must hold no script tag, so neither
                // attempt wrote the closing script.
                Assert.DoesNotContain("<script>", browser.Html.Substring(browser.Html.IndexOf("InjectScript")));
            }
            // The folder must still hold only a.txt: neither dialog made a folder or renamed the
            // file.
            Assert.Equal(new[] { Browser.OnDisk("/refused/a.txt") }, Directory.GetFileSystemEntries(Browser.OnDisk("/refused")));
        }
    }

    [Fact]
    public void ADialogWithoutLogOnSendsTheBrowserPageToLogon()
    {
        using (Browser browser = new Browser())
        {
            // With no log on, the dialog sends no redirect, so Location is null; it answers a
            // script call instead, which the test expects in place of the Logon redirect that
            // Content.aspx gives.
            browser.Get("NewFolderDialog.aspx?parent=/");
            Assert.Null(browser.Location);
            Assert.Contains("<script>onInvalidDialogSession();</script>", browser.Html);
        }
    }

    [Fact]
    public void PropertiesOfAFileAndAFolder()
    {
        // 2048 bytes are expected to show as "2 KB", that is 2048 / 1024.
        string folder = Browser.Folder("properties", "report.txt", new string('x', 2048), "sub/a.txt", "x");
        using (Browser browser = new Browser())
        {
            browser.Browse(folder);
            browser.Get("PropertiesDialog.aspx?src=" + folder + "/report.txt");
            Assert.Contains("report.txt Properties", browser.Html);
            Assert.Contains("<td>Name</td><td>report.txt</td>", browser.Html);
            Assert.Contains("<td>Type</td><td>File</td>", browser.Html);
            // Only the shape of the date and time is checked, since the file's time changes on
            // every run.
            Assert.Matches("<td>Modified</td><td>\\d+/\\d+/\\d+ [\\d:]+</td>", browser.Html);
            Assert.Contains("<td>Size</td><td>2 KB</td>", browser.Html);

            browser.Get("PropertiesDialog.aspx?src=" + folder + "/sub");
            Assert.Contains("<td>Name</td><td>sub</td>", browser.Html);
            Assert.Contains("<td>Type</td><td>Folder</td>", browser.Html);
        }
    }

    [Fact]
    public void MoveIntoASubFolder()
    {
        string folder = Browser.Folder("move", "a.txt", "moved", "target/b.txt", "x");
        using (Browser browser = new Browser())
        {
            browser.Browse(folder);
            browser.Get("MoveDialog.aspx?src=" + folder + "/a.txt");
            // Each tree node's value is its parent's value, "_", then its own number. The loop
            // matches one node per step: if the root were 0 and move its fourth child, step two
            // matches 0_3 and value becomes "0_3_". The last step adds no "_", so the full value
            // of target is posted as the tree's selection.
            string[] path = { "/", "move", "target" };
            string value = "";
            for (int i = 0; i < path.Length; i++)
            {
                System.Text.RegularExpressions.Match node = System.Text.RegularExpressions.Regex.Match(browser.Html,
                    "value=\"(" + value + "\\d+)\" /><img [^>]*/>" + path[i] + "<");
                Assert.True(node.Success, path[i]);
                value = node.Groups[1].Value + (i + 1 < path.Length ? "_" : "");
            }
            browser.PostBack("MoveDialog.aspx", "MoveTreeView=" + value, "Ok=OK");
            Assert.Contains("<script>CloseAndRefreshParentPage();</script>", browser.Html);
            Assert.Equal("moved", File.ReadAllText(Browser.OnDisk(folder + "/target/a.txt")));
            Assert.False(File.Exists(Browser.OnDisk(folder + "/a.txt")));
        }
    }

    [Fact]
    public void RenameInsideItsFolder()
    {
        string folder = Browser.Folder("rename", "old.txt", "content", "other.txt", "other");
        using (Browser browser = new Browser())
        {
            browser.Browse(folder);
            browser.Get("RenameDialog.aspx?src=" + folder + "/old.txt");
            // RenameDialog fills the name box with the part after the last "/", so old.txt; the
            // new path keeps the folder and replaces only that part.
            Assert.Contains("value=\"old.txt\"", browser.Html);
            browser.PostBack("RenameDialog.aspx", "NewName=new.txt", "Ok=OK");
            Assert.Contains("<script>CloseAndRefreshParentPage();</script>", browser.Html);
            Assert.Equal("content", File.ReadAllText(Browser.OnDisk(folder + "/new.txt")));
            Assert.False(File.Exists(Browser.OnDisk(folder + "/old.txt")));

            // A second rename dialog opened meanwhile leaves the first one its own item.
            browser.Get("RenameDialog.aspx?src=" + folder + "/new.txt");
            // GetBytes sets Response but not Html, so the next PostBack still sends the first
            // dialog's form and view state. The rename must then apply to new.txt, not to
            // other.txt.
            browser.GetBytes("RenameDialog.aspx?src=" + folder + "/other.txt");
            browser.PostBack("RenameDialog.aspx", "NewName=newer.txt", "Ok=OK");
            Assert.Equal("content", File.ReadAllText(Browser.OnDisk(folder + "/newer.txt")));
        }
    }
}

/*
 * Drives the content page end to end through Browser. Each test builds its own folder tree under
 * the test data folder with Browser.Folder, logs on and browses there. It then works the page by
 * posting the last form back with event targets for a row's name link, a row's check box or a
 * toolbar command, and checks both the scraped listing and the files on disk. Folder deletes and
 * recreates its folder, so each test starts from the same tree. The assembly turns off parallel
 * runs, so tests that share the site and the data folder never interleave.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using Xunit;

public class ContentTests
{
    [Fact]
    public void BrowseListsTheFolderWithCounts()
    {
        // Folder takes name and content pairs, so "docs/b.txt" makes the subfolder docs; the
        // listing shows only the top level, one folder and one file, and b.txt is not counted.
        string folder = Browser.Folder("browse", "a.txt", "12345", "docs/b.txt", "x");
        using (Browser browser = new Browser())
        {
            browser.Browse(folder);
            // Items comes back in page order, so it is sorted before the comparison.
            Assert.Equal(new[] { "a.txt", "docs" }, browser.Items.OrderBy(n => n).ToArray());
            Assert.Equal("1 folders and 1 files", browser.Status);
            // "12345" is five bytes, so a.txt's row must show 5 in its right-aligned size cell,
            // then a non-empty cell, then the type File; the lazy [\s\S]*? stops at the first size
            // cell after the name.
            Assert.Matches("file.jpg\" />\\s*<a [^>]*><span [^>]*>a.txt</span></a>[\\s\\S]*?<td align=\"right\">5</td><td>[^<]+</td><td>File</td>", browser.Html);
            Assert.Matches("folder.gif\" />\\s*<a [^>]*><span [^>]*>docs</span>[\\s\\S]*?<td>Folder</td>", browser.Html);
        }
    }

    [Fact]
    public void OpenUpAndHome()
    {
        string folder = Browser.Folder("moving", "inner/c.txt", "x");
        using (Browser browser = new Browser())
        {
            // Opening a name posts back that row's RemoteContentItem link; CurrentFolder reads the
            // hidden CurRemoteDir field, so it must become the test folder plus "/inner".
            browser.Browse(folder);
            browser.Open("inner");
            Assert.Equal(folder + "/inner", browser.CurrentFolder);
            Assert.Equal(new[] { "c.txt" }, browser.Items);
            Assert.True(browser.Enabled("up"));

            browser.Toolbar("up");
            Assert.Equal(folder, browser.CurrentFolder);
            Assert.Equal(new[] { "inner" }, browser.Items);

            // Home goes to "/", the root of the data folder, where this test's folder "moving" is
            // one item among the others; at the root the test expects up to be disabled.
            browser.Toolbar("home");
            Assert.Equal("/", browser.CurrentFolder);
            Assert.Contains("moving", browser.Items);
            Assert.False(browser.Enabled("up"));
        }
    }

    [Fact]
    public void GoToAPathThatIsNoFolderShowsTheMessage()
    {
        string folder = Browser.Folder("going", "a.txt", "x");
        using (Browser browser = new Browser())
        {
            // Go is an image input, so the post sends the Go.x and Go.y coordinates a browser
            // would; the message is checked absent first, so its presence below can only come from
            // going to the file.
            browser.Browse(folder);
            Assert.Equal(folder, browser.CurrentFolder);
            Assert.DoesNotContain("This path is no folder.", browser.Html);

            browser.PostBack("Content.aspx", "RemoteLocationCombobox=" + folder + "/a.txt", "Go.x=1", "Go.y=1");
            Assert.Contains("This path is no folder.", browser.Html);
            // Going to a file's path keeps the current folder; only the message changes.
            Assert.Equal(folder, browser.CurrentFolder);
        }
    }

    [Fact]
    public void RefreshShowsAFileAddedOnDisk()
    {
        string folder = Browser.Folder("refreshing");
        using (Browser browser = new Browser())
        {
            browser.Browse(folder);
            Assert.Empty(browser.Items);
            // The file is written straight to disk, not through the site, so only refresh listing
            // the folder again can show it.
            File.WriteAllText(Browser.OnDisk(folder + "/new.txt"), "new");
            browser.Toolbar("refresh");
            Assert.Equal(new[] { "new.txt" }, browser.Items);
            Assert.Equal("0 folders and 1 files", browser.Status);
        }
    }

    [Fact]
    public void SelectionDecidesTheToolbar()
    {
        string folder = Browser.Folder("selecting", "a.txt", "x", "b.txt", "y");
        using (Browser browser = new Browser())
        {
            browser.Browse(folder);
            Assert.False(browser.Enabled("delete"));
            Assert.False(browser.Enabled("download"));
            Assert.True(browser.Enabled("newfolder"));
            Assert.True(browser.Enabled("upload"));

            // Selecting a single file must enable every item command and disable the commands that
            // act on the folder itself; each assertion passes the command as its message, so a
            // failure names it.
            browser.Select("a.txt");
            foreach (string command in new[] { "delete", "download", "rename", "move", "properties" })
                Assert.True(browser.Enabled(command), command);
            foreach (string command in new[] { "newfolder", "upload", "clientupload" })
                Assert.False(browser.Enabled(command), command);

            browser.PostBack("Content.aspx", "__EVENTTARGET=RemoteContentListView$ctl00$SelectAllCheckBox", "RemoteContentListView$ctl00$SelectAllCheckBox=on");
            // Split gives one more piece than there are matches, so length minus 2 equal to 2
            // means three checked boxes: the select-all box and both rows. With two items
            // selected, delete stays enabled while download and properties are disabled.
            Assert.Equal(2, browser.Html.Split("checked=\"checked\"").Length - 2);
            Assert.True(browser.Enabled("delete"));
            Assert.False(browser.Enabled("download"));
            Assert.False(browser.Enabled("properties"));
        }
    }

    [Fact]
    public void DeleteRemovesTheSelectedFileAndFolder()
    {
        string folder = Browser.Folder("deleting", "a.txt", "x", "b.txt", "y", "sub/c.txt", "z");
        using (Browser browser = new Browser())
        {
            browser.Browse(folder);
            browser.Select("a.txt");
            // The second Select keeps a.txt checked, because PostBack resends the checked check
            // boxes of the last page along with the new one.
            browser.Select("sub");
            browser.Toolbar("delete");
            Assert.Equal(new[] { "b.txt" }, browser.Items);
            Assert.False(File.Exists(Browser.OnDisk(folder + "/a.txt")));
            // sub still holds c.txt, so the delete must remove a folder that is not empty.
            Assert.False(Directory.Exists(Browser.OnDisk(folder + "/sub")));
        }
    }

    [Fact]
    public void DownloadAFileByItsNameAndBySelection()
    {
        string folder = Browser.Folder("downloading", "report.txt", "the report");
        using (Browser browser = new Browser())
        {
            browser.Browse(folder);
            browser.Open("report.txt");
            // Clicking a file's name doesn't answer the file: the last script block that mentions
            // Sys.Application must call reloadDownloadFrame, and the bytes come from a separate
            // GET of Download.aspx.
            Assert.Contains("reloadDownloadFrame();", browser.Html.Split("</script>").Last(s => s.Contains("Sys.Application")));
            Assert.Equal("the report", System.Text.Encoding.UTF8.GetString(browser.GetBytes("Download.aspx")));
            Assert.Equal("attachment; filename=\"report.txt\"", browser.Response.Content.Headers.GetValues("content-disposition").Single());
            // A second GET of Download.aspx answers an empty page, so each prepared download is
            // served once.
            Assert.Equal("<html></html>", browser.Get("Download.aspx"));

            // Content.aspx is fetched again to give Select a fresh form, since the last page is
            // the empty Download.aspx answer.
            browser.Get("Content.aspx");
            browser.Select("report.txt");
            browser.Toolbar("download");
            Assert.Equal("the report", System.Text.Encoding.UTF8.GetString(browser.GetBytes("Download.aspx")));
        }
    }

    [Fact]
    public void DownloadAFolderAsAZip()
    {
        string folder = Browser.Folder("zipping", "pack/a.txt", "first", "pack/deep/b.txt", "second");
        using (Browser browser = new Browser())
        {
            browser.Browse(folder);
            browser.Select("pack");
            browser.Toolbar("download");
            byte[] zip = browser.GetBytes("Download.aspx");
            Assert.Equal("application/zip", browser.Response.Content.Headers.ContentType.MediaType);
            Assert.Equal("attachment; filename=\"pack.zip\"", browser.Response.Content.Headers.GetValues("content-disposition").Single());
            using (ZipArchive archive = new ZipArchive(new MemoryStream(zip)))
            {
                // Entry names are relative to the selected folder and use "/" separators; the
                // nested deep/b.txt is included with its content.
                Assert.Equal(new[] { "a.txt", "deep/b.txt" }, archive.Entries.Select(e => e.FullName).OrderBy(n => n).ToArray());
                Assert.Equal("second", new StreamReader(archive.GetEntry("deep/b.txt").Open()).ReadToEnd());
            }
        }
    }

    [Fact]
    public void LogoutEndsTheSession()
    {
        using (Browser browser = new Browser())
        {
            browser.Browse("/");
            browser.Toolbar("logout");
            // After logout, the request for Content.aspx must redirect to log on again, which
            // shows the session is gone.
            Assert.StartsWith("/Logon.aspx", browser.Location);
            browser.Get("Content.aspx");
            Assert.Equal("/Logon.aspx?ReturnUrl=/Content.aspx", browser.Location);
        }
    }
}

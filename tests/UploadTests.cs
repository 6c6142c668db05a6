/*
 * Posts files to UploadFiles.aspx as multipart forms, with the target folder in path and a session
 * value in the query string, and compares the bytes on disk. The cases cover several "Files" parts
 * as the upload dialog sends them, one file sent in numbered parts, a file written over a longer
 * one, the URL given to the upload client, a folder that doesn't exist, and a missing path or
 * session. Only the first and the upload client test log on first; the others post straight away
 * with the session value SessionCookie.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

public class UploadTests
{
    private static ByteArrayContent Part(byte[] bytes)
    {
        // Add(content, name, fileName) later gives each part its field name and file name; the
        // part itself carries only the bytes.
        return new ByteArrayContent(bytes);
    }

    [Fact]
    public void FilesPostedAsTheDialogPostsThemLandInTheFolder()
    {
        string folder = Browser.Folder("upload");
        // The cast keeps the low byte, so i = 37 gives 259, which becomes 3; the pattern varies,
        // so a lost or shifted byte fails the comparison.
        byte[] big = Enumerable.Range(0, 20000).Select(i => (byte)(i * 7)).ToArray();
        byte[] small = { 1, 2, 3 };
        using (Browser browser = new Browser())
        {
            browser.Browse(folder);
            browser.Get("UploadDialog.aspx?parent=" + folder + "&session=SessionCookie");
            // The folder and session are read from the dialog's hidden UploadDir and SRTSessionId
            // inputs and posted as the dialog would, with the folder escaped for the query string.
            string dir = Regex.Match(browser.Html, "id=\"UploadDir\" name=\"UploadDir\" value=\"([^\"]*)\"").Groups[1].Value;
            string session = Regex.Match(browser.Html, "id=\"SRTSessionId\" name=\"SRTSessionId\" value=\"([^\"]*)\"").Groups[1].Value;
            MultipartFormDataContent form = new MultipartFormDataContent();
            form.Add(Part(big), "Files", "big.bin");
            form.Add(Part(small), "Files", "small.bin");
            browser.Post("UploadFiles.aspx?path=" + Uri.EscapeDataString(dir) + "&session=" + session, form);
            Assert.Equal(big, File.ReadAllBytes(Browser.OnDisk(folder + "/big.bin")));
            Assert.Equal(small, File.ReadAllBytes(Browser.OnDisk(folder + "/small.bin")));
        }
    }

    [Fact]
    public void AFilePostedOverALongerOneHoldsJustThePostedBytes()
    {
        string folder = Browser.Folder("over", "over.txt", "a much longer old version of the file\n");
        byte[] posted = { (byte)'n', (byte)'e', (byte)'w', (byte)'\n' };
        using (Browser browser = new Browser())
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            form.Add(Part(posted), "Files", "over.txt");
            browser.Post("UploadFiles.aspx?path=" + folder + "&session=SessionCookie", form);
            // The old content is 38 bytes and the posted content 4; the file must hold exactly the
            // 4, with no tail of the old version left.
            Assert.Equal(posted, File.ReadAllBytes(Browser.OnDisk(folder + "/over.txt")));
        }
    }

    [Fact]
    public void AFileSentInPartsLandsWholeAtItsRelativePath()
    {
        string folder = Browser.Folder("parts", "sub/keep.txt", "x");
        byte[] whole = Enumerable.Range(0, 12000).Select(i => (byte)(i * 3)).ToArray();
        using (Browser browser = new Browser())
        {
            for (int index = 0; index < 2; index++)
            {
                MultipartFormDataContent form = new MultipartFormDataContent();
                form.Add(new StringContent(index.ToString()), "partitionIndex");
                form.Add(new StringContent("2"), "partitionCount");
                form.Add(new StringContent("sub/whole.bin"), "relativePath");
                // 12000 bytes go in two posts of 6000: index 0 sends bytes 0 to 5999 and index 1
                // sends bytes 6000 to 11999. Both carry the same relativePath, so they must join
                // into sub/whole.bin beside the keep.txt already there.
                form.Add(Part(whole.Skip(index * 6000).Take(6000).ToArray()), "file", "whole.bin");
                browser.Post("UploadFiles.aspx?path=" + folder + "&session=SessionCookie", form);
            }
            Assert.Equal(whole, File.ReadAllBytes(Browser.OnDisk(folder + "/sub/whole.bin")));
        }
    }

    [Fact]
    public void UploadClientGetsTheUploadUrlOfTheFolder()
    {
        string folder = Browser.Folder("a&b #1");
        using (Browser browser = new Browser())
        {
            browser.Browse("/");
            browser.Get("UploadClient.aspx?parent=" + Uri.EscapeDataString(folder));
            // The folder name holds "&", a space and "#", so the expected path is escaped: "/" as
            // %2f, "&" as %26, space as + and "#" as %23. The "&" between the two parameters
            // appears as &amp; in the HTML. All four hidden inputs must carry this same URL.
            string url = new Uri(Browser.Site, "UploadFiles.aspx?path=%2fa%26b+%231&amp;session=SessionCookie").ToString();
            foreach (string id in new[] { "uploadId", "uploadId1", "uploadId2", "uploadId3" })
                Assert.Contains("id=\"" + id + "\" type=\"hidden\" value=\"" + url + "\"", browser.Html);

            MultipartFormDataContent form = new MultipartFormDataContent();
            form.Add(Part(new byte[] { 1 }), "file", "sent.bin");
            // The URL is decoded back from its HTML form before posting, so the post uses the
            // address the upload client would read.
            browser.Post(System.Net.WebUtility.HtmlDecode(url), form);
            Assert.True(File.Exists(Browser.OnDisk(folder + "/sent.bin")));
        }
    }

    [Fact]
    public void AFileThatCannotBeSavedAnswersAnError()
    {
        using (Browser browser = new Browser())
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            form.Add(Part(new byte[] { 1 }), "Files", "lost.bin");
            browser.Post("UploadFiles.aspx?path=/no-such-folder&session=SessionCookie", form);
            // Saving into a folder that doesn't exist must answer status 500 with a non-empty
            // ErrorMessage span.
            Assert.Equal(System.Net.HttpStatusCode.InternalServerError, browser.Response.StatusCode);
            Assert.Matches("<span id=\"ErrorMessage\">[^<]+</span>", browser.Html);
        }
    }

    /// <summary>
    /// The cases are: no path, no session, and a path without its leading "/". None may save the
    /// file, neither in /nothing nor at the root of the data folder.
    /// </summary>
    [Theory]
    [InlineData("UploadFiles.aspx?session=SessionCookie")]
    [InlineData("UploadFiles.aspx?path=/nothing")]
    [InlineData("UploadFiles.aspx?path=nothing&session=SessionCookie")]
    public void APostWithoutPathOrSessionSavesNothing(string url)
    {
        Browser.Folder("nothing");
        using (Browser browser = new Browser())
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            form.Add(Part(new byte[] { 1 }), "Files", "lost.bin");
            browser.Post(url, form);
            Assert.Empty(Directory.GetFileSystemEntries(Browser.OnDisk("/nothing")));
            Assert.False(File.Exists(Browser.OnDisk("/lost.bin")));
        }
    }
}

/*
 * Receives posted files and stores each one on the remote server, using a session identifier and a
 * target directory from the query string. After trimming, the path must start with '/', or nothing
 * is saved. Each file goes to a SaveFileThread object that is run directly, and its outcome is
 * read back as the server's last error.
 */
using System;
using System.Web;
using System.Web.UI;
using SRT.Titan.Interop;

public class UploadFiles : SRTPage
{
    private const int BufferSize = 8192;

    protected System.Web.UI.HtmlControls.HtmlForm form1;
    protected System.Web.UI.WebControls.Label ErrorMessage;

    protected override bool RequiresLogon()
    {
        return false;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            string session = Request.QueryString["session"];
            string path = Request.QueryString["path"];
            if (path != null)
            {
                path = path.Trim();
                if (!path.StartsWith("/"))
                {
                    path = null;
                }
            }

            if (!string.IsNullOrEmpty(path) && !string.IsNullOrEmpty(session))
            {
                HttpFileCollection coll = this.Request.Files;
                for (int i = 0; i < coll.Count; ++i)
                {
                    HttpPostedFile file = coll[i];
                    this.SaveFile(path, session, file);
                }
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
        }
    }

    private void SaveFile(string path, string session, HttpPostedFile file)
    {
        try
        {
            SaveFileThread saveThread = new SaveFileThread();

            saveThread.path = path;
            saveThread.session = session;
            saveThread.file = file;
            // The posted file name is URL-decoded, and the whole form collection is passed along
            // with it.
            saveThread.fileName = Server.UrlDecode(file.FileName);
            saveThread.coll = Request.Form;

            saveThread.SRTFileSystem = this.SRTFileSystem;
            saveThread.TheServer = this.GetServer();

            // The save runs on the request thread, before the last error is read.
            saveThread.DoSaveFile();

            // The save reports its failure as the server's last error
            int error;
            string message;
            saveThread.TheServer.GetLastError(out error, out message);
            if (error != SRTErrors.SRT_ERR_SUCCESS)
            {
                throw new Exception(message);
            }
        }
        catch (Exception x)
        {
            this.LogException(x);
            ErrorMessage.Text = Server.HtmlEncode(x.Message);
            // A failure logs the error, shows its message HTML-encoded and sets status 500. The
            // loop in Page_Load still tries the remaining files, so some files in a failed post
            // may already be saved.
            Response.StatusCode = 500;
        }
    }
}

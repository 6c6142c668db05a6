using System;
using System.Web;
using System.Web.Profile;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using SRT.Titan.Interop;
using Telerik.Web.UI;

/// <summary>
/// This files exist to download files from the server.
/// </summary>
public partial class Download : SRTPage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Returns true only after a stream was opened and sent. False makes Page_Load write the
    /// fallback page.
    /// </summary>
    protected bool StreamContent(string path)
    {
        bool success = false;
        try
        {
            if ( !String.IsNullOrEmpty(path) )
            {
                /// Tries to open the file with the correct session token and if it fails with 
                /// an error redirects to the login page.
                SRT.Titan.Interop.FileSystem fileSystem = SRTServer.CreateFileSystem();
                ServerAPIResult result = null;
                // Quick link sessions open the path as a file directly. Otherwise the element's
                // Behavior flags choose between a folder stream and a file stream.
                if ( GetSessionIsQuickLink() ) 
                {
                    result = fileSystem.OpenFileStream(SRTSession, path, SRTOpenCommand.SRTReadOnly, 0);
                }
                else
                {
                    FileElement fileElem = RemoteContentProvider.GetFileElement(this, path);
                    if ( fileElem != null )
                    {
                        if ( (fileElem.Behavior & FileElement.folderBehavior) == FileElement.folderBehavior )
                        {
                            result = fileSystem.OpenFolderStream(SRTSession, path);
                        }
                        else
                        {
                            result = fileSystem.OpenFileStream(SRTSession, path, SRTOpenCommand.SRTReadOnly, 0);
                        }
                    }
                }

                // An expired token clears the session and sends the user back to log on.
                if (result.ErrorCode == SRTErrors.SRT_ERR_INVALID_SESSION)
                {
                    CleanupSession();
                    this.Response.Redirect("/Logon.aspx");
                    return success;
                }

                /// Read the file and stream it out
                if (result.ErrorCode == SRTErrors.SRT_ERR_SUCCESS && result.Result != null)
                {
                    SRTStream file = result.Result as SRTStream;
                    if ( file != null )
                    {
                        string filename = file.Name;
                        // Quick links send the name stored in session rather than the stream's own
                        // name.
                        String originalFilename = (string)Session["DownloadOriginalFile"];
                        if ( GetSessionIsQuickLink() )
                        {
                            filename = originalFilename;
                        }
                        
                        Response.ContentType = (string)Session["DownloadMimeType"];
                        String contentDisposition = "attachment; filename=\"" + filename + "\"";
                        Response.AppendHeader("content-disposition", contentDisposition);
                        // The headers are flushed before any body bytes so each chunk goes out as
                        // soon as it is read.
                        Response.Flush();
                        
                        // virtual buffer to hold chunks of the file as it is read from the Server
                        byte[] buffer = new byte[16384];
                        // Starts at 1 so the loop runs at least once. It stops when a read returns
                        // 0 or the client disconnects.
                        int readBytes = 1;
                        try
                        {
                            while (readBytes > 0 && this.Response.IsClientConnected)
                            {
                                readBytes = file.Read(buffer.Length, buffer);
                                if ( readBytes > 0 )
                                {
                                    // Buffer read bytes in an array that contains the same number of bytes as read
                                    byte[] toSend = new byte[readBytes];
                                    Array.Copy(buffer, toSend, readBytes);

                                    // Write buffered bytes to the response stream
                                    Response.BinaryWrite(toSend);
                                    Response.Flush();
                                }
                            }
                        }
                        catch
                        {
                            // Ignore client exceptions like closing the download before it finishes
                        }
                        // Reached even after the client aborts, because the inner catch swallows
                        // that error.
                        file.Close();
                        success = true;
                    }
                }
            }
        }
        catch (Exception e)
        {
            LogException(e);
        }
        // Indicates failure to fallback by streaming error message to browser
        return success;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        try
        {
            // The item is taken once and then cleared, so a reload without a new DownloadItem gets
            // the fallback page.
            string path = (string)Session["DownloadItem"];

            // Clear Download Session variables
            Session["DownloadItem"] = null;

            // Clear the Response stream to make sure no HTML is injected
            Response.Clear();

            // No content was able to be streamed us an html file with message of failure
            if ( !StreamContent(path) )
            {
                Response.ContentType = "text/html";
                Response.Write("<html></html>");
            }
            // End the response to make sure no html is injected.
            Response.End();
        }
        catch (Exception ex)
        {
            LogException(ex);
        }
    }
}

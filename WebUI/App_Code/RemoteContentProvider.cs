using System;
using System.Web;
using System.Web.UI.WebControls;
using SRT.Titan.Interop;
using System.Collections;
using System.Collections.Generic;

// Provider for VFS/local content
public static class RemoteContentProvider
{
    // Returns a single FileElement filesystem item based on a path

    public static FileElement GetFileElement(SRTPage page, string path)
    {
        // Stays null if the file system can't be created, the call fails, the result isn't a
        // DataRecord, or anything throws, so callers must handle null.
        FileElement fe = null;

        try
        {
            FileSystem fs = page.SRTServer.CreateFileSystem();
            if (fs != null)
            {
                ServerAPIResult result = fs.GetObject(page.SRTSession, path);
                if (result.ErrorCode == 0)
                {
                    DataRecord dr = result.Result as DataRecord;
                    if (dr != null)
                    {
                        fe = new FileElement(dr);
                    }
                }
                else if (result.ErrorCode == SRTErrors.SRT_ERR_INVALID_SESSION)
                {
                    // The stale cookie is cleared before the redirect, so the logon page starts
                    // without it.
                    page.CleanupSession();
                    page.Response.Redirect("/Logon.aspx");
                    return fe;
                }
            }
        }
        catch
        {
        }
        return fe;
    }

    public static bool IsDirectory(SRTPage page, string path)
    {
        bool retval = false;
        try
        {
            // The root counts as a folder without asking the server.
            if (path == "/")
            {
                retval = true;
            }
            else
            {
                FileElement fe = GetFileElement(page, path);
                // All bits of folderBehavior must be set. A failed lookup counts as not a
                // directory.
                if (fe != null && ((fe.Behavior & FileElement.folderBehavior) == FileElement.folderBehavior))
                {
                    retval = true;
                }
            }
        }
        catch { }
        return retval;
    }

    /// <summary>
    /// Returns the parent directory of the path given.  If the path is a root, then null is returned.
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    public static string GetParentDirectory(string path)
    {
        string retval = null;
        try
        {
            // Examples: "/a/b" gives "/a", "/a" gives "/", and "/a/" gives "/a". "a" (no slash),
            // "/" and null all give null.
            if (path != null && path != "/")
            {
                int i = path.LastIndexOf('/');
                if (i == 0)
                {
                    retval = "/";
                }
                else if (i > 0)
                {
                    retval = path.Substring(0, i);
                }
            }
        }
        catch { }
        return retval;
    }

    // Returns contents of a VFS directory or local directory as a proper collection in an
    // IEnumerable construct so the GridView can use it

    public static IEnumerable SelectDirectoryContent(SRTPage page, ListFilter filter, string location, out ServerAPIResult result)
    {
        // Never returns null. On failure the list is empty, and result holds the server answer, or
        // null if the call threw before returning one.
        List<FileElement> contents = new List<FileElement>();
        result = null;
        
        // This will be the VFS case. CIS only works in the VFS
        try
        {
            FileSystem cifs = page.GetServer().CreateFileSystem();
            result = cifs.List(page.SRTSession, location, 0, -1);

            if (result.ErrorCode == SRTErrors.SRT_ERR_INVALID_SESSION)
            {
                page.CleanupSession();
                page.Response.Redirect("/Logon.aspx");
                return contents;
            }                

            DataTable dt = result.Result as DataTable;
            // Any code other than NoError leaves the list empty. The caller reads the code from
            // result.
            if (result.ErrorCode == (int)CIS_Error.NoError && dt != null)
            {
                for (int i = 0; i < dt.Count; i++)
                {
                    DataRecord drRow = dt[i];
            
                    // Which kind of robj is this, a file or folder?
                    bool objDir = ((int)drRow["Attributes"] & FileElement.FolderAttribute) == FileElement.FolderAttribute;

                    // Which item do we add to the browser?
                    if (objDir)
                    {
                        // If we're asking for a folder only, and this is a folder, add
                        if (filter == ListFilter.All || filter == ListFilter.Folders)
                        {
                            contents.Add(new FileElement(drRow, location));
                        }
                    }
                    else if (filter != ListFilter.Folders)  // If we don't want folder only, and this isn't a  folder, add
                    {
						contents.Add(new FileElement(drRow, location));
                    }
                }

            }
        }
        catch
        {
        }

        return contents;
    }

    // Retrieves a list either remote or local allowing the caller to
    // reuse a server/VFS connection
    public static IEnumerable SelectDirectoryContent(FileSystem fs, string session, ListFilter filter, string location, out ServerAPIResult result)
    {
        List<FileElement> contents = new List<FileElement>();
        result = null;

        // This will be the VFS case. CIS only works in the VFS
        try
        {
            // Unlike the page overload, an invalid session is not handled here. It comes back in
            // result with an empty list.
            result = fs.List(session, location, 0, -1);

            DataTable dt = result.Result as DataTable;
            if (result.ErrorCode == 0 && dt != null)
            {
                for (int i = 0; i < dt.Count; i++)
                {
                    DataRecord drRow = dt[i];

                    // Which kind of robj is this, a file or folder?
                    bool objDir = ((int)drRow["Attributes"] & FileElement.FolderAttribute) == FileElement.FolderAttribute;

                    // Which item do we add to the browser?
                    if (objDir)
                    {
                        // If we're asking for a folder only, and this is a folder, add
                        if (filter == ListFilter.All || filter == ListFilter.Folders)
                        {
                            contents.Add(new FileElement(drRow, location));
                        }
                    }
                    else if (filter != ListFilter.Folders)  // If we don't want folder only, and this isn't a  folder, add
                    {
                        contents.Add(new FileElement(drRow, location));
                    }
                }

            }
        }
        catch
        {
        }

        return contents;
    }
}

/*
 * Writes one uploaded file, or one chunk of a chunked upload, into the server file system. The
 * caller sets the public fields (target folder, session token, file name, posted file, form
 * values, file system and server) and then calls DoSaveFile. That method builds the target path
 * and reads the chunk position and an optional relative path from the form values. It opens the
 * target as new for the first chunk or for append otherwise, then copies the upload across in
 * BufferSize blocks. Errors are reported through TheServer.SetLastError instead of being thrown.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using SRT.Titan.Interop;

/// <summary>
/// This does the actual saving of the file.
/// </summary>
public class SaveFileThread
{
    const int BufferSize = 8192;
    public string       path;
    public string       session;
    public string       fileName;
    public HttpPostedFile file;
    public NameValueCollection coll;
    public FileSystem   SRTFileSystem;
    public IServer TheServer;

    //Resume
    /// <summary>
    /// This function does the saving of the file.
    /// </summary>
    public void DoSaveFile()
    {
        try
        {
            String saveLocation = path;
            fileName = fileName.Replace('\\', '/'); //somehow the path is always converted?!
            // Adds a slash only when neither side has one: path "/docs" with "a.txt" gives
            // "/docs/a.txt", and "/docs/" keeps its own slash.
            if (!saveLocation.EndsWith("/") && !fileName.StartsWith("/"))
                saveLocation += "/";
            saveLocation += fileName;

            //Breaks-up uploading into chunks
            int partitionIndex = 0;
            int partitionCount = 0;
            // Keys match case-insensitively and only the first value of each is used; a
            // non-numeric index or count makes Convert throw, which ends up as error -1 in the
            // catch below.
            foreach (string key in coll)
            {
                if (String.Compare(key, "partitionIndex", true) == 0)
                {
                    string[] values = coll.GetValues(key);
                    partitionIndex = Convert.ToInt32(values[0]);
                }
                if (String.Compare(key, "partitionCount", true) == 0)
                {
                    string[] values = coll.GetValues(key);
                    partitionCount = Convert.ToInt32(values[0]);
                }
                // A relativePath value replaces the file name and rebuilds the target from the
                // folder, so "sub\a.txt" under "/docs" saves to "/docs/sub/a.txt".
                if (String.Compare(key, "relativePath", true) == 0)
                {
                    string[] values = coll.GetValues(key);
                    fileName = values[0];
                    fileName = fileName.Replace('\\', '/'); //somehow the path is always converted?!
                    saveLocation = path;
                    if (!saveLocation.EndsWith("/") && !fileName.StartsWith("/"))
                        saveLocation += "/";
                    saveLocation += fileName;
                }
            }

            //Resume
            Stream inputStream = file.InputStream;
            ServerAPIResult result;
            //Resume
            if (partitionIndex == 0)
                result = SRTFileSystem.OpenFileStream(session, saveLocation, SRTOpenCommand.SRTCreateIfNotExist, inputStream.Length);
            else
                result = SRTFileSystem.OpenFileStream(session, saveLocation, SRTOpenCommand.SRTAppend, inputStream.Length);
            if (result.ErrorCode == SRTErrors.SRT_ERR_SUCCESS)
            {
                SRTStream outputStream = result.Result as SRTStream;
                if (outputStream != null)
                {
                    byte[] data = new byte[BufferSize];

                    //Resume
                    if (partitionIndex > 0)
                    {
                        // Later chunks also seek to the end, so their bytes follow the chunks
                        // already written.
                        outputStream.Seek(0, (uint)SRT.Titan.Interop.SRTSeekOrigin.End);
                    }
                    // Copying stops once the input is used up, a read returns nothing, or a write
                    // reports an error.
                    while (inputStream.Position < inputStream.Length && result.ErrorCode == SRTErrors.SRT_ERR_SUCCESS)
                    {
                        int length = inputStream.Read(data, 0, BufferSize);
                        if (length > 0)
                        {
                            result = outputStream.Write(data, length);
                        }
                        else
                        {
                            break;
                        }
                    }
                    // A failed write records the error and then deletes the whole target file,
                    // including any earlier chunks.
                    if (result.ErrorCode != SRTErrors.SRT_ERR_SUCCESS)
                    {
                        //Resume
                        if(result.ErrorCode == SRTErrors.SRT_ERR_QUOTA_EXCEEDED )
                        {
                            TheServer.SetLastError(result.ErrorCode, "Quota exceeded");
                        }
                        else if(result.ErrorCode == SRTErrors.SRT_ERR_FOLDER_OR_FILE_ALREADY_EXISTS )
                        {
                            TheServer.SetLastError(result.ErrorCode, "Can't create file");
                        }
                        else
                         {
                            TheServer.SetLastError(result.ErrorCode, TheServer.GetErrorMessage(result.ErrorCode));
                         }
                            
                        outputStream.Close();
                        SRTFileSystem.DeleteFile(session, saveLocation);
                    }
                    outputStream.Close();
                }
                inputStream.Close();
            }
            else
            {
                if(result.ErrorCode == SRTErrors.SRT_ERR_QUOTA_EXCEEDED )
                {
                    TheServer.SetLastError(result.ErrorCode, "Quota exceeded");
                }
                else if(result.ErrorCode == SRTErrors.SRT_ERR_FOLDER_OR_FILE_ALREADY_EXISTS )
                {
                    TheServer.SetLastError(result.ErrorCode, "Can't create file");
                }
                else
                {
                    TheServer.SetLastError(result.ErrorCode, TheServer.GetErrorMessage(result.ErrorCode));
                }
            }
        }
        catch (Exception x)
        {
            // Any exception, such as a bad chunk number in the form values, is recorded with code
            // -1 and its message.
            TheServer.SetLastError(-1, x.Message);
        }
    }
}

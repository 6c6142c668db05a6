/*
 * Builds one display entry for a file or folder, either from a local FileSystemInfo or from a
 * DataRecord returned by the server-side file system. The entry holds a name, a "Folder" or "File"
 * type, the modified time as text, the size as text and a behavior bitmask. Folders get the folder
 * bit added to the default mask, and callers test that bit through Behavior. Size text is plain
 * bytes below 1024 and whole kilobytes otherwise, with a thousands separator from 1000 up. Each
 * constructor swallows any exception, so a bad field leaves every field after it unset.
 */
using System;
using System.IO;
using SRT.Titan.Interop;

// This class will hold enough information to display in the various controls used
// throughout CIS.
public class FileElement
{
    // Standard VFS attribs
    public const int FolderAttribute = 0x10;
    // Standard CIS behaviors, used to determine if a file has
    // attributes needed for a given display condition
    public const int folderBehavior = 0x1;
    public const int addBehavior = 0x2;
    public const int deleteBehavior = 0x4;
    public const int listBehavior = 0x8;
    public const int downloadBehavior = 0x10;
    public const int uploadBehavior = 0x20;
    public const int renameBehavior = 0x40;
    public const int moveBehavior = 0x80;

    private string _name;
    private string _type;
    private string _path;
    private string _displaySize;
    private string _modified;
    private int _attributes;
    private long _byteSize;
    /// <summary>
    /// The default mask works out to 0xFE: every flag except folderBehavior, which only the
    /// constructors add for folders.
    /// </summary>
    private int _behaviors = addBehavior | deleteBehavior | listBehavior | downloadBehavior | uploadBehavior | renameBehavior | moveBehavior;

    // Constructor used to create an element from a local file
    public FileElement(FileSystemInfo fsi)
    {
        try
        {
            // Folders get no size text, so Size stays null for them.
            if((fsi.Attributes & FileAttributes.Directory) == FileAttributes.Directory)
            {
                Type = "Folder";
                _behaviors |= folderBehavior;
            }
            else
            {
                // An entry that is not a directory and is not a FileInfo gets neither a size nor a
                // Type, but still gets Name and Modified.
                FileInfo fi = fsi as FileInfo;

                if(fi != null)
                {
                    // Need to set the display size
                    if(fi.Length < 1024)
                    {
                        // Lengths from 1000 to 1023 use the grouped format, so 1010 gives "1,010".
                        // From 1024 up, integer division applies: 2,500,000 bytes gives 2441 and
                        // then "2,441 KB".
                        if(fi.Length < 1000)
                            Size = string.Format("{0:0}", fi.Length);
                        else
                            Size = string.Format("{0:0,0}", fi.Length);
                    }
                    else if((fi.Length / 1024) < 1000)
                        Size = string.Format("{0:0} KB", (fi.Length / 1024) );
                    else
                        Size = string.Format("{0:0,0} KB", (fi.Length / 1024));
					
					Type = "File";
                }
            }
            // end common stuffs
            Name = fsi.Name;
            // LastWriteTime is local time, formatted with the current culture.
            Modified = fsi.LastWriteTime.ToString();
        }
        catch
        {
        }
    }

    // Constructor used to create an element from a VFS DataRecord
    public FileElement(DataRecord dr)
    {
        try
        {
            Name = (string)dr["Name"];
            // LastModified is read as an OLE Automation date. The unboxing cast throws unless the
            // stored value is a boxed double, and the empty catch then leaves Modified, the
            // attributes and Type unset.
            DateTime modTime = DateTime.FromOADate((double)dr["LastModified"]);
            Modified = modTime.ToString();
            _attributes = (int)dr["Attributes"];
            // The folder test uses the VFS attribute value 0x10, not FileAttributes.
            if((_attributes & FolderAttribute) == FolderAttribute)
            {
                Type = "Folder";
                _behaviors |= folderBehavior;
            }
            else
            {
                Type = "File";
                // Going through ByteSize also fills in the Size text. Convert.ToInt64 accepts any
                // convertible numeric type.
                ByteSize = Convert.ToInt64(dr["FileSize"]);                
            }
        }
        catch
        {
        }
    }

    /// <summary>
    /// Constructor for the file element
    /// </summary>
    /// <param name="dr">VRC File Record</param>
    /// <param name="location">The current path where the file resides. not partial.</param>
    public FileElement(DataRecord dr, string location)
    {
        try
        {
            Name = (string)dr["Name"];
            DateTime modTime = DateTime.FromOADate((double)dr["LastModified"]);
            Modified = modTime.ToString();
            _attributes = (int)dr["Attributes"];
            if ((_attributes & FolderAttribute) == FolderAttribute)
            {
                Type = "Folder";
                _behaviors |= folderBehavior;
            }
            else
            {
                Type = "File";
                // This inner try means a missing or non-numeric FileSize gives a size of 0 instead
                // of aborting, so Path is still built below.
                try
                {
                    ByteSize = Convert.ToInt64(dr["FileSize"]);
                }
                catch(Exception ex)
                {
                    ex.ToString();
                    ByteSize = 0;
                }
            }

            // Location "/home" and name "a.txt" give "/home/a.txt", and "/" gives "/a.txt". A null
            // location throws here, so Path stays null.
            if (!location.EndsWith("/"))
                location += "/";

            Path = location + Name;
        }
        catch
        {
            
        }
    }

    public long ByteSize
    {
        get
        {
            return _byteSize;
        }
        set
        {
            try
            {
                _byteSize = value;
                if (_byteSize < 1024)
                {
                    if (_byteSize < 1000)
                        _displaySize = string.Format("{0:0}", _byteSize);
                    else
                        _displaySize = string.Format("{0:0,0}", _byteSize);
                }
                else
                {
                    // 5,000 bytes gives cnt 4 and "4 KB"; 1,048,576,000 bytes gives cnt 1,024,000
                    // and "1,024,000 KB". Negative sizes fall into the first branch and print as
                    // plain numbers.
                    long cnt = _byteSize / 1024;

                    if (cnt < 1000)
                        _displaySize = string.Format("{0:0} KB", cnt);
                    else
                        _displaySize = string.Format("{0:0,0} KB", cnt);
                }                
            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Read-only: the mask can only change inside the constructors.
    /// </summary>
    public int Behavior
    {
        get
        {
            return _behaviors;
        }
    }
    #region Accessors
    public string Path
    {
        get
        {
            return _path;
        }
        set
        {
            _path = value;
        }
    }
    public string Name {
      get {
        return _name;
      }
      set {
        _name = value;
      }
    }

    public string Type {
      get {
        return _type;
      }
      set {
        _type = value;
      }
    }

    /// <summary>
    /// Setting Size replaces only the display text and leaves ByteSize as it was. The local-file
    /// constructor fills size only this way.
    /// </summary>
    public string Size {
      get {
        return _displaySize;
      }
      set {
        _displaySize = value;
      }
    }

    public string Modified {
      get {
        return _modified;
      }
      set {
        _modified = value;
      }
    }
    #endregion
}

// Stand-in for SRT.Titan.Interop, the API of the server that normally hosts this site.
// Plain declarations of the members that the site calls; the site's TestServer,
// TestFileSystem and their helpers implement them when no such server hosts it.
namespace SRT.Titan.Interop
{
    public interface IServer
    {
        string GetErrorMessage(int id);
        void SetLastError(int ErrorNo, string ErrorMsg);
        void GetLastError(out int ErrorNo, out string ErrorMsg);
        FileSystem CreateFileSystem();
        Params Params { get; }
        void LogException(string s);
    }

    public interface ISRTFileSystem
    {
        ServerAPIResult Logon(string UserName, string Password, string ClientIP, string AuthenticationType);
        int Logoff(string Session);
        int GetCWD(string Session, out string strCWD);
        ServerAPIResult List(string Session, string Path, int page, int cnt);
        ServerAPIResult GetObject(string Session, string Path);
        ServerAPIResult GetProperties(string Session, string Path, string Properties);
        int GetPermissions(string Session, string Path, out string Permissions);
        ServerAPIResult CreateFolder(string Session, string Path);
        int DeleteFile(string Session, string Path);
        int DeleteFolder(string Session, string Path, int bDelTree);
        ServerAPIResult RenameFile(string Session, string OrigPath, string DestPath);
        ServerAPIResult RenameFolder(string Session, string OrigPath, string DestPath);
        ServerAPIResult OpenFileStream(string Session, string Path, int Mode, long Size);
        ServerAPIResult OpenFolderStream(string Session, string Path);
    }

    public interface FileSystem : ISRTFileSystem
    {
    }

    public interface IServerAPIResult
    {
        int ErrorCode { get; }
        object Result { get; }
    }

    public interface ServerAPIResult : IServerAPIResult
    {
    }

    public interface IStream
    {
    }

    public interface SRTStream
    {
        string Name { get; }
        int Read(int cnt, byte[] Buffer);
        ServerAPIResult Write(byte[] Buffer, int cnt);
        ServerAPIResult Seek(int from, uint start);
        void Close();
    }

    public interface DataRecord
    {
        object this[object Index] { get; }
        int Count { get; }
        string GetColumnName(int idx);
    }

    public interface DataTable
    {
        DataRecord this[int Index] { get; }
        int Count { get; }
    }

    public interface Params
    {
        string this[object Index] { get; }
    }

    public static class SRTErrors
    {
        public const int SRT_ERR_SUCCESS = 0;
        public const int SRT_ERR_INVALID_SESSION = 5012;
        public const int SRT_ERR_QUOTA_EXCEEDED = 5020;
        public const int SRT_ERR_FOLDER_OR_FILE_ALREADY_EXISTS = 5021;
    }

    public static class SRTOpenCommand
    {
        public const int SRTReadOnly = 0;
        public const int SRTCreateIfNotExist = 1;
        public const int SRTAppend = 2;
    }

    public enum SRTSeekOrigin
    {
        Begin,
        Current,
        End
    }
}

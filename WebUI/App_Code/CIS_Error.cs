/// <summary>
/// Error codes that the file system answers to the web interface.
/// </summary>
public enum CIS_Error
{
    /// <summary>
    /// These values are compared as ints with ServerAPIResult.ErrorCode, so they must match the
    /// server's codes.
    /// </summary>
    NoError = 0,
    InvalidID = 4,
    ModuleNotAvail = 5
}

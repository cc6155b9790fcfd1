/// <summary>
/// Steps of the resource update: read the version file, download the package, unpack it, then
/// succeed or fail.
/// </summary>
public enum UpdatePhase
{
    LoadIni,
    LoadZip,
    UnpackZip,
    Success,
    Failed,
    UnpackZipFailed,
}

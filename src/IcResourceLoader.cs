/// <summary>
/// Where downloaded updates live: the update assistant unpacks each update zip into
/// Application.temporaryCachePath, and a file there replaces the shipped resource of the same path.
/// </summary>
public static class IcResourceLoader
{
    /// <summary>Full file name of a resource path in the update folder, e.g. ("a/b", ".txt").</summary>
    public static string GetFullPath(string strPath, string strExt)
    {
        return string.Format("{0}/{1}{2}", UnityEngine.Application.temporaryCachePath, strPath, strExt);
    }
}

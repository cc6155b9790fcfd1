/// <summary>
/// One asset asked of the resource manager: it starts Loading and ends Loaded (asset.asset holds
/// the object) or Failed; the manager completes it in its Update.
/// </summary>
public class IcAssetRequest
{
    /// <summary>The loaded asset.</summary>
    public class Asset
    {
        public UnityEngine.Object asset;
    }

    public string path;
    public AssetStatus status = AssetStatus.Initial;
    public Asset asset;

    public IcAssetRequest(string strPath)
    {
        path = strPath;
    }
}

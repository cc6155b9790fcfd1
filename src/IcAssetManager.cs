/// <summary>
/// The asset bundle side of resource loading. The stand-in ships no bundles: every asset is read
/// through IcResourceManager from Resources.
/// </summary>
public class IcAssetManager
{
    /// <summary>There is no bundle index to read, so starting has nothing to do.</summary>
    public void Start()
    {
    }
}

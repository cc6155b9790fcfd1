using UnityEngine;

/// <summary>
/// Loads one asset for the object it sits on and hands it to the callback: at once when loadAsync
/// is off, else through the resource manager, a frame later. The callback gets null when the
/// asset does not exist.
/// </summary>
public class IcLoader : MonoBehaviour
{
    public delegate void LoadedCallback(Object asset);

    public bool loadAsync = true;

    string m_strPath;
    LoadedCallback m_callback;
    IcAssetRequest m_request;

    public void SetAssetPath(string strPath)
    {
        m_strPath = strPath;
    }

    /// <summary>Starts the load; the path must be set first.</summary>
    public void SetLoadedCallback(LoadedCallback callback)
    {
        m_callback = callback;
        IcResourceManager manager = CGameWorld.GetResourceManager();
        if (!loadAsync || manager == null)
        {
            Object asset = manager != null ? manager.Load(m_strPath) : Resources.Load(m_strPath);
            Finish(asset);
            return;
        }

        m_request = manager.LoadAsync(m_strPath);
    }

    void Update()
    {
        if (m_request == null)
        {
            return;
        }

        if (m_request.status == AssetStatus.Loaded)
        {
            Object asset = m_request.asset.asset;
            m_request = null;
            Finish(asset);
        }
        else if (m_request.status == AssetStatus.Failed)
        {
            m_request = null;
            Finish(null);
        }
    }

    void Finish(Object asset)
    {
        LoadedCallback callback = m_callback;
        m_callback = null;
        if (callback != null)
        {
            callback(asset);
        }
    }
}

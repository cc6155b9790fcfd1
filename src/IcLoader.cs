using UnityEngine;

/// <summary>
/// Loads one asset for the object it sits on and hands it to the callback: loaded at once when
/// loadAsync is off and handed over in Start, else through the resource manager, a frame later.
/// The callback gets null when the asset does not exist.
/// </summary>
public class IcLoader : MonoBehaviour
{
    public delegate void LoadedCallback(Object asset);

    public bool loadAsync = true;

    string m_strPath;
    LoadedCallback m_callback;
    IcAssetRequest m_request;
    Object m_syncAsset;
    bool m_bSyncLoaded;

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
            // Loaded at once, handed over in Start: the owner finishes placing the object first.
            m_syncAsset = manager != null ? manager.Load(m_strPath) : Resources.Load(m_strPath);
            m_bSyncLoaded = true;
            return;
        }

        m_request = manager.LoadAsync(m_strPath);
    }

    void Start()
    {
        if (m_bSyncLoaded)
        {
            m_bSyncLoaded = false;
            Object asset = m_syncAsset;
            m_syncAsset = null;
            Finish(asset);
        }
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

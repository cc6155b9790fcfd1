using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Completes asynchronous asset requests once a frame (Update, from CGameWorld) and frees unused
/// assets. Assets are read from Resources; a path may carry the ".prefab" extension.
/// </summary>
public class IcResourceManager
{
    readonly List<IcAssetRequest> m_pending = new List<IcAssetRequest>();

    /// <summary>Whether assets are to be loaded as bundles (CGameWorld.m_loadAssetBundle).</summary>
    public bool IsLoadAssetBundle()
    {
        CGameWorld app = CGameWorld.GetApp();
        return app != null && app.m_loadAssetBundle;
    }

    /// <summary>Queues a request; it is complete after the next Update.</summary>
    public IcAssetRequest LoadAsync(string strPath)
    {
        IcAssetRequest request = new IcAssetRequest(strPath);
        request.status = AssetStatus.Loading;
        m_pending.Add(request);
        return request;
    }

    /// <summary>Loads at once; null when there is no such asset.</summary>
    public UnityEngine.Object Load(string strPath)
    {
        if (string.IsNullOrEmpty(strPath))
        {
            return null;
        }

        if (strPath.EndsWith(".prefab", StringComparison.OrdinalIgnoreCase))
        {
            strPath = strPath.Substring(0, strPath.Length - ".prefab".Length);
        }
        return Resources.Load(strPath);
    }

    public void Update()
    {
        if (m_pending.Count == 0)
        {
            return;
        }

        IcAssetRequest[] requests = m_pending.ToArray();
        m_pending.Clear();
        foreach (IcAssetRequest request in requests)
        {
            UnityEngine.Object obj = Load(request.path);
            if (obj != null)
            {
                request.asset = new IcAssetRequest.Asset { asset = obj };
                request.status = AssetStatus.Loaded;
            }
            else
            {
                IcLog.LogWarning(string.Format("asset {0} not found.", request.path));
                request.status = AssetStatus.Failed;
            }
        }
    }

    /// <summary>Frees assets no object uses; bCollect also runs the garbage collector.</summary>
    public void UnloadUnusedAssets(bool bCollect)
    {
        Resources.UnloadUnusedAssets();
        if (bCollect)
        {
            GC.Collect();
        }
    }
}

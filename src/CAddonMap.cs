using UnityEngine;

/// <summary>
/// A small scene added beside the current map (the arena tower stairs), shown through its own
/// camera under a root object of its panel.
/// </summary>
public class CAddonMap
{
    private GameObject m_mapRoot;
    private Camera m_camera;
    private string m_sceneName;
    private bool m_bLoaded = false;

    /// <summary>
    /// The root of the loaded scene, under the panel's map root.
    /// </summary>
    public GameObject gameObject { get; private set; }

    public CAddonMap(GameObject mapRoot, Camera camera, string sceneName, string settingPath)
    {
        m_mapRoot = mapRoot;
        m_camera = camera;
        m_sceneName = sceneName;
    }

    /// <summary>
    /// Builds the scene's root under the map root. The scene content itself has nothing to load
    /// here.
    /// </summary>
    public void Load()
    {
        gameObject = new GameObject(m_sceneName);
        if (m_mapRoot != null)
        {
            CUtil.AddChild(m_mapRoot.transform, gameObject.transform, true);
        }
        m_bLoaded = true;
    }

    public bool IsLoaded()
    {
        return m_bLoaded;
    }

    /// <summary>
    /// Switches the view to this scene: its camera is turned on.
    /// </summary>
    public void ConfigureMapSettings(bool bKeepMainCamera)
    {
        if (m_camera != null)
        {
            m_camera.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Switches the view back to the map: the scene's camera is turned off.
    /// </summary>
    public void RestoreMapSettings(bool bKeepMainCamera)
    {
        if (m_camera != null)
        {
            m_camera.gameObject.SetActive(false);
        }
    }
}

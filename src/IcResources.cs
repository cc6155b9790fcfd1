using System.IO;
using UnityEngine;

/// <summary>
/// The game's resource reader, a component of the CGameWorld object. Text tables come from the
/// update folder when a downloaded copy exists (IcResourceLoader), else from the shipped Resources;
/// json texts, prefabs and clips come from Resources. The two serialized fields are shared assets set on the
/// component.
/// </summary>
public class IcResources : MonoBehaviour
{
    public Light FightRoleLight;
    public Object WeaponTrailPrefab;

    /// <summary>The text of a resource path (".txt"), or null when there is none.</summary>
    public static string LoadText(string strPath)
    {
        string fullPath = IcResourceLoader.GetFullPath(strPath, ".txt");
        if (File.Exists(fullPath))
        {
            return File.ReadAllText(fullPath);
        }

        TextAsset asset = Resources.Load(strPath, typeof(TextAsset)) as TextAsset;
        return asset != null ? asset.text : null;
    }

    /// <summary>The table at the path, or null (with a warning) when the file is missing.</summary>
    public IcCSVFile GetCSVFile(string strPath)
    {
        string text = LoadText(strPath);
        if (text == null)
        {
            IcLog.LogWarning(string.Format("csv file {0} not found.", strPath));
            return null;
        }

        return new IcCSVFile(text);
    }

    /// <summary>A json text shipped in Resources.</summary>
    public TextAsset GetJsonFile(string strPath)
    {
        TextAsset asset = Resources.Load(strPath, typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            IcLog.LogWarning(string.Format("json file {0} not found.", strPath));
        }
        return asset;
    }

    public Object GetPrefab(string strPath)
    {
        Object prefab = Resources.Load(strPath);
        if (prefab == null)
        {
            IcLog.LogWarning(string.Format("prefab {0} not found.", strPath));
        }
        return prefab;
    }

    public AudioClip GetAudioClip(string strPath)
    {
        return Resources.Load(strPath, typeof(AudioClip)) as AudioClip;
    }
}

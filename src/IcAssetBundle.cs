using UnityEngine;

/// <summary>
/// Marks an object made from a loaded asset and keeps the asset it came from; copies that must
/// not hold the asset remove this component.
/// </summary>
public class IcAssetBundle : MonoBehaviour
{
    public Object asset;
}

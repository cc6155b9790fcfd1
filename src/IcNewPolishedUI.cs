using UnityEngine;

/// <summary>
/// Refining (xi lian) page of the make panel.
/// </summary>
public class IcNewPolishedUI : MonoBehaviour
{
    public void UpdateInfo(IcRole pRole, CIsObject pObject)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Adds or removes a refining material; false when that is not allowed.
    /// </summary>
    public bool ChangeMaterial(CIsObject pObject, bool bAdd)
    {
        throw new System.NotImplementedException();
    }

    public void XiLianReturn(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }
}

using UnityEngine;

/// <summary>
/// Wing fusion page of the make panel: a main wing and the wings fused into it.
/// </summary>
public class IcFuseUI : MonoBehaviour
{
    /// <summary>
    /// Which selection slot an item fills.
    /// </summary>
    public enum ESelectType
    {
        Main,
    }

    public void UpdateInfo()
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Puts a wing of the list into a free selection slot; false when none is free.
    /// </summary>
    public bool SelectWing(CIsObject pObject, IcFuseItem pItem)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Takes the row's wing out of its slot; bFromItem tells the click came from the row.
    /// </summary>
    public bool CancelSelectWing(IcFuseItem pItem, bool bFromItem)
    {
        throw new System.NotImplementedException();
    }

    public void ReturnFuse(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }
}

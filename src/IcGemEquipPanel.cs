using UnityEngine;

/// <summary>
/// Gem sockets of one equipment part of a hero (four IcGemSlotItem children) and the gem list
/// for the socket clicked.
/// </summary>
public class IcGemEquipPanel : MonoBehaviour
{
    /// <summary>
    /// Asks the server to put the gem into the socket.
    /// </summary>
    public static void EquipGem(RoleGemSlotInfo slotInfo, CIsObject pGem)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Asks the server to take the gem out of the socket.
    /// </summary>
    public static void unEquipGem(RoleGemSlotInfo slotInfo)
    {
        throw new System.NotImplementedException();
    }

    /// <summary>
    /// Shows the part's sockets, one per slot item in order.
    /// </summary>
    public void setGemInfo(EquipPartGemInfo partInfo)
    {
        if (partInfo == null)
        {
            return;
        }
        IcGemSlotItem[] items = GetComponentsInChildren<IcGemSlotItem>();
        for (int i = 0; i < items.Length; i++)
        {
            RoleGemSlotInfo info;
            if (partInfo.equipInfo.TryGetValue(i, out info))
            {
                items[i].setSlotInfo(info);
                items[i].ShowSelect(false);
            }
        }
    }

    /// <summary>
    /// Sent up by a clicked socket: lists the gems that fit it.
    /// </summary>
    void ShowGemsList(RoleGemSlotInfo slotInfo)
    {
        throw new System.NotImplementedException();
    }
}

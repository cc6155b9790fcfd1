using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gem sockets of one equipment part of a hero (four IcGemSlotItem children) and the gem list
/// for the socket clicked.
/// </summary>
public class IcGemEquipPanel : MonoBehaviour
{
    /// <summary>Request 1025 subs beside 91 (open a socket): put a gem in, take it out.</summary>
    public const int GEM_CMD = 1025;
    public const int GEM_SUB_EQUIP = 92;
    public const int GEM_SUB_UNEQUIP = 93;

    [SerializeField]
    private GameObject m_gemList = null;

    [SerializeField]
    private GameObject m_gemTemplate = null;

    [SerializeField]
    private GameObject m_unEquipButton = null;

    private RoleGemSlotInfo m_selSlot;

    /// <summary>
    /// Asks the server to put the gem into the socket.
    /// </summary>
    public static void EquipGem(RoleGemSlotInfo slotInfo, CIsObject pGem)
    {
        if (slotInfo == null || pGem == null)
        {
            return;
        }
        CG_CmdPacket packet = BeginGemPacket(GEM_SUB_EQUIP, slotInfo);
        if (packet == null)
        {
            return;
        }
        packet.WriteInt((int)pGem.m_oId);
        SendGemPacket(packet);
    }

    /// <summary>1025, sub, servant data id (int), part (byte), socket (byte), as the socket-open request.</summary>
    private static CG_CmdPacket BeginGemPacket(int iSub, RoleGemSlotInfo slotInfo)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        CG_CmdPacket packet = net != null ? net.BeginWrite() : null;
        if (packet == null)
        {
            return null;
        }
        packet.WriteShort((short)GEM_CMD);
        packet.WriteByte((sbyte)iSub);
        packet.WriteInt(slotInfo.serventId);
        packet.WriteByte((sbyte)(int)slotInfo.parttype);
        packet.WriteByte((sbyte)slotInfo.slotIndex);
        return packet;
    }

    /// <summary>The answer (1040 equip / unequip gem) closes the waiting overlay.</summary>
    private static void SendGemPacket(CG_CmdPacket packet)
    {
        if (CGameWorld.GetApp().MapNet.Send(packet))
        {
            CGameWorld.GetUIManager().ShowWaiting(true);
        }
    }

    /// <summary>
    /// Asks the server to take the gem out of the socket.
    /// </summary>
    public static void unEquipGem(RoleGemSlotInfo slotInfo)
    {
        if (slotInfo == null || slotInfo.gemID <= 0)
        {
            return;
        }
        CG_CmdPacket packet = BeginGemPacket(GEM_SUB_UNEQUIP, slotInfo);
        if (packet != null)
        {
            SendGemPacket(packet);
        }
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
        m_selSlot = slotInfo;
        IcGemSlotItem[] items = GetComponentsInChildren<IcGemSlotItem>();
        for (int i = 0; i < items.Length; i++)
        {
            items[i].ShowSelect(false);
        }
        if (m_unEquipButton != null)
        {
            m_unEquipButton.SetActive(slotInfo != null && slotInfo.gemID > 0);
            UIEventListener.Get(m_unEquipButton, -1).onClick = OnClickUnEquip;
        }
        if (m_gemList == null || m_gemTemplate == null || slotInfo == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_gemList);
        // The bag's gems of the kind the socket takes (equiphole equipType = the gem's value 0).
        GemSlotInfo holeInfo = CGameWorld.GetItemManager().getGemHoleInfo(slotInfo.parttype, slotInfo.slotIndex);
        List<CIsObject> gems = CGameWorld.GetGemsManage().GetItemGemsList();
        for (int i = 0; i < gems.Count; i++)
        {
            if (holeInfo != null && gems[i].QueryItem().m_iVNum0 != holeInfo.canEquipType)
            {
                continue;
            }
            GameObject child = CUtil.AddChild(m_gemList, m_gemTemplate);
            IcSlot slot = child.GetComponent<IcSlot>();
            if (slot != null)
            {
                slot.ServedObj = gems[i];
                slot.Name = gems[i].QueryItem().Name;
                // The click inlays the gem (OnClickGem) instead of opening the item's info.
                slot.IsOnInfo = false;
            }
            UIEventListener.Get(child, i).onClickIndex = OnClickGem;
        }
    }

    private void OnClickGem(GameObject go, int iIndex)
    {
        List<CIsObject> gems = CGameWorld.GetGemsManage().GetItemGemsList();
        if (m_selSlot != null && iIndex >= 0 && iIndex < gems.Count)
        {
            EquipGem(m_selSlot, gems[iIndex]);
        }
    }

    private void OnClickUnEquip(GameObject go)
    {
        unEquipGem(m_selSlot);
    }
}

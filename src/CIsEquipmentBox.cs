/*
 * Keeps the nine equipment slots of a pet or servant and keeps the owner's attributes in step with
 * what is worn. Equipping and unequipping go through PetAttachItem and PetDetachItem, which add or
 * subtract the item's stats and rebuild set bonuses. When the owner helps a hoster, each stat
 * change happens between a detach and an attach on the hoster. Items move to and from the main
 * role's backpack. Slots can also be filled from packets: servant info, database records, or a
 * per-slot look-up stream.
 */
using UnityEngine;
using System.Collections.Generic;

public class CIsEquipmentBox : CIsContainer
{
    // 女神装备
    public CIsObject[] m_PetItem = new CIsObject[9];
    
    /// <summary>
    /// Set bonus entries currently added to the owner, kept so DownTaoZhuang can subtract exactly
    /// what UpTaoZhuangData added.
    /// </summary>
    private List<CIsAttrData> m_listTaoZhuang = new List<CIsAttrData>();
    
    public CIsEquipmentBox(CBaseCreature pPlayer)
        : base(25, 1, pPlayer)
    {
    }
    
    /// <summary>
    /// With bGet, each piece's stats are subtracted from the owner before its slot is emptied.
    /// Without it, only the references are dropped and the owner's attributes are left as they are.
    /// </summary>
    public void ClearAllItem(bool bGet = false)
    {
        for (int i = 0; i < 9; ++i)
        {
            if (bGet)
            {
                PetDetachItem(m_PetItem[i]);
            }
            
            m_PetItem[i] = null;
        }
    }
    
    public CIsObject[] GetAllItem()
    {
        return m_PetItem;
    }
    
    /// <summary>
    /// Part values outside 0 to 8, including EEP_NULL if it lies outside that range, give null
    /// instead of an index error.
    /// </summary>
    public CIsObject FindPetItemByPort(EEquipPart iPart)
    {
        if ((int)iPart < 0 || (int)iPart >= 9)
        {
            return null;
        }

        return m_PetItem[(int)iPart];
    }
    
    public CIsObject FindPetItemById(int iId)
    {
        CIsObject pObject = null;
        for (int i = 0; i < 9; ++i)
        {
            pObject = m_PetItem[i];
            if (pObject != null && pObject.m_oId == iId)
            {
                return pObject;
            }
        }
        
        return null;
    }
    
    /// <summary>
    /// The packet holds exactly nine slot ids in order; id 0 marks an empty slot and has no data
    /// after it. A failed read returns false at once, so slots filled earlier stay filled.
    /// </summary>
    public bool ReadServantEquipInfo(CG_CmdPacket pPacket, bool bReconnect)
    {
        if (bReconnect)
        {
            // On reconnect the old pieces are detached first, so their stats are not counted twice
            // once the new ones are attached.
            ClearAllItem(true);
        }
        
        if (pPacket == null)
        {
            return false;
        }
        
        for (int i = 0; i < 9; ++i)
        {
            int iId = pPacket.ReadInt();
            
            if (iId == 0)
            {
                continue;
            }

            CIsObject pObject = new CIsObject();
            pObject.m_oId = iId;
            
            if (!pObject.ReadDataInfo(pPacket, 0))
            {
                return false;
            }

            // Passing bReconnect as true makes GivePetItem attach without the hoster detach and
            // attach calls.
            GivePetItem(pObject, false, null, true);
        }
        
        return true;
    }
    
    /// <summary>
    /// Reads a short count and then that many records. Each piece's slot is decided by the item's
    /// own part through GiveDBPetItem, not by the slot value read here. A false result from
    /// GiveDBPetItem does not stop the loop.
    /// </summary>
    public bool ReadDBEquipInfo(CG_CmdPacket pPacket, IcRole pRole)
    {
        if (pPacket == null)
        {
            return false;
        }
        
        short iCount = pPacket.ReadShort();
        for (int i = 0; i < iCount; ++i)
        {
            int iId = pPacket.ReadInt();
            short iSlot = pPacket.ReadShort();
            
            CIsObject pObject = new CIsObject();
            pObject.m_oId = 0;
            
            if (!pObject.ReadDBData(pPacket))
            {
                return false;
            }
            
            // 穿戴宠物装备
            GiveDBPetItem(pObject, pRole);
        }
        
        return true;
    }
    
    /// <summary>
    /// Places a database item straight into the slot for its part and attaches its stats, without
    /// the metier, backpack or strength checks that GivePetItem makes. It then shows the item on
    /// the role if the role allows it.
    /// </summary>
    bool GiveDBPetItem(CIsObject obj, IcRole pRole)
    {
        if (obj == null || m_owner == null)
        {
            return false;
        }
        CIsItem item = obj.QueryItem();
        EEquipPart ePart = item.m_ePart;
        if ((int)ePart < 0 || (int)ePart >= 9)
        {
            return false;
        }
        m_PetItem[(int)ePart] = obj;
        if (m_owner.m_pHoster != null && m_owner.m_iHelpIndex >= 0)
        {
            m_owner.m_pHoster.AttachOrDetachServant(false, m_owner);
            PetAttachItem(obj);
            m_owner.m_pHoster.AttachOrDetachServant(true, m_owner);
        }
        else
        {
            PetAttachItem(obj);
        }

        // 是否显示物品
        if (pRole != null && pRole.IsCanShowItem(item, pRole.GetPlayerType() == ERoleType.EROLE_PLAYER))
        {
            pRole.SetShowItemType(item, obj.GetMingKeEffectLvl(), false);
        }
        return true;
    }
    
    // 给予装备到宠物
    public bool GivePetItem(CIsObject obj, bool bTry, IcRole pRole = null, bool bReconnect = false)
    {
        if (obj == null)
        {
            return false;
        }
        
        CIsItem item = obj.QueryItem();
        if (item == null)
        {
            return false;
        }
        if (item.m_eType == EIsType.EIS_PET_EGG)
        {
            // A pet egg is first turned into a ride through the item manager, with the current
            // slot 8 item. The item is then queried again because the conversion may change what
            // the object holds.
            if (!CGameWorld.GetItemManager().GetRideByEgg(m_owner.GetTypeId(), obj, m_PetItem[8], bTry))
            {
                return false;
            }

            item = obj.QueryItem();
            if (item == null)
            {
                return false;
            }
        }
        // 职业不匹配
        if (!item.CanUseByMetier(m_owner))
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Metier);
            return false;
        }

        EEquipPart part = obj.QueryItem().m_ePart;
        if ((int)part < 0 || (int)part >= 9)
        {
            return false;
        }
        CIsContainer pBackPack = CGameWorld.MainRole().GetBackPack();
        if (pBackPack == null)
        {
            return false;
        }
        
        // 背包满了,不能进行交换,哪怕是交换
        if (m_PetItem[(int)part] != null && CGameWorld.MainRole().GetEmptyItemCount() < 0)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return false;
        }

        if (bTry)
        {
            return true;
        }
        // The object is taken out of the backpack before the swap. If the old piece cannot be
        // removed, the object is appended back so it is not lost.
        pBackPack.QueryItemId((int)obj.m_oId, true); // 移除物品id
        
        int iDeleteStrength = 0; // 把等强减去
        if (m_PetItem[(int)part] != null)
        {
            // Moves the enhancement difference from the old piece to the new one. Example: old
            // attr 1 is 5 and new is 2, so the value is 3; GetPetItem adds -3 to the old piece and
            // the new one gets +3 below. If the old value is not higher, the value is zero or
            // negative and neither piece changes.
            iDeleteStrength = (m_PetItem[(int)part].QueryData().GetAttr(1) - obj.QueryData().GetAttr(1));
            CIsObject item1 = GetPetItem(part, false, -iDeleteStrength);
            if (item1 == null)
            {
                pBackPack.Append(obj);
                return false;
            }

            // 是否显示物品
            if (pRole != null && pRole.IsCanShowItem(item1.QueryItem(), false))
            {
                CIsObject item2 = pRole.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Armor);
                // When a fashion armor is taken off and a normal armor is worn, the normal armor
                // is shown again with its mingke level. Otherwise the removed item is hidden.
                if (item1.QueryItem().m_eType == EIsType.EIS_SZ_Armor
                    && item2 != null)
                {
                    pRole.SetShowItemType(item2.QueryItem(), item2.GetMingKeEffectLvl(), false);
                }
                else
                {
                    pRole.SetShowItemType(item1.QueryItem(), 0, true);
                }
            }
        }
        
        if (iDeleteStrength > 0)
        {
            obj.AddStrengthLvl(iDeleteStrength);
        }
        
        // The slot is filled before PetAttachItem so that the set recount there includes the new
        // piece.
        m_PetItem[(int)part] = obj;
        
        if (m_owner.m_pHoster != null && m_owner.m_iHelpIndex >= 0 && !bReconnect)
        {
            m_owner.m_pHoster.AttachOrDetachServant(false, m_owner);
            PetAttachItem(obj);
            m_owner.m_pHoster.AttachOrDetachServant(true, m_owner);
        }
        else
        {
            PetAttachItem(obj);
        }
        
        // If this owner is the current fighting role's data, the fighting role copies the updated
        // attributes.
        if (m_owner.m_iDataId == CGameWorld.FightRole().m_iDataId)
        {
            CGameWorld.FightRole().CopyAttr(m_owner);
        }
        
        return true;
    }

    // 得到宠物装备
    public CIsObject GetPetItem(EEquipPart ipart, bool bTry, int iDeleteStrength = 0)
    {
        if ((int)ipart < 0 || (int)ipart >= 9 || m_owner == null)
        {
            return null;
        }

        CIsObject pObject = m_PetItem[(int)ipart];
        if (pObject == null)
        {
            return null;
        }
        
        CIsContainer pBackPack = CGameWorld.MainRole().GetBackPack();
        if (pBackPack == null)
        {
            return null;
        }

        if (CGameWorld.MainRole().GetEmptyItemCount() < 1)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return null;
        }

        if (bTry)
        {
            return pObject;
        }

        if (!pBackPack.Append(pObject))
        {
            return null;
        }
        
        // The slot is cleared before PetDetachItem so that the set recount leaves this piece out.
        m_PetItem[(int)ipart] = null;
        if (m_owner.m_pHoster != null && m_owner.m_iHelpIndex >= 0)
        {
            m_owner.m_pHoster.AttachOrDetachServant(false, m_owner);
            PetDetachItem(pObject);
            m_owner.m_pHoster.AttachOrDetachServant(true, m_owner);
        }
        else
        {
            PetDetachItem(pObject);
        }
        
        // Only a negative value changes strength. GivePetItem passes the negated difference, so
        // this lowers the removed piece by what the new piece gained.
        if (iDeleteStrength < 0)//负数相加就是减法
        {
            pObject.AddStrengthLvl(iDeleteStrength);
        }
        
        if (m_owner.m_iDataId == CGameWorld.FightRole().m_iDataId)
        {
            CGameWorld.FightRole().CopyAttr(m_owner);
        }
        
        return pObject;
    }

    // 得到宠物全部装备
    public void GetServantAllItem()
    {
        CIsContainer pBackPack = CGameWorld.MainRole().GetBackPack();
        if (pBackPack == null)
        {
            return;
        }
        
        CIsObject pObject = null;
        for (int i = 0; i < 9; ++i)
        {
            pObject = m_PetItem[i];
            if (pObject == null)
            {
                continue;
            }
            
            if (!pBackPack.Append(pObject))
            {
                return;
            }
            
            m_PetItem[i] = null;
            
            if (m_owner.m_pHoster != null && m_owner.m_iHelpIndex >= 0)
            {
                m_owner.m_pHoster.AttachOrDetachServant(false, m_owner);
                PetDetachItem(pObject);
                m_owner.m_pHoster.AttachOrDetachServant(true, m_owner);
            }
            
            else
            {
                PetDetachItem(pObject);
            }
        }
        
        if (m_owner.m_iDataId == CGameWorld.FightRole().m_iDataId)
        {
            CGameWorld.FightRole().CopyAttr(m_owner);
        }
    }
    
    /// <summary>
    /// Matches by reference, not by id, and returns the slot index as a part. If the object is not
    /// worn, the result is EEP_NULL.
    /// </summary>
    public EEquipPart GetItemUsePort(CIsObject pObj)
    {
        if (pObj == null)
        {
            return EEquipPart.EEP_NULL;
        }
        
        CIsObject tmp = null;
        for (int i = 0; i < 9; ++i)
        {
            tmp = m_PetItem[i];
            if (tmp == pObj)
            {
                return (EEquipPart)i;
            }
        }
        return EEquipPart.EEP_NULL;
    }
    
    /// <summary>
    /// Adds data attrs 2 and 3 to the item's two role attributes. Normal end attributes at index 20
    /// or 21 are added to both 20 and 21; all-fastness entries go through AddFastaness. Finally the
    /// set bonuses for the item's set are removed and applied again for the current piece count.
    /// </summary>
    public bool PetAttachItem(CIsObject pObject)
    {
        if (pObject == null)
        {
            return false;
        }
        
        CIsItem pItem = pObject.QueryItem();
        CIsData pData = pObject.QueryData();
        
        if (pItem == null || pData == null)
        {
            return false;
        }
        
        int iValue = 0;
        int iAttr1 = (int)pItem.m_iRoleAttr1;
        int iValue1 = 0;
        int iAttr2 = (int)pItem.m_iRoleAttr2;
        
        iValue = pData.GetAttr(2);
        iValue1 = pData.GetAttr(3);
        
        m_owner.AddTmpAttr(iAttr1, iValue);
        m_owner.AddTmpAttr(iAttr2, iValue1);
        
        for (int i = 0; i < pData.m_iCountEndAttr; ++i)
        {
            switch (pData.m_endAttr[i].m_eAttrInfo)
            {
                case EAttrInfo.EAI_Normal:
                    if (pData.m_endAttr[i].m_iIndex == 20 || pData.m_endAttr[i].m_iIndex == 21)
                    {
                        m_owner.AddTmpAttr(20, pData.m_endAttr[i].m_iValid);
                        m_owner.AddTmpAttr(21, pData.m_endAttr[i].m_iValid);
                    }
                    else
                    {
                        m_owner.AddTmpAttr(pData.m_endAttr[i].m_iIndex, pData.m_endAttr[i].m_iValid);
                    }
                    break;
                case EAttrInfo.EAI_All_Fastness:
                    m_owner.AddFastaness(pData.m_endAttr[i].m_iValid);
                    break;
            }
        }
        
        stTaoZhuang pTaoZhuang = pItem.m_pTaoZhuang;
        if (pTaoZhuang != null)
        {
            // 先脱掉以前的
            DownTaoZhuang(pTaoZhuang.m_iId);
            
            // 重新计算,穿了几件
            int iNum = UpTaoZhuang(pTaoZhuang);
            // Bonuses start at two pieces of the same set.
            if (iNum >= 2)
            {
                UpTaoZhuangData(pTaoZhuang, iNum);
            }
        }
        return true;
    }

    /// <summary>
    /// Mirrors PetAttachItem with every value negated. The caller must already have emptied the
    /// slot, so the set recount finds one piece fewer.
    /// </summary>
    public bool PetDetachItem(CIsObject pObject)
    {
        if (pObject == null)
        {
            return false;
        }
        
        CIsItem pItem = pObject.QueryItem();
        CIsData pData = pObject.QueryData();
        
        if (pItem == null || pData == null)
        {
            return false;
        }
        
        int iValue = 0;
        int iAttr1 = (int)pItem.m_iRoleAttr1;
        int iValue1 = 0;
        int iAttr2 = (int)pItem.m_iRoleAttr2;
        
        iValue = pData.GetAttr(2);
        iValue1 = pData.GetAttr(3);
        
        m_owner.AddTmpAttr(iAttr1, -iValue);
        m_owner.AddTmpAttr(iAttr2, -iValue1);

        for (int i = 0; i < pData.m_iCountEndAttr; ++i)
        {
            switch (pData.m_endAttr[i].m_eAttrInfo)
            {
                case EAttrInfo.EAI_Normal:
                    if (pData.m_endAttr[i].m_iIndex == 20 || pData.m_endAttr[i].m_iIndex == 21)
                    {
                        m_owner.AddTmpAttr(20, -pData.m_endAttr[i].m_iValid);
                        m_owner.AddTmpAttr(21, -pData.m_endAttr[i].m_iValid);
                    }
                    else
                    {
                        m_owner.AddTmpAttr(pData.m_endAttr[i].m_iIndex, -pData.m_endAttr[i].m_iValid);
                    }
                    break;
                    
                case EAttrInfo.EAI_All_Fastness:
                    m_owner.AddFastaness(-pData.m_endAttr[i].m_iValid);
                    break;
            }
        }
        
        stTaoZhuang pTaoZhuang = pItem.m_pTaoZhuang;
        if (pTaoZhuang != null)
        {
            // 先脱掉,可能有其他的本方
            DownTaoZhuang(pTaoZhuang.m_iId);
            
            int iNum = UpTaoZhuang(pTaoZhuang);
            if (iNum >= 2)
            {
                UpTaoZhuangData(pTaoZhuang, iNum);
            }
        }
        return true;
    }

    /// <summary>
    /// Type 0 empties the base container and appends count objects read from the packet; it stops
    /// with false on the first failed read. Every other type is accepted with no change.
    /// </summary>
    public override bool ReadUpdate(int type, CG_CmdPacket cmd)
    {
        switch (type)
        {
            case 0: // 初始化个数等信息
                {
                    Clear();

                    short iCount = cmd.ReadShort();
                    for (int i = 0; i < iCount; ++i)
                    {
                        int iId = cmd.ReadInt();

                        CIsObject pObject = new CIsObject();
                        pObject.m_oId = iId;
                        if (!pObject.ReadDataInfo(cmd, 0))
                        {
                            return false;
                        }

                        Append(pObject);
                    }
                }
                break;
            case 11: // 制造物品默认添加包裹
                break;
            case 22: // 批量删除物品默认包裹
                break;
            default:
                break;
        }
        
        return true;
    }
    
    /// <summary>
    /// Counts worn pieces whose item has this same set object, compared with ==. If a worn object
    /// has no item, the count returns early with what has been found so far.
    /// </summary>
    public int UpTaoZhuang(stTaoZhuang pTaoZhuang)
    {
        if (pTaoZhuang == null)
        {
            return 0;
        }
        
        CIsObject pObject = null;
        CIsItem pItem = null;
        int iNum = 0;
        // 女神
        for (int i = 0; i < 9; ++i)
        {
            pObject = m_PetItem[i];
            if (pObject != null)
            {
                pItem = pObject.QueryItem();
                if (pItem == null)
                {
                    return iNum;
                }
                
                stTaoZhuang pTaoZhuang2 = pItem.m_pTaoZhuang;
                if (pTaoZhuang2 == pTaoZhuang)
                {
                    iNum++;
                }
            }
        }
        
        return iNum;
    }

    /// <summary>
    /// The number of bonus tiers is pieces minus one, capped at three: 2 pieces give tier 0 only, 4
    /// pieces give tiers 0 to 2, and 6 pieces still give three tiers. A null tier ends the loop.
    /// Each applied tier is recorded for DownTaoZhuang.
    /// </summary>
    void UpTaoZhuangData(stTaoZhuang pTaoZhuang, int iNum)
    {
        if (pTaoZhuang == null)
        {
            return;
        }
        
        int iCanNum = iNum - 2 + 1;
        if (iCanNum < 1)
        {
            return;
        }
        
        if (iCanNum > 3)
        {
            iCanNum = 3;
        }

        CIsAttrData pData = null;
        for (int i = 0; i < iCanNum; ++i)
        {
            pData = pTaoZhuang.m_pInfo[i];
            if (pData == null)
            {
                return;
            }

            if (pData.m_iIndex == 20 || pData.m_iIndex == 21)
            {
                m_owner.AddTmpAttr(20, pData.m_iValid);
                m_owner.AddTmpAttr(21, pData.m_iValid);
            }
            else
            {
                m_owner.AddTmpAttr(pData.m_iIndex, pData.m_iValid);
            }
            m_listTaoZhuang.Add(pData);
        }
        
    }
    
    /// <summary>
    /// With an id above 0, only entries of that set are subtracted and removed; with 0 or less, all
    /// entries are. A removal does not advance i, because the next entry moves into that position.
    /// A null entry ends the pass by emptying the list.
    /// </summary>
    void DownTaoZhuang(int iId)
    {
        if (m_listTaoZhuang.Count < 1)
        {
            return;
        }

        CIsAttrData pData = null;
        int i = 0;
        while (i < m_listTaoZhuang.Count)
        {
            pData = m_listTaoZhuang[i];
            if (pData != null)
            {
                if (iId > 0 && iId != pData.m_iTaoZhuangId)
                {
                    i++;
                    continue;
                }
                if (pData.m_iIndex == 20 || pData.m_iIndex == 21)
                {
                    m_owner.AddTmpAttr(20, -pData.m_iValid);
                    m_owner.AddTmpAttr(21, -pData.m_iValid);
                }
                else
                {
                    m_owner.AddTmpAttr(pData.m_iIndex, -pData.m_iValid);
                }
                m_listTaoZhuang.Remove(pData);
            }
            else
            {
                m_listTaoZhuang.Clear();
                return;
            }
        }
    }
    
    /// <summary>
    /// The total is the sum of each worn object's own combat value; empty slots add nothing.
    /// </summary>
    public int GetZhanLi()
    {
        int iZhanLi = 0;
        CIsObject pObject = null;
        for (int i = 0; i < 9; ++i)
        {
            pObject = m_PetItem[i];
            if (pObject != null)
            {
                iZhanLi += pObject.GetZhanLi();
            }
        }
        
        return iZhanLi;
    }

    /// <summary>
    /// Reads nine length-prefixed entries, one for each slot. Each slot is reset first, and a
    /// length of 0 or less or a failed read leaves it empty. Slots are filled directly, so the
    /// owner's attributes are not touched.
    /// </summary>
    public void WriteLookItem(CG_CmdPacket pPacket)
    {
        CIsObject item = null;
        short len = 0;
        for (int i = 0; i < 9; ++i)
        {
            m_PetItem[i] = null;
            len = pPacket.ReadShort();
            if (len > 0)
            {
                item = new CIsObject();
                if (item.ReadDataInfo(pPacket, len))
                {
                    m_PetItem[i] = item;
                    continue;
                }
                else
                    item = null;
            }
        }
    }
}

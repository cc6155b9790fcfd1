/*
 * Models one item instance: per-instance values sit in m_oData, and the shared definition in
 * m_pItem is found through the item manager by the id held in that data. Instances are filled from
 * packets in three layouts: partial info, the full record, and a ground-drop view. Most derived
 * values (combat power, price, strengthening, MingKe level, polish experience) combine numbered
 * attributes from m_oData with fields of m_pItem. The file also holds the CMhRange integer range
 * and the CIsObjectAttr table row.
 */
using System;

public class CIsObject : IcSlotObject
{
    public CIsItem m_pItem;            // 物品的公共静态属性
    public CIsData m_oData = new CIsData(); // 物品的个体属性
    public long m_oId;                      // 在包裹中的唯一编号
    public bool m_bCompositeSelect;         // 道具合成组件中，选择的物品是否将要被消耗掉
    public float m_dropTime;                // 掉落时间
    public long m_dropTriggerId;            // 掉落触发者(他人/自己)
    public int m_dropServerX;               // 服务器掉落的逻辑坐标(用于动画)
    public int m_dropServerZ;               // 服务器掉落的逻辑坐标(用于动画)
    public long m_iHostDataID = 0;          // 掉落的对象ID
    public long m_iDropDelayId = 0;         // 掉落的延时ID

    public CIsObject()
    {
        m_bCompositeSelect = false;
        m_oId = 0;
    }

    /// <summary>
    /// Links the definition lazily from the id in m_oData and caches it; until a lookup links
    /// something, every call searches again.
    /// </summary>
    public CIsItem QueryItem()
    {
        if( !m_pItem )
        {
            int iId = QueryData().m_iID;
            m_pItem = CGameWorld.GetItemManager().Search( iId );
        }

        return m_pItem;
    }

    public CIsData QueryData()
    {
        return m_oData;
    }

    // 读取物品数据信息（部分属性）
    public bool ReadDataInfo( CG_CmdPacket cmd, short iId=0 )
    {

        // An iId below 1, including the default 0, means the id comes from the packet; otherwise
        // no id bytes are read. The id must be set before the data read, because that read takes
        // the item type from the linked definition.
        if ( iId < 1 )
        {
            m_oData.m_iID = cmd.ReadShort();        // 物品编号
        }
        else
        {
            m_oData.m_iID = iId;
        }

        m_pItem = CGameWorld.GetItemManager().Search( m_oData.m_iID );	// 查找并链接对应的静态信息
        // Returns before any attribute is read, so the rest of this item's bytes stay unread in
        // the packet.
        if( !m_pItem )
        {
            IcLog.LogWarning( string.Format( "CIsObject::ReadDataInfo itemId({0}) not found", m_oData.m_iID ), null );
            return false;
        }

        bool bRet = m_oData.ReadDataInfo( cmd, m_pItem.m_eType );

         return bRet;
    }

    // 读取物品数据信息（所有属性）
    public bool ReadDBData( CG_CmdPacket cmd )
    {
        // The full record always starts with the item id, unlike ReadDataInfo.
        m_oData.m_iID = cmd.ReadShort();		// 物品编号
        m_pItem = CGameWorld.GetItemManager().Search( m_oData.m_iID );	// 查找并链接对应的静态信息
        if( !m_pItem )
        {
            IcLog.LogWarning( string.Format( "CIsObject::ReadDBData itemId({0}) not found", m_oData.m_iID ), null );
            return false;
        }

        return m_oData.ReadDBData( cmd );
    }

    /// <summary>
    /// True while under 31 time units have passed since m_dropTime: dropped at 100, a time of 130
    /// gives true and 131 gives false.
    /// </summary>
    public bool IsProtected( float time )
    {
        if( time - m_dropTime < 31f )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Same test with a 59 unit window: dropped at 100, a time of 158 still gives true.
    /// </summary>
    public bool IsExist( float time )
    {
        if( time - m_dropTime < 59f )
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Layout: int instance id, short item id, short X and Z, int host id, int delay id, and, for
    /// money only, a short amount stored as attribute 0. The item id goes to m_pItem only, not into
    /// m_oData, and an unknown id returns false before the amount is read.
    /// </summary>
    public bool ReadSeeInfo( CG_CmdPacket cmd )
    {
        m_oId = cmd.ReadInt();
        short iId = cmd.ReadShort();
        m_dropServerX = cmd.ReadShort();
        m_dropServerZ = cmd.ReadShort();
        m_iHostDataID = cmd.ReadInt();
        m_iDropDelayId = cmd.ReadInt();

        m_pItem = CGameWorld.GetItemManager().Search(iId);
        if (m_pItem == null)
        {
            return false;
        }
        if (m_pItem.m_eType == EIsType.EIS_Money)
        {
            short iIoney = cmd.ReadShort();
            m_oData.SetAttr(0, iIoney);
        }
        return true;
    }

    public string Name
    {
        get
        {
            if (m_pItem != null)
            {
                return m_pItem.Name;
            }
            else
            {
                return string.Empty;
            }
        }
    }

    public string QualityName
    {
        get
        {
            if (m_pItem != null)
            {
                return m_pItem.QualityName;
            }
            else
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// Writes a 0 byte, the instance id cut to int, and then an int: 0 if the main role's backpack
    /// holds this id, else the data id of the servant tied to this item id, or 0 when there is
    /// none.
    /// </summary>
    public void WriteChatInfo(CG_CmdPacket cmd)
    {
        cmd.WriteByte(0);
        cmd.WriteInt((int)m_oId);

        CIsObject pPetObj = CGameWorld.MainRole().GetBackPack().QueryItemId((int)m_oId);
        if (pPetObj == null)
        {
            CBaseCreature pPet = CGameWorld.MainRole().FindServantByItemId((int)m_oId);
            if ((object)pPet != null)
            {
                cmd.WriteInt(pPet.m_iDataId);
            }
            else
            {
                cmd.WriteInt(0);
            }
        }
        else
        {
            cmd.WriteInt(0);
        }
    }

    public string IconSprite
    {
        get
        {
            return m_pItem ? m_pItem.DisplayPic : null;
        }
    }

    public string Text
    {
        get
        {
            // Attribute 0 as text, or "0" when there is no data.
            return m_oData ? m_oData.GetAttr(0).ToString() : "0";
        }
    }

    public eSlotType Type
    {
        get
        {
            return eSlotType.IsObject;
        }
    }

    /// <summary>
    /// Each of attributes 2 and 3 is weighted by the g_oZhanLiFen entry for the matching role
    /// attribute kind of the item and divided by 10 in integers, e.g. 50 * 20 / 10 = 100. The
    /// data's own power is then added.
    /// </summary>
    public int GetZhanLi()
    {
        int iZhanLi = 0;
        if (m_pItem != null && m_oData != null)
        {
            iZhanLi += m_oData.GetAttr(2) * CRoleManager.g_oZhanLiFen[m_pItem.m_iRoleAttr1] / 10;
            iZhanLi += m_oData.GetAttr(3) * CRoleManager.g_oZhanLiFen[m_pItem.m_iRoleAttr2] / 10;
            iZhanLi += m_oData.GetZhanLi();
        }
        return iZhanLi;
    }

    /// <summary>
    /// Removes the strengthening bonus first: level (attribute 1) times attribute 4 or 5, over 100.
    /// For example, attribute 2 of 120, level 10 and attribute 4 of 200 gives 120 - 20 = 100 before
    /// weighting.
    /// </summary>
    public int GetBaseZhanLi()
    {
        if( m_oData == null )
        {
            return 0;
        }
        int iZhanLi = 0;
        int iStrengthLvl = m_oData.GetAttr(1);
        iZhanLi += (m_oData.GetAttr(2) - iStrengthLvl * m_oData.GetAttr(4) / 100) * CRoleManager.g_oZhanLiFen[m_pItem.m_iRoleAttr1] / 10;
        iZhanLi += (m_oData.GetAttr(3) - iStrengthLvl * m_oData.GetAttr(5) / 100) * CRoleManager.g_oZhanLiFen[m_pItem.m_iRoleAttr2] / 10;
        return iZhanLi;
    }
    public int GetPrice( bool bOnlyBase = false )
    {        
        if( m_pItem == null || m_oData == null)
        {
            return 0;
        }
        int price = 0;
        // For types up to EIS_END with a capacity, the sell price scales by the fill percentage
        // and is capped at full: capacity 200 and attribute 0 of 50 give 25 percent. Other items
        // multiply the sell price by attribute 0.
        if(m_pItem.m_eType<=EIsType.EIS_END && m_pItem.m_iCapacity>0 )
        {
            int nP = m_oData.GetAttr(0)*100/m_pItem.m_iCapacity;
            if( nP >= 100 )
                price = m_pItem.m_iSellPrice;
            else
                price = m_pItem.m_iSellPrice*nP /100;
        }
        else
        {
            price = m_pItem.m_iSellPrice*m_oData.GetAttr(0);
        }
        if( bOnlyBase )
        {
            return price;
        }
        // Strengthened items add the item manager's strengthening cost; the id and count it
        // returns through ref are dropped.
        if( m_oData.GetAttr(1) > 0 )
        {
            int itemId = 0;
            int itemNum = 0;
            price += CGameWorld.GetItemManager().GetStrengthItemConsume(this, ref itemId, ref itemNum);
        }
        return price;
    }

    /// <summary>
    /// Returns false only when data or definition is missing; an iAddLvl below 1 shows the failure
    /// message and still returns true. For a role, its servant and equipment bonuses are taken off
    /// before the attributes change and put back afterwards, so they are recomputed from the new
    /// values.
    /// </summary>
    public bool QianghuaItem( int iAddLvl, IcRole pRole=null )
    {
        CIsData data = QueryData();
        CIsItem item = QueryItem();
        if( data == null || item == null )
            return false;
        if( iAddLvl < 1 )
        {
            IcMessageQueue.PushMessage( Language.Get("TextStrengthItemFail") );
        }
        else
        {
            // 宠物强化不会增加血上限，需要重新分配血量
            if( pRole != null )
            {
                if( pRole.m_pHoster != null && pRole.m_iHelpIndex >= 0 )
                {
                    pRole.m_pHoster.AttachOrDetachServant( false, pRole );  // 除掉宠物强化属性附加血量
                }
                pRole.GetEquipBox().PetDetachItem( this );
            }
            data.AddAttr( 1, iAddLvl );     // 强化等级增加
            // Attribute 4 and 5 act as per-level percentages: attribute 4 of 200 with 3 levels
            // adds 6 to attribute 2.
            data.AddAttr( 2, data.GetAttr(4) * iAddLvl / 100 );    // 强化物攻增加
            data.AddAttr( 3, data.GetAttr(5) * iAddLvl / 100 );    // 强化法攻增加

            if( pRole != null )
            {
                pRole.GetEquipBox().PetAttachItem( this );
                if( pRole.m_pHoster != null && pRole.m_iHelpIndex >= 0 )
                {
                    pRole.m_pHoster.AttachOrDetachServant( true, pRole );  // 附加强化属性附加宠物血量
                }

                // Keeps the fight role copy in step when the strengthened role is that role.
                if( pRole.m_iDataId == CGameWorld.FightRole().m_iDataId )
                {
                    CGameWorld.FightRole().CopyAttr( pRole );
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Wings map attribute 6 of 1, 3 and 5 or more to levels 1, 2 and 3. Other items compare
    /// m_iMingKeNum to m_iMingKeMax: full gives 3, 80 percent gives 2, 50 percent gives 1, so 7 of
    /// 10 (70) gives 1; a max of 0 gives 0.
    /// </summary>
    public int GetMingKeEffectLvl()
    {
        if( m_pItem == null )
            return 0;
        if( m_pItem.m_eType == EIsType.EIS_Wing )
        {
            int nLvl = m_oData.GetAttr(6);
            if( nLvl >= 5 )
                return 3;
            else if( nLvl >= 3 )
                return 2;
            else if( nLvl >= 1 )
                return 1;
            else 
                return 0;
        }
        int num = m_pItem.m_iMingKeMax;
        if( num == 0 )
        {
            return 0;
        }
        if( m_oData.m_iMingKeNum >= num )
        {
            return 3;
        }
        int p = m_oData.m_iMingKeNum * 100 / num;
        if( p >= 50 )
        {
            if( p >= 80 )
                return 2;
            else
                return 1;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// White and green give 1, blue gives 3, every other quality gives 5.
    /// </summary>
    public int GetMingKeNeedNum()
    {
        EIsQuality eQuality = QueryItem().m_eQLvl;
        int iMaxLvl;
        if( eQuality == EIsQuality.EIS_White || eQuality == EIsQuality.EIS_Green )
        {
            iMaxLvl = 1;
        }
        else if( eQuality == EIsQuality.EIS_Blue )
        {
            iMaxLvl = 3;
        }
        else
        {
            iMaxLvl = 5;
        }
        return iMaxLvl;
    }

    /// <summary>
    /// Float division, so 30 over 10 gives 3.0, and a zero m_iVNum1 yields infinity or NaN instead
    /// of throwing.
    /// </summary>
    public float GetCompoundNum()
    {
        float p = (float)m_oData.GetAttr(0);
        float q = (float)m_pItem.m_iVNum1;
        return (p*1.0f)/q;
    }

    /// <summary>
    /// With attribute 5 set, the two values are averaged and scaled by 100: (120 + 80) / 200 = 1.0;
    /// otherwise attribute 4 / 100.
    /// </summary>
    public float GetChengZhang()
    {
        if( m_oData.GetAttr(5) > 0 )
            return ( m_oData.GetAttr(4) + m_oData.GetAttr(5) ) / 200f;
        else
            return m_oData.GetAttr(4) / 100f;
    }

    /// <summary>
    /// Unscaled sum, so it orders items the same way GetChengZhang does when attribute 5 is set.
    /// </summary>
    public int GetChengZhangCompare()
    {
        return m_oData.GetAttr(4) + m_oData.GetAttr(5);
    }

    /// <summary>
    /// bMax forces level 3; the level picks both the color and the "MingKe_{level}" text.
    /// </summary>
    public string GetMingKeQualityString( bool bMax=false )
    {
        int iLvl = 0;
        if( bMax )
        {
            iLvl = 3;
        }
        else
        {
            iLvl = GetMingKeEffectLvl();
        }
        return IcColorDB.GetColorFormatStr(CItemDefine.GetColorByMingKeLvl(iLvl), Language.Get(string.Format("MingKe_{0}", iLvl)) );
    }

    /// <summary>
    /// The added amount goes straight onto attributes 2 and 3 as well.
    /// </summary>
    public void AddMingKe( short iAddNum )
    {
        m_oData.m_iMingKeNum += (int)iAddNum;
        m_oData.AddAttr( 2, iAddNum );
        m_oData.AddAttr( 3, iAddNum );
    }

    /// <summary>
    /// Polish items give m_iVNum0. Others use the quality's enum value q: 5q - 5 from red upward,
    /// 2q + 6 below it, so a q of 3 below red gives 12.
    /// </summary>
    public int GetPolishedExp()
    {
        if( m_pItem == null )
        {
            return 0;
        }
        if( m_pItem.m_eType == EIsType.EIS_POLISHED )
        {
            // value0 就是经验数值
            return m_pItem.m_iVNum0;
        }
        else
        {
            // 根据品质计算下
            if( m_pItem.m_eQLvl >= EIsQuality.EIS_Red )
            {
                return (-5 + (int)m_pItem.m_eQLvl * 5);
            }
            else
            {
                return (6 + (int)m_pItem.m_eQLvl * 2);
            }
        }
    }

    /// <summary>
    /// A missing definition gives 1000. Orange and red share 300, and any quality not listed gives
    /// 99999999.
    /// </summary>
    public int GetMaxPolishedExp()
    {
        if( m_pItem == null )
        {
            return 1000;
        }
        switch( m_pItem.m_eQLvl )
        {
        case EIsQuality.EIS_Green:
            return 50;
        case EIsQuality.EIS_Blue:
            return 100;
        case EIsQuality.EIS_Purple:
            return 200;
        case EIsQuality.EIS_Orange:
            return 300;
        case EIsQuality.EIS_Red:
            return 300;
        }
        return 99999999;
    }

    /// <summary>
    /// Rejects a zero step, missing data and any target outside 0..99: level 98 plus 2 is refused.
    /// A negative step lowers the level and bonuses by the same formula as QianghuaItem, with no
    /// message and no role updates.
    /// </summary>
    public bool AddStrengthLvl( int iAddLvl )
    {
        if( iAddLvl == 0 || m_oData == null )
        {
            return false;
        }
        int nLvl = m_oData.GetAttr(1);
        int nTargetLvl = nLvl + iAddLvl;
        if( nTargetLvl < 0 || nTargetLvl >= 100 )
        {
            return false;
        }
        m_oData.AddAttr( 1, iAddLvl );     // 强化等级增加
        m_oData.AddAttr( 2, m_oData.GetAttr(4) * iAddLvl / 100 );    // 强化物攻增加
        m_oData.AddAttr( 3, m_oData.GetAttr(5) * iAddLvl / 100 );    // 强化法攻增加
        return true;
    }
    /// <summary>
    /// 道具是否可融合
    /// </summary>
    /// <returns></returns>
    public bool IsCanFuse()
    {
        //等级限制
        if(QueryItem().m_iAdvanceDif<5)
            return false;
        //强化制
        if(QueryData().GetAttr(1)<50)
            return false;
        // Reached only with an m_iAdvanceDif of at least 5 and a strengthening level of at least
        // 50.
        return true;
    }

    /// <summary>
    /// Lets an instance be tested as if(obj); any non-null reference is true.
    /// </summary>
    public static implicit operator bool(CIsObject obj)
    {
        if( obj == null )
            return false;
        return true;
    }
}
/// <summary>
/// Integer range whose setter keeps Min no greater than Max.
/// </summary>
public struct CMhRange
{
    public int Min { get; set; }
    public int Max { get; set; }

    public int Random()
    {
        // Unity's integer Range excludes the maximum, so the result runs from Min to Max - 1, and
        // equal bounds give Min.
        return UnityEngine.Random.Range( Min, Max );
    }

    /// <summary>
    /// Swaps reversed bounds: Range(9, 3) stores Min 3 and Max 9.
    /// </summary>
    public void Range( int min, int max )
    {
        if( min <= max )
        {
            Min = min;
            Max = max;
        }
        else
        {
            Min = max;
            Max = min;
        }
    }
}

// 物品属性策划表的数据结构
public class CIsObjectAttr
{
    public short m_iId;         // 属性唯一编号
    public string m_szName = string.Empty;       // 属性名字
    /// <summary>
    /// Starts at 0..0 until set, so Random on it gives 0.
    /// </summary>
    public CMhRange m_iAttrNum = new CMhRange();      // 属性数值
    public string m_szDescription = string.Empty; // 属性描情况
    public short m_iLvl;        // 属性等级
    public short m_iMaxLvl;     // 属性最大等级
    public short m_iGroup;      // 属性分组
    public int m_iIndex;        // 分类ID
    public EAttrInfo m_eAttrInfo;
    public CIsObjectAttr()
    {
    }
}

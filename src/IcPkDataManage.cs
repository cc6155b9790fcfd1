using System.Collections.Generic;

/// <summary>
/// The cross-server and cross-country rankings last received.
/// </summary>
public class IcPkDataManage
{
    List<stPkData> m_oPkList = new List<stPkData>();
    int m_iMyRank;
    int m_iMyPvpRank;

    /// <summary>
    /// Asks for a ranking board (0 cross-server, 1 cross-country); iType -74 asks for the board and
    /// the main role's rank, -73 for the famous players only.
    /// </summary>
    public void SendUpdateCanPKPlayer(int iBoard, int iType)
    {
        CNet pNet = CGameWorld.GetApp().LoginNet;
        if (pNet == null)
        {
            return;
        }
        CG_CmdPacket pPacket = pNet.BeginWrite();
        if (pPacket == null)
        {
            return;
        }
        // 1102 with the request type as its sub id (like 106 for the normal boards), then the board.
        pPacket.WriteShort(1102);
        pPacket.WriteByte((sbyte)iType);
        pPacket.WriteByte((sbyte)iBoard);
        pNet.Send(pPacket);
    }

    /// <summary>
    /// A ranking board: board (byte), request type (sbyte, -74 or -73), the main role's board and
    /// arena ranks (ints), a byte count and the entries. An entry: mine flag (byte), rank, server
    /// and country server (shorts), name, combat score (int), a byte count of heroes and per hero
    /// its type and level (shorts).
    /// </summary>
    public void RaadPkInfo(CG_CmdPacket pPacket, int iPkType, int iEvent)
    {
        if (pPacket == null)
        {
            return;
        }
        int iBoard = pPacket.ReadByte();
        int iType = pPacket.ReadSByte();
        m_iMyRank = pPacket.ReadInt();
        m_iMyPvpRank = pPacket.ReadInt();
        m_oPkList.Clear();
        int iCount = pPacket.ReadByte();
        for (int i = 0; i < iCount; ++i)
        {
            stPkData pData = new stPkData();
            pData.isMy = pPacket.ReadByte();
            pData.m_iRankIndex = pPacket.ReadShort();
            pData.m_iServerIndex = pPacket.ReadShort();
            pData.m_iGuoJiaServer = pPacket.ReadShort();
            pData.m_iName = pPacket.ReadString();
            pData.m_iZhanLi = pPacket.ReadInt();
            int iHeroNum = pPacket.ReadByte();
            pData.m_iPkJiangInfo = new stPkData.stPkJiang[System.Math.Max(1, iHeroNum)];
            pData.m_iPkJiangInfo[0] = new stPkData.stPkJiang();
            for (int j = 0; j < iHeroNum; ++j)
            {
                stPkData.stPkJiang pJiang = new stPkData.stPkJiang();
                pJiang.iTypeId = pPacket.ReadShort();
                pJiang.iLvl = pPacket.ReadShort();
                pData.m_iPkJiangInfo[j] = pJiang;
            }
            m_oPkList.Add(pData);
        }
        if (IcCommonUIManager.Instance.RankingPanelManage != null)
        {
            IcCommonUIManager.Instance.RankingPanelManage.UpdateRankKuaGuoKuaFu((int)IcRankingPanelManage.Button_Type.BT_GuoZhanRank, iType, m_iMyRank, m_iMyPvpRank, m_oPkList);
        }
    }
}

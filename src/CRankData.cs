/*
 * Holds one ranking row read from a CG_CmdPacket. Each reader consumes fields in a fixed order
 * that must match its packet layout, and each sets only its own subset of fields; fields it skips
 * keep their previous values.
 */
using UnityEngine;

public class CRankData
{
	public string m_szName = string.Empty;
	public int m_iTypeId;
	public int m_iLvl;
	public int m_iExp;
	public int m_iZhanLi;
	public int m_iShiLian;
	public int m_iShengDian;
	
	public int m_iPvPWinNum;
	public string m_szGuildName = string.Empty;
	public CRankData()  : base()
	{
	}
	
	public void ReadInfo( CG_CmdPacket pPacket )
	{
		m_iTypeId    = pPacket.ReadShort();
		m_iLvl       = pPacket.ReadShort();
		m_iExp       = pPacket.ReadInt();
		m_iZhanLi    = pPacket.ReadInt();
		m_iShiLian   = pPacket.ReadInt();
		m_iShengDian = pPacket.ReadInt();
		m_szName     = pPacket.ReadString();
		m_szGuildName = pPacket.ReadString();
	}
	
	public void ReadPvpInfo(CG_CmdPacket pPacket )
	{
		// The order differs from ReadInfo because the name comes second here, so the two readers
		// cannot be swapped for the same packet.
		m_iTypeId    = pPacket.ReadShort();
		m_szName     = pPacket.ReadString();//角色名   
		m_iLvl       = pPacket.ReadShort();  //角色等级
        m_iZhanLi = pPacket.ReadInt();        //角色战力
        m_iPvPWinNum = pPacket.ReadInt();       //对战胜利次数
        m_szGuildName = pPacket.ReadString();    //国家名称
	}
}

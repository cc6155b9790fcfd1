using UnityEngine;

/// <summary>
/// Card draw after a dungeon or courage-sea fight; registered with IcCommonUIManager while
/// open.
/// </summary>
public class IcCombatSettlementUI : MonoBehaviour
{
    void Awake()
    {
        IcCommonUIManager.Instance.CombatSettlementManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.CombatSettlementManage == this)
        {
            IcCommonUIManager.Instance.CombatSettlementManage = null;
        }
    }

    public void ReadCourageCardEnd(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    public void RecvDungeonCard(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }
}

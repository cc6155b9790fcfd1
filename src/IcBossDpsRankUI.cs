using UnityEngine;

/// <summary>
/// Damage ranking of the world boss fight; registered with IcCommonUIManager while open.
/// </summary>
public class IcBossDpsRankUI : MonoBehaviour
{
    void Awake()
    {
        IcCommonUIManager.Instance.BossDpsRankUIManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.BossDpsRankUIManage == this)
        {
            IcCommonUIManager.Instance.BossDpsRankUIManage = null;
        }
    }

    public void ReadRankInfo(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    public void ReadMyDps(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }
}

using UnityEngine;

/// <summary>
/// The world map window: the land page, the stage info popup and the quick fights
/// (sweeps). Registered with IcCommonUIManager while open.
/// </summary>
public class IcWorldMapUI : MonoBehaviour
{
    public IcMapInfoUI MapInfoUI;
    public IcworldLandUI WorldLandUI;

    void Awake()
    {
        IcCommonUIManager.Instance.WorldMapUIManage = this;
    }

    void OnDestroy()
    {
        if (IcCommonUIManager.Instance != null && IcCommonUIManager.Instance.WorldMapUIManage == this)
        {
            IcCommonUIManager.Instance.WorldMapUIManage = null;
        }
    }

    public void CloseWait()
    {
        throw new System.NotImplementedException();
    }

    public void ReadQuickFight(CG_CmdPacket pPacket)
    {
        throw new System.NotImplementedException();
    }

    public void ReadMiJingSaoDang(int iMiJingId)
    {
        throw new System.NotImplementedException();
    }

    public void SetFightMiJing(int iMiJingId)
    {
        throw new System.NotImplementedException();
    }

    public void UpdateFromServer()
    {
        throw new System.NotImplementedException();
    }

    public void UpdateMapInfoUI()
    {
        throw new System.NotImplementedException();
    }
}

using UnityEngine;

/// <summary>
/// The world map window: the land page, the stage info popup, the secret realm page and the quick
/// fights (sweeps). Registered with IcCommonUIManager while open. It opens on the chapter of the
/// stage asked for (IcCommonUIManager.TaskMapId, else the main task's stage), else on the last
/// chapter open.
/// </summary>
public class IcWorldMapUI : MonoBehaviour
{
    public IcMapInfoUI MapInfoUI;
    public IcworldLandUI WorldLandUI;
    public IcMiJingUI MiJingUI;

    void Awake()
    {
        IcCommonUIManager.Instance.WorldMapUIManage = this;
    }

    void Start()
    {
        // The window holds one land page: closing the page closes the window.
        CGameWorld.GetUIDataManager().closeType = ECloseType.ECT_UIClose;
        if (MapInfoUI != null)
        {
            MapInfoUI.gameObject.SetActive(false);
        }
        if (WorldLandUI == null)
        {
            return;
        }
        int mapId = IcCommonUIManager.Instance.TaskMapId > 0 ? IcCommonUIManager.Instance.TaskMapId : IcWorldMap.instance.TaskMapId;
        int landId = IcWorldMap.instance.GetLandIdByMapId(mapId);
        if (landId == 0)
        {
            for (int id = 1; IcWorldMap.instance.IsCanOpenLand(id); id++)
            {
                landId = id;
            }
        }
        if (landId > 0)
        {
            WorldLandUI.OpenLandByDir(landId, true, mapId);
        }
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
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeWorldMap);
    }

    /// <summary>
    /// The sweep result: result code, then on success the stage, the number of sweeps, and the
    /// experience and money they gave.
    /// </summary>
    public void ReadQuickFight(CG_CmdPacket pPacket)
    {
        EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
        if (eMsg != EToClientMsg.Msg_Succes)
        {
            Language.ShowToClientMsg(eMsg);
            return;
        }
        pPacket.ReadShort();
        int count = pPacket.ReadSByte();
        int exp = pPacket.ReadInt();
        int money = pPacket.ReadInt();
        if (MapInfoUI != null)
        {
            MapInfoUI.ShowSaoDang(count, exp, money);
        }
    }

    /// <summary>
    /// A secret realm was swept: its page is drawn again.
    /// </summary>
    public void ReadMiJingSaoDang(int iMiJingId)
    {
        stMiJingData data = CGameWorld.GetRoleManager().FindMiJing(iMiJingId);
        if (MiJingUI != null && data != null)
        {
            MiJingUI.SetUpdateInfo(data);
        }
    }

    /// <summary>
    /// The server named the secret realm stage to fight next.
    /// </summary>
    public void SetFightMiJing(int iMiJingId)
    {
        if (MiJingUI != null)
        {
            MiJingUI.SetFightMijing(iMiJingId);
        }
    }

    /// <summary>
    /// A chapter chest was given: it counts as taken and the land page is drawn again.
    /// </summary>
    public void UpdateFromServer()
    {
        IcWorldMap.instance.ChapterAwardTaken();
        if (WorldLandUI != null)
        {
            WorldLandUI.UpdateFromServer();
        }
    }

    public void UpdateMapInfoUI()
    {
        if (MapInfoUI != null && MapInfoUI.gameObject.activeSelf)
        {
            MapInfoUI.Refresh();
        }
    }
}

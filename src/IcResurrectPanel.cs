using UnityEngine;

/// <summary>
/// The "resurrectpanel" window, opened when the heroes have fallen (ShowResurrePanel): revive
/// them where they fell, or leave the fight. In a dungeon it closes, and the fight window comes
/// back, once a fight hero lives again.
/// </summary>
public class IcResurrectPanel : MonoBehaviour
{
    public const string WINDOW_NAME = "resurrectpanel";

    [SerializeField]
    private GameObject m_reviveButton;
    [SerializeField]
    private GameObject m_leaveButton;

    void Start()
    {
        if (m_reviveButton != null)
        {
            UIEventListener.Get(m_reviveButton).onClick = OnTriggerReviveButton;
        }
        if (m_leaveButton != null)
        {
            UIEventListener.Get(m_leaveButton).onClick = OnTriggerLeaveButton;
        }
    }

    void Update()
    {
        CBaseMap map = CGameWorld.GetMap();
        if (map != null && map.IsClientDungeonMap() && !CGameWorld.MainRole().IsAllFightServantDead())
        {
            IcCommonUIManager.Instance.DeleteWindow(WINDOW_NAME);
            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
        }
    }

    private void OnTriggerReviveButton(GameObject go)
    {
        CGameWorld.GetSceneManager().SendResurrection(1028);
    }

    /// <summary>
    /// The fight is lost: back to the city, where the world map opens again (FightDeadChoose).
    /// </summary>
    private void OnTriggerLeaveButton(GameObject go)
    {
        IcCommonUIManager.Instance.DeleteWindow(WINDOW_NAME);
        IcCommonUIManager.Instance.FightDeadChoose = "worldmapui";
        IcCommonUIManager.Instance.FightDeadChooseEnable = true;
        CGameWorld.FightRole().OnResurrect(ERoleResurrectType.RRT_Immediately);
    }
}

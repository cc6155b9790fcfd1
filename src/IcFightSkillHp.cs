using UnityEngine;

/// <summary>
/// Healing skill button of the fight screen, with its recharge time: a tap drinks the first
/// potion of the bag; the server's healing answer (ResetAddHpTime) starts the recharge of
/// RECHARGE_TIME seconds, shown in m_time.
/// </summary>
public class IcFightSkillHp : MonoBehaviour
{
    private const float RECHARGE_TIME = 10f;

    [SerializeField] private UILabel m_time;
    [SerializeField] private UILabel m_count;

    private float m_fReadyTime = 0f;

    void Awake()
    {
        UIEventListener.Get(gameObject).onClick = OnClickHp;
    }

    void Update()
    {
        if (m_time == null)
        {
            return;
        }
        int iLeft = Mathf.CeilToInt(m_fReadyTime - Time.time);
        m_time.text = iLeft > 0 ? iLeft.ToString() : string.Empty;
    }

    /// <summary>
    /// The button is ready and shows how many potions are left.
    /// </summary>
    public void InitInfo()
    {
        m_fReadyTime = 0f;
        UpdateCount();
    }

    /// <summary>
    /// A heal was done: the recharge starts.
    /// </summary>
    public void ResetAddHpTime()
    {
        m_fReadyTime = Time.time + RECHARGE_TIME;
        UpdateCount();
    }

    private void OnClickHp(GameObject go)
    {
        if (Time.time < m_fReadyTime)
        {
            return;
        }
        CIsObject pPotion = FindPotion();
        if (pPotion == null)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Item);
            return;
        }
        CGameWorld.GetItemManager().UseItem(pPotion);
    }

    private void UpdateCount()
    {
        if (m_count == null)
        {
            return;
        }
        CIsObject pPotion = FindPotion();
        m_count.text = pPotion != null ? CGameWorld.MainRole().GetBackPack().Count(pPotion.m_pItem.m_iItemID).ToString() : "0";
    }

    private static CIsObject FindPotion()
    {
        System.Collections.Generic.List<CIsObject> potions = CGameWorld.MainRole().GetBackPack().GetItemByTheseType(null, new EIsType[] { EIsType.EIS_Potion });
        return potions.Count > 0 ? potions[0] : null;
    }
}

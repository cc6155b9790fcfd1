/*
 * Fills three fixed reward slots for one day of a daily login reward. The day label is always
 * written. The day's three award type/value pairs are then walked in order, and each recognized
 * award (an item, a hero, or money, yuanbao or tili with a positive value) goes into the next free
 * slot. Unrecognized or unresolved entries take no slot.
 */
using UnityEngine;

public class IcMeiRiDengLu : MonoBehaviour
{
    [SerializeField]
    private UILabel m_txtDay;
    [SerializeField]
    private UnityEngine.GameObject m_button;
    /// <summary>
    /// At most one slot is written per award entry, and there are three entries, so three slots are
    /// enough.
    /// </summary>
    [SerializeField]
    private IcSlot[] m_items = new IcSlot[3];

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void UpdateInfo(int iIndex, stDayAward pInfo)
    {
        // Set before the null check, so the day number appears even without award data.
        m_txtDay.text = string.Format(Language.Get("FormatDayLogin"), iIndex);
        if (pInfo == null)
            return;
        int iType = 0;
        int iValue = 0;
        // Advances only when a slot is filled, so shown awards are packed from the first slot;
        // slots past that count keep whatever they showed before.
        int iIndexSlot = 0;
        for (int i = 0; i < 3; i++ )
        {
            iType = pInfo.m_iAwardType[i];
            iValue = pInfo.m_iAwardValue[i];

            // A negative type holds an item id as its negation: type -1001 looks up item 1001, and
            // the value is the item count.
            if (iType < 0)
            {
                CIsItem pItem = CGameWorld.GetItemManager().Search(-iType);
                if (pItem != null)
                {
                    m_items[iIndexSlot].ServedObj = pItem;
                    m_items[iIndexSlot].Num = iValue;
                    m_items[iIndexSlot].Name = string.Empty;
                    iIndexSlot++;
                }
            }
            else if ((iType == (int)EAwardType.eAward_Hero) && iValue > 0)//jiangyu
            {
                // For a hero award the value is the creature template id, and no count is set on
                // the slot.
                IcRoleInfo pPartnerInfo = CGameWorld.GetRoleManager().FindCreatureTP(iValue);
                if (pPartnerInfo != null)
                {
                    m_items[iIndexSlot].ServedObj = pPartnerInfo;
                    m_items[iIndexSlot].Name = string.Empty;
                    iIndexSlot++;
                }
            }
            else if ((iType == (int)EAwardType.eAward_Money) && iValue > 0)//yinbi
            {
                m_items[iIndexSlot].SetAwardSlot(EAwardType.eAward_Money, iValue);
                iIndexSlot++;
            }
            else if ((iType == (int)EAwardType.eAward_YuanBao) && iValue > 0)//yuanbao
            {
                m_items[iIndexSlot].SetAwardSlot(EAwardType.eAward_YuanBao, iValue);
                iIndexSlot++;
            }
            else if ((iType == (int)EAwardType.eAward_TiLi) && iValue > 0)//tili
            {
                m_items[iIndexSlot].SetAwardSlot(EAwardType.eAward_TiLi, iValue);
                iIndexSlot++;
            }
        }
    }
}

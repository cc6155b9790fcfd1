/*
 * One row of a continuous-login reward list. UpdateInfo writes the day label, stores the day index
 * and award data, rebuilds up to three reward slots from a template, and marks the row as claimed
 * or sets whether its button is enabled. A click checks with the player whether the day can be
 * claimed and then sends the claim request. UpdateOnReceive redraws the row from the stored index
 * and data, for instance once a claim reply arrives.
 */
using UnityEngine;

public class IcMeiRiDengLuItem : MonoBehaviour
{
    [SerializeField]
    private UILabel m_txtDay;
    [SerializeField]
    private UnityEngine.GameObject m_items;
    [SerializeField]
    private UnityEngine.GameObject m_templateSlot;
    [SerializeField]
    private UnityEngine.GameObject m_button;
    private UIButton button;

    private stDayAward pDayAward;
    /// <summary>
    /// Set only when UpdateInfo gets non-null data; OnClickAward and UpdateOnReceive reuse it with
    /// pDayAward.
    /// </summary>
    private int dayIndex;

    private void Awake()
    {
        if (m_button != null)
        {
            UIEventListener.Get(m_button).onClick = OnClickAward;
            button = m_button.GetComponentInChildren<UIButton>();
        }
    }

    private void OnClickAward(UnityEngine.GameObject go)
    {
        if (!CGameWorld.CanClick)
            return;

        if (pDayAward != null)
        {
            IcPlayer pPlayer = CGameWorld.MainRole();
            if (pPlayer == null)
                return;
            
           // The day index is sent as an sbyte, so it must lie in -128 to 127.
           if(pPlayer.TryDayAward(dayIndex))
                IcCommonUIManager.Instance.LiBaoManage.SendGetDayAward((sbyte)dayIndex);
        }
        else
        {
            IcLog.LogError("Day award info not found.");
        }
    }


    public void UpdateOnReceive()
    {
        UpdateInfo(dayIndex, pDayAward);
    }

    public void UpdateInfo(int iIndex, stDayAward pInfo)
    {
        m_txtDay.text = string.Format(Language.Get("Day_Continuous_Login"), iIndex);
        // With null data the label is updated but the stored index, award and slots from the
        // previous call stay.
        if (pInfo == null)
            return;

        dayIndex = iIndex;
        pDayAward = pInfo;

        int iType = 0;
        int iValue = 0;
        int iIndexSlot = 0;
        UnityEngine.GameObject goSlot = null;
        IcSlot pSlot = null;
        // Old slots are removed first, so repeated calls do not pile up children.
        CUtil.DeleteAllChildren(m_items);
        for (int i = 0; i < 3; i++)
        {
            iType = pInfo.m_iAwardType[i];
            iValue = pInfo.m_iAwardValue[i];
            // A new slot is made only when the last one was used. For the entries valid, invalid,
            // valid: i=0 makes a slot at x=100 and fills it, so iIndexSlot becomes 1. i=1 makes a
            // slot at x=250, which fails and is hidden. i=2 differs from 1, so it reuses the x=250
            // slot, fills it and shows it again.
            if (i == iIndexSlot)
            {
                goSlot = CUtil.AddChild(m_items, m_templateSlot);
                if (null != goSlot)
                {
                    // The x position comes from the entry index that created the slot: 100, 250 or
                    // 400.
                    goSlot.transform.localPosition = new Vector3(100+i*150, -76, 0);
                    pSlot = goSlot.GetComponent<IcSlot>();
                } 
            }
            pSlot.SetFont(20, UILabel.Effect.Outline);
            if (pSlot.SetAwardSlot((EAwardType)iType, iValue, true))
            {
                iIndexSlot = i + 1;
                goSlot.SetActive(true);
            }
            else
            {
                goSlot.SetActive(false);
            }
        }

        IcPlayer pPlayer = CGameWorld.MainRole();
        if (pPlayer != null)
        {            
            bool bIsGot = pPlayer.IsDayAward(iIndex);
            if (bIsGot)
            {
                string szText = m_txtDay.text;
                // A claimed day gets a red "Got" marker added after the day text, and its button
                // is disabled.
                szText = string.Format("{0}({1})", szText, IcColorDB.GetColorFormatStr(Color.red, Language.Get("Got")));
                m_txtDay.text = szText;

                if (button != null)
                {
                    button.isEnabled = false;
                }
            }
            else
            {
                if (button != null)
                {
                    // An unclaimed day's button is enabled by the player's own check for this day,
                    // made without sending anything.
                    button.isEnabled = CGameWorld.MainRole().TryDayAward(iIndex, false);
                }
            }
        }
    }
}

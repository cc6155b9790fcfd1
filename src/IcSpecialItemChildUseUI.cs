/*
 * Drives one servant row in the experience-item panel. InitData binds a creature and the parent
 * panel, and UpdateServantExp shows the creature's level and how full its level bar is. While the
 * row is pressed, Update calls UseItemOnce every frame, which counts one more item and moves a
 * local preview of level and experience without touching the creature. When the press ends, the
 * stack runs out, the preview reaches the main role, or the running experience total grows too
 * large, SendUseExpForServant passes the count to the parent panel, which performs the real use.
 */
using UnityEngine;

public class IcSpecialItemChildUseUI : MonoBehaviour
{
    [SerializeField] UILabel m_name;
    [SerializeField] UILabel m_lvl;
    [SerializeField] UISlider m_slider;
    [SerializeField] GameObject m_slot;
    [SerializeField] GameObject m_templateSlot;
    [SerializeField] UILabel m_useNum;

    private string m_itemName = string.Empty;
    private CBaseCreature m_creature;
    private IcSpecialItemUseUI m_pParentUI;

    private int m_oldLvl;
    /// <summary>
    /// Preview level shown on the row; UpdateServantExp resets it to the creature's level, while
    /// Clear leaves it unchanged.
    /// </summary>
    private int m_newLvl;
    private long m_newExp;
    private int m_useCount;
    private float m_oldSlider;

    private float m_time = 0.1f;

    /// <summary>
    /// Experience added in the current batch, compared against the 2,000,000,000 limit at the end
    /// of UseItemOnce.
    /// </summary>
    private int m_useSumExp;
    /// <summary>
    /// Main role level and experience, read once at the start of each batch; the preview may not
    /// pass them.
    /// </summary>
    private int m_iMainLvl;
    private int m_iMainExp;

    public string RoleName
    {
        set
        {
            if (null != m_name)
            {
                m_name.text = value;
            }
        }
    }

    string RoleLvl
    {
        set
        {
            if (m_lvl != null)
            {
                m_lvl.text = value;
            }
        }
    }

    float RoleSlider
    {
        set
        {
            if (m_slider != null)
            {
                m_slider.sliderValue = value;
            }
        }
    }

    string UseNum
    {
        set
        {
            if (m_useNum != null)
            {
                m_useNum.text = value;
            }
        }
    }

    public void InitData(IcSpecialItemUseUI pParent, CBaseCreature creature, string qualityName)
    {
        Clear();

        // A null creature returns right after Clear, which leaves the row with no creature and no
        // parent.
        if (null == creature)
            return;

        m_creature = creature;
        m_pParentUI = pParent;

        RoleName = creature.GetName();
        UpdateServantExp();

        m_itemName = qualityName;

        // The slot area is emptied before one template copy is added, so repeated InitData calls
        // still leave a single slot.
        CUtil.DeleteAllChildren(m_slot);

        GameObject go = CUtil.AddChild(m_slot, m_templateSlot);

        IcSlot slot = go.GetComponent<IcSlot>();
        if (null != slot)
        {
            slot.ServedObj = creature;
            slot.IsEnable = false;
            slot.IsShowLvl = false;
        }
    }

    /// <summary>
    /// Also drops any pending count without sending it. Example: at level 3 with GetLevelExe(3)
    /// returning 100 and 80 experience, the label reads LV.3 and the bar is 0.8.
    /// </summary>
    public void UpdateServantExp()
    {
        if (null == m_creature)
            return;

        UseNum = string.Empty;
        m_useCount = 0;

        m_oldLvl = m_creature.GetAttr((int)IPD.LEVEL);
        m_newExp = m_creature.GetAttr((int)IPD.LEVEL_EXP);
        m_newLvl = m_oldLvl;

        RoleLvl = string.Format("LV.{0}", m_oldLvl);
        m_oldSlider = Mathf.Clamp01((float)m_newExp / (float)CGameWorld.GetRoleManager().GetLevelExe(m_oldLvl));
        RoleSlider = m_oldSlider;
    }

    void Clear()
    {
        m_pParentUI = null;
        m_creature = null;
        m_oldLvl = 0;
        m_newExp = 0;
        m_useCount = 0;
        m_oldSlider = 0f;
    }

    void UseItemOnce()
    {
        CIsObject cobj = m_pParentUI.NowObject;

        if (cobj == null)
        {
            m_pressState = false;
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatPropUseDone"), m_itemName));
            return;
        }

        // Stack amount of the item; a batch never counts more uses than this.
        int iItemNum = cobj.QueryData().GetAttr((int)RoleDefine_Attr.AMOUNT);

        if (m_useCount >= iItemNum)
        {
            IcMessageQueue.PushMessage(string.Format(Language.Get("FormatPropUseDone"), m_itemName));
            SendUseExpForServant();
            m_pParentUI.NowObject = null;
            return;
        }

        // First use of a batch: take fresh snapshots of the creature's experience and the main
        // role's level and experience, and restart the running sum.
        if (m_useCount < 1)
        {
            m_useSumExp = 0;
            m_newExp = m_creature.GetAttr((int)IPD.LEVEL_EXP);
            m_iMainLvl = CGameWorld.FightRole().GetAttr((int)IPD.LEVEL);
            m_iMainExp = CGameWorld.FightRole().GetAttr((int)IPD.LEVEL_EXP);

        }

        // Once the preview matches the main role's level and experience, the uses counted so far
        // are sent and no more are added.
        if (m_newLvl >= m_iMainLvl && m_newExp >= m_iMainExp)
        {
            IcMessageQueue.PushMessage(Language.Get("TextServantLvlErr"));
            SendUseExpForServant();
            return;
        }

        // 主角剩下的经验
        int mainLeftExp = (int)(m_iMainExp - m_newExp);
        // 每次选中道具后添加的经验
        int useOnceItemExp = cobj.QueryItem().m_iVNum0;
        if (m_newLvl == m_iMainLvl && useOnceItemExp > mainLeftExp)
        {
            // 最后一次累加道具经验,选中道具的经验大于主角剩下经验
            useOnceItemExp = mainLeftExp;
        }

        // 本次选中道具添加的经验值总和,用于判断经验值是否溢出
        m_useSumExp += useOnceItemExp;

        // Carries experience over level thresholds. Example: preview L3 with 80, item 50 and
        // GetLevelExe(3) = 100 gives 130 > 100, so 30 carries to L4; if GetLevelExe(4) = 200 the
        // loop stops and the bar shows 30/200 = 0.15. Exactly reaching a threshold does not level
        // up, and reaching the main role's level caps the carry at mainLeftExp.
        long iSelfExp = m_newExp + useOnceItemExp;
        int iUpExp = 0;
        while (true)
        {
            iUpExp = CGameWorld.GetRoleManager().GetLevelExe(m_newLvl);
            if (iSelfExp > iUpExp)
            {
                iSelfExp -= iUpExp;
                ++m_newLvl;

                if (m_newLvl >= m_iMainLvl)
                {
                    if (iSelfExp > mainLeftExp)
                    {
                        iSelfExp = mainLeftExp;
                    }
                    break;
                }
            }
            else
            {
                break;
            }
        }

        ++m_useCount;
        UseNum = string.Format("x{0}", m_useCount);

        m_newExp = iSelfExp;
        // iUpExp is the requirement last read inside the loop.
        float fSlider = Mathf.Clamp01((float)iSelfExp / (float)iUpExp);

        RoleSlider = fSlider;
        RoleLvl = string.Format("LV.{0}", m_newLvl);

        // Sends early once the batch sum passes 2,000,000,000, which keeps the int total below
        // int.MaxValue (2,147,483,647); sending also ends the press.
        if (m_useSumExp > 2000000000)
        {
            SendUseExpForServant();
        }
    }

    void OnSliderUpdate(float val)
    {
        m_oldSlider = val;
        RoleSlider = val;
    }

    private bool isEffect = false;
    private bool m_pressState = false;

    /// <summary>
    /// Each frame either counts one use while pressed or flushes the counted uses; the flush
    /// returns at once when nothing is pending.
    /// </summary>
    void Update()
    {
        if (m_pressState && !isEffect)
        {
            UseItemOnce();
        }
        else
        {
            SendUseExpForServant();
        }
    }

    /// <summary>
    /// NGUI sends OnPress(true) when the row's collider is pressed and OnPress(false) on release;
    /// Update acts on the flag next frame.
    /// </summary>
    void OnPress(bool state)
    {
        m_pressState = state;
    }

    /// <summary>
    /// 发送消息,实际进行道具使用
    /// </summary>
    void SendUseExpForServant()
    {
        // With no pending uses there is nothing to send, and the row is left as it is.
        if (m_useCount < 1)
            return;
        m_pressState = false;
        if (null != m_creature)
        {
            m_pParentUI.SendUseExpForServant(m_creature.m_iDataId, m_useCount);
        }

        // Only the counter and its label reset; the preview level and bar stay where UseItemOnce
        // left them.
        UseNum = string.Empty;
        m_useCount = 0;
    }
}

/*
 * Draws one icon slot. Assigning ServedObj redraws it from that object's kind and data.
 * SetAwardSlot either hands an item to ServedObj or draws an award kind directly, leaving the
 * served object null. The private setters (SetIcon, SetQuality, SetStars, SetLabel) hide a widget
 * when there is nothing to show, and they skip any widget that is not assigned. A click is
 * reported only while the slot is enabled, IsOnInfo holds and an object is served.
 */
using UnityEngine;

/// <summary>
/// One icon slot: shows an item, an item object, a hero template or a hero (the served object)
/// or an award kind, with its quality frame, name, count, strengthen level and stars. A click
/// reports the served object through IcCommonUIManager.OnSlotSelected while the slot is enabled.
/// </summary>
public class IcSlot : MonoBehaviour
{
    [SerializeField]
    private UISprite m_icon = null;          // 图标
    [SerializeField]
    private UISprite m_frame = null;         // 品质框
    [SerializeField]
    private UILabel m_name = null;           // 名字
    [SerializeField]
    private UILabel m_num = null;            // 数量
    [SerializeField]
    private UILabel m_lvl = null;            // 等级或强化等级
    [SerializeField]
    private UILabel m_staticLabel = null;    // 空格子时的说明
    [SerializeField]
    private UISprite[] m_stars = null;       // 星级
    [SerializeField]
    private GameObject m_effect = null;      // 品质特效
    [SerializeField]
    private UISprite m_jiangHor = null;      // 英雄定位

    private IcSlotObject m_servedObj;
    private bool m_bEnable = true;
    private bool m_bShowLvl = true;

    /// <summary>Position of the slot in its list.</summary>
    public int Index { get; set; }
    /// <summary>Whether a click shows the object's details.</summary>
    public bool IsOnInfo { get; set; }

    void Awake()
    {
        // Clicks report by default; callers turn IsOnInfo off afterwards to silence them.
        IsOnInfo = true;
    }

    void Start()
    {
        // The handler is added with +=, so any handler already on the listener still runs.
        UIEventListener.Get(gameObject).onClick += OnClickSlot;
    }

    void OnClickSlot(GameObject go)
    {
        // Award-only slots never report, because SetAwardSlot leaves the served object null.
        if (!m_bEnable || !IsOnInfo || m_servedObj == null)
        {
            return;
        }
        if (IcCommonUIManager.Instance.OnSlotSelected != null)
        {
            IcCommonUIManager.Instance.OnSlotSelected(gameObject, m_servedObj);
        }
    }

    // ------------------------------------------------------------------
    //  显示的对象
    // ------------------------------------------------------------------
    public IcSlotObject ServedObj
    {
        get { return m_servedObj; }
        set
        {
            m_servedObj = value;
            // Each assignment redraws the whole slot, even when the same object is assigned again.
            UpdateServedObj();
        }
    }

    void UpdateServedObj()
    {
        // The count, level and stars are cleared before each kind fills its own, so nothing
        // carries over from the previous object.
        SetIcon(m_servedObj != null ? m_servedObj.IconSprite : null);
        if (m_servedObj != null)
        {
            // An empty slot keeps its text.
            SetLabel(m_staticLabel, null);
        }
        SetLabel(m_num, null);
        SetLabel(m_lvl, null);
        SetStars(0);
        if (m_servedObj == null)
        {
            SetQuality(EIsQuality.EIS_White);
            return;
        }
        switch (m_servedObj.Type)
        {
            case eSlotType.Item:
                // These casts assume that Type matches the object's real class; a mismatch throws
                // InvalidCastException.
                SetQuality(((CIsItem)m_servedObj).m_eQLvl);
                break;
            case eSlotType.IsObject:
                {
                    CIsObject pObject = (CIsObject)m_servedObj;
                    CIsItem pItem = pObject.QueryItem();
                    SetQuality(pItem != null ? pItem.m_eQLvl : EIsQuality.EIS_White);
                    // Attribute 0 is the count: a count of 1 hides the label, and 5 shows "5".
                    // Attribute 1 shows as "+n" when above 0. Attribute 7 is the star count.
                    int iNum = pObject.QueryData().GetAttr(0);
                    SetLabel(m_num, iNum > 1 ? iNum.ToString() : null);
                    int iStrength = pObject.QueryData().GetAttr(1);
                    SetLabel(m_lvl, iStrength > 0 ? string.Format("+{0}", iStrength) : null);
                    SetStars(pObject.QueryData().GetAttr(7));
                }
                break;
            case eSlotType.Role:
                {
                    IcRoleInfo pInfo = (IcRoleInfo)m_servedObj;
                    // Role attribute 22 fills the level label unless IsShowLvl turned it off, and
                    // attribute 43 sets the stars.
                    SetLabel(m_lvl, m_bShowLvl ? pInfo.GetAttr(22).ToString() : null);
                    SetStars(pInfo.GetAttr(43));
                }
                break;
            case eSlotType.Hero:
                {
                    CBaseCreature pRole = (CBaseCreature)m_servedObj;
                    // A hero's level comes from IPD.LEVEL, and its star count comes from
                    // IPD.POWER.
                    SetLabel(m_lvl, m_bShowLvl ? pRole.GetAttr((int)IPD.LEVEL).ToString() : null);
                    SetStars(pRole.GetAttr((int)IPD.POWER));
                }
                break;
        }
    }

    // ------------------------------------------------------------------
    //  奖励
    // ------------------------------------------------------------------
    /// <summary>
    /// Name of an award kind.
    /// </summary>
    public static string GetAwardName(EAwardType eType)
    {
        // The award text is a format string; passing an empty argument fills its placeholder with
        // nothing.
        return string.Format(CItemDefine.GetAwardTypeString(eType), string.Empty);
    }

    static string GetAwardSprite(EAwardType eType)
    {
        switch (eType)
        {
            case EAwardType.eAward_Money:
                return "icon_032";
            case EAwardType.eAward_YuanBao:
                return "icon_016";
            case EAwardType.eAward_Feng_Stone:
                return "icon_047";
            case EAwardType.eAward_GongXian:
                return "icon_048";
            case EAwardType.eAward_RongYu:
                return "icon_037";
            case EAwardType.eAward_Courage:
                return "icon_082";
        }
        // A kind not listed above falls back to "award_" plus its number; a kind of value 7, for
        // example, gives "award_7".
        return string.Format("award_{0}", (int)eType);
    }

    /// <summary>
    /// Shows an award: a kind with its amount, or (negative kind) an item with its count; the name
    /// too with bShowName. False for nothing to show.
    /// </summary>
    public bool SetAwardSlot(EAwardType eType, int iNum, bool bShowName = false)
    {
        int iType = (int)eType;
        // A negative kind carries an item id: a kind of -1203 looks up item 1203 and draws it
        // through ServedObj, so the full object redraw runs.
        if (iType < 0)
        {
            CIsItem pItem = CGameWorld.GetItemManager().Search(-iType);
            if (pItem == null)
            {
                return false;
            }
            ServedObj = pItem;
            Num = iNum;
            if (bShowName)
            {
                Name = pItem.QualityName;
            }
            return true;
        }
        // eAward_None and anything from eAward_Max upward are rejected, and the slot is left
        // untouched.
        if (eType == EAwardType.eAward_None || iType >= (int)EAwardType.eAward_Max)
        {
            return false;
        }
        // The field is set directly rather than through ServedObj, so UpdateServedObj does not
        // overwrite the award icon; the name label is not cleared when bShowName is false.
        m_servedObj = null;
        SetIcon(GetAwardSprite(eType));
        SetQuality(EIsQuality.EIS_White);
        SetStars(0);
        SetLabel(m_lvl, null);
        // An award amount of 1 is shown here, unlike Num, which hides it.
        SetLabel(m_num, iNum > 0 ? iNum.ToString() : null);
        if (bShowName)
        {
            Name = GetAwardName(eType);
        }
        return true;
    }

    /// <summary>
    /// Shows a mail's gift: 10000-10003 stand for money, diamonds, stamina and seal stones.
    /// </summary>
    public void SetMailSlot(stMailInfo pInfo)
    {
        if (pInfo == null)
        {
            return;
        }
        switch (pInfo.m_iItemId)
        {
            case 10000:
                SetAwardSlot(EAwardType.eAward_Money, pInfo.m_iItemNum, true);
                break;
            case 10001:
                SetAwardSlot(EAwardType.eAward_YuanBao, pInfo.m_iItemNum, true);
                break;
            case 10002:
                SetAwardSlot(EAwardType.eAward_TiLi, pInfo.m_iItemNum, true);
                break;
            case 10003:
                SetAwardSlot(EAwardType.eAward_Feng_Stone, pInfo.m_iItemNum, true);
                break;
            default:
                // Other ids are negated so that SetAwardSlot takes its item branch; an id of 1203
                // becomes -1203, which looks up item 1203. Both this call and the calls above
                // ignore whether anything was shown.
                SetAwardSlot((EAwardType)(-pInfo.m_iItemId), pInfo.m_iItemNum, true);
                break;
        }
    }

    // ------------------------------------------------------------------
    //  文字
    // ------------------------------------------------------------------
    public string Name
    {
        set { SetLabel(m_name, value); }
    }

    /// <summary>
    /// Count shown when above 1.
    /// </summary>
    public int Num
    {
        // Counts of 1, 0 or less clear and hide the label.
        set { SetLabel(m_num, value > 1 ? value.ToString() : null); }
    }

    /// <summary>
    /// Count shown whatever it is, 0 included.
    /// </summary>
    public int NumZero
    {
        set { SetLabel(m_num, value.ToString()); }
    }

    public string NumStr
    {
        set { SetLabel(m_num, value); }
    }

    public int StrengthLvl
    {
        // A level of 0 or less hides the label; 3 shows "+3".
        set { SetLabel(m_lvl, value > 0 ? string.Format("+{0}", value) : null); }
    }

    /// <summary>
    /// Text shown in an empty slot.
    /// </summary>
    public string staticLable
    {
        set { SetLabel(m_staticLabel, value); }
    }

    public void SetFont(int iSize, UILabel.Effect eEffect)
    {
        // The level label is included, so its size and effect change together with the name and
        // the count.
        UILabel[] labels = new UILabel[] { m_name, m_num, m_lvl };
        for (int i = 0; i < labels.Length; ++i)
        {
            if (labels[i] != null)
            {
                labels[i].effectStyle = eEffect;
                // The label's scale is set to iSize on x and y; the font size follows from the
                // scale, not from a size property.
                labels[i].cachedTransform.localScale = new Vector3(iSize, iSize, 1f);
            }
        }
    }

    public void ShowName(bool bShow)
    {
        if (m_name != null)
        {
            m_name.gameObject.SetActive(bShow);
        }
    }

    // ------------------------------------------------------------------
    //  外观
    // ------------------------------------------------------------------
    /// <summary>
    /// Whether the slot answers clicks.
    /// </summary>
    public bool IsEnable
    {
        get { return m_bEnable; }
        set
        {
            m_bEnable = value;
            // Turning the collider off as well stops the slot from taking touches at all, while
            // m_bEnable also blocks OnClickSlot.
            BoxCollider box = GetComponent<BoxCollider>();
            if (box != null)
            {
                box.enabled = value;
            }
        }
    }

    public bool IsShowLvl
    {
        set
        {
            m_bShowLvl = value;
            // The slot is redrawn at once so the level label follows the new setting.
            UpdateServedObj();
        }
    }

    public bool ShowEffect
    {
        set
        {
            if (m_effect != null)
            {
                m_effect.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Small slot: drawn at 80 percent.
    /// </summary>
    public bool SlotScale
    {
        // This replaces the whole local scale, so it overrides any earlier SetScale.
        set { SetScale(value ? 0.8f : 1f); }
    }

    public void SetScale(float fScale)
    {
        transform.localScale = new Vector3(fScale, fScale, 1f);
    }

    public void SetRoleIconGry(bool bGray)
    {
        if (m_icon != null)
        {
            m_icon.color = bGray ? Color.gray : Color.white;
        }
    }

    public void HileStar()
    {
        SetStars(0);
    }

    /// <summary>
    /// Shows the fighting position (tank, damage, healer) of a hero.
    /// </summary>
    public void ShowJiangHor(IcRoleInfo pInfo)
    {
        if (m_jiangHor == null)
        {
            return;
        }
        if (pInfo == null)
        {
            // Passing null hides the position sprite; a hero shows the sprite "hor_" plus its
            // fight position number.
            m_jiangHor.enabled = false;
            return;
        }
        m_jiangHor.enabled = true;
        m_jiangHor.spriteName = string.Format("hor_{0}", (int)pInfo.GetFightPosition());
    }

    // ------------------------------------------------------------------
    void SetIcon(string strSprite)
    {
        if (m_icon == null)
        {
            return;
        }
        // A null or empty sprite name hides the icon and keeps the previous sprite name.
        m_icon.enabled = !string.IsNullOrEmpty(strSprite);
        if (m_icon.enabled)
        {
            m_icon.spriteName = strSprite;
        }
    }

    void SetQuality(EIsQuality eQuality)
    {
        if (m_frame != null)
        {
            // The frame sprite name is "frame_" plus the quality's number.
            m_frame.spriteName = string.Format("frame_{0}", (int)eQuality);
        }
    }

    void SetStars(int iStar)
    {
        if (m_stars == null)
        {
            return;
        }
        for (int i = 0; i < m_stars.Length; ++i)
        {
            if (m_stars[i] != null)
            {
                // The first iStar sprites are shown: 3 with five sprites lights indexes 0 to 2.
                // Zero or a negative count hides all of them, and a count above the array length
                // shows all of them.
                m_stars[i].enabled = i < iStar;
            }
        }
    }

    static void SetLabel(UILabel label, string str)
    {
        if (label == null)
        {
            return;
        }
        // Null or empty text hides the label and stores an empty string, never null.
        label.enabled = !string.IsNullOrEmpty(str);
        label.text = str ?? string.Empty;
    }
}

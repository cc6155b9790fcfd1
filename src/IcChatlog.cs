/*
 * Fills and measures one chat entry: a channel tag and sender line, the colored message, a time
 * stamp and a dividing line, with an optional voice bubble in place of the text.
 * SetRichtextContent styles the entry from a LogData according to its message type, moves the time
 * and the divider below the message, and records an id and name for later clicks. GetChatLogSize
 * then reports the entry's height, which the chat window adds to its running offset.
 * ProcessNameType stores a link type that ProcessNameIndex(int) applies: role links open role
 * info, and other links look up the item payload by index.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 聊天Panel可见后生成的信息实例类,管理Uilabel
/// </summary>
public class IcChatlog : MonoBehaviour
{
    string m_sender = string.Empty;
    string m_target = string.Empty;
    /// <summary>
    /// The role that a name click refers to: the target of the main role's own messages, or the
    /// sender of anyone else's message.
    /// </summary>
    string m_targetName = string.Empty;

    public IcRichText userName;
    public IcRichText logText;

    public UILabel time;

    public Transform dividingLine;

    /// <summary>
    /// Gap between the time label and the dividing line, also counted into the entry's height.
    /// </summary>
    float spacingDividing = 9;

    private int m_id;

    public GameObject m_VoiceRightBG;

    public UILabel m_DurationTime;

    private string mVoiceUrl;

    [SerializeField]
    private GameObject m_itemInfo;
    [SerializeField]
    private GameObject m_itemBaoWu;

    private IcChatInfoData itemChatData;

    public void SetRichtextContent(LogData data, sbyte channel)
    {
        // Cleared before the null checks, so it is reset even when the entry stays blank.
        CGameWorld.GetUIDataManager().ChatSpecialObjName = null;

        if (userName == null || logText == null || time == null)
        {
            return;
        }

        // The tag and the color come from data.m_type.
        string channelIcon = GetChatChannel((sbyte)data.m_type);

        Color mColor = GetChatColor((sbyte)data.m_type);

        m_sender = data.m_sender;
        m_target = data.m_target;
        m_id = data.m_id;

        //修改Chat显示方式 不使用标签获取 直接拆解
        logText.text = IcColorDB.GetColorFormatStr(mColor, data.m_msg);
        logText.label.mNameType = ENameType.ENT_Item;

        // The main role is recognised by name equality. Its own lines show a yellow VIP tag when
        // its VIP level is above 0. A line with a target uses a localized pattern with the target
        // wrapped in #u02#c02 markup, and that target becomes the subject of a click.
        if (m_sender == CGameWorld.MainRole().GetName())//发言人是Main Role 
        {
            int vip_level = CGameWorld.MainRole().GetVipLv(); 
            if (vip_level > 0)
            {
                if (string.IsNullOrEmpty(m_target))
                {
                    userName.text = string.Format("{0}[ffff00][VIP{1}][-]{2}", channelIcon, vip_level, m_sender);
                }
                else//role send to other role
                {
                    userName.text = string.Format("{0}[ffff00][VIP{1}][-]" + Language.Get("Text_YouTalkOne"), channelIcon, vip_level, string.Format("#u02#c02{0}/c/u", m_target));
                   
                    m_targetName = m_target;
                }
            }
            else
            {
                if (string.IsNullOrEmpty(m_target))
                {
                    userName.text = string.Format("{0}{1}", channelIcon, m_sender);
                }
                else
                {
                    userName.text = string.Format(Language.Get("Text_YouTalkTwo"), channelIcon, string.Format("#u02#c02{0}/c/u", m_target));
                   
                    m_targetName = m_target;
                }
            }
            userName.label.mNameType = ENameType.ENT_Role;
        }
        else//发言人是 dataList elements
        {
            // For anyone else, the sender is the subject of a click. The sender's name is wrapped
            // in the same markup, and lines with a target append the localized talk-with-you text.
            m_targetName = m_sender;
            int vip_level = data.m_vipLvl;
            if (vip_level > 0)
            {
                m_sender = string.Format("#u02#c02{0}/c/u",m_sender);
                if (string.IsNullOrEmpty(m_target))
                {
                    userName.text = string.Format("{0}[ffff00][VIP{1}][-]{2}", channelIcon, vip_level, m_sender);
                }
                else//rele send to main
                {
                    userName.text = string.Format("{0}[ffff00][VIP{1}][-]{2}" + Language.Get("Text_TalkWithYou"), channelIcon, vip_level, m_sender);
                }
            }
            else
            {
                if (string.IsNullOrEmpty(m_target))
                {
                    userName.text = string.Format("{0}#u02#c02{1}/c/u", channelIcon, m_sender);
                }
                else
                {
                    userName.text = string.Format("{0}#u02#c02{1}/c/u" + Language.Get("Text_TalkWithYou"), channelIcon, m_sender);
                }
            }
            userName.label.mNameType = ENameType.ENT_Role;//设置name 事件类型
        }

        // Runs after the message text is set, since it reads logText.size to push the time label
        // and the divider down.
        SetChatlogPosition(logText);//设置时间和分割线位置

        time.text = data.m_time;

        // An attached item payload replaces the message text with the payload's own message.
        itemChatData = data.m_pData;
        if (itemChatData != null)
        {
            logText.text = itemChatData.GetDataMsg();
        }

        //语音聊天
        if (data.m_msg.StartsWith("$YvIm$"))
        {
            logText.gameObject.SetActive(false);
            m_VoiceRightBG.SetActive(true);
            mVoiceUrl = data.m_msg.Replace("$YvIm$", string.Empty);

            UIEventListener.Get(m_VoiceRightBG).onClick = OnPlay;

            string[] aa = mVoiceUrl.Split('_');
            if (aa.Length > 1)
                m_DurationTime.text = string.Format("{0}\"", aa[1]);
        }
    }

    /// <summary>
    /// Hands the stored address to VoiceMsgElement for playback; an entry without an address only
    /// writes a log line.
    /// </summary>
    void OnPlay(GameObject go)
    {
        if (string.IsNullOrEmpty(mVoiceUrl))
        {
            IcLog.AddLogText("voiceUrl is null or empty");
            return;
        }
        VoiceMsgElement.Get().OnPlay(mVoiceUrl);
    }

    /// <summary>
    /// Normal, System and any unknown type share red2, matching the fallback in GetChatChannel.
    /// </summary>
    Color GetChatColor(sbyte iChannel)
    {
        Color color = Color.white;
        switch (iChannel)
        {
            case (sbyte)ChatType.CT_World:
                color = IcColorDB.golden;
                break;
            case (sbyte)ChatType.CT_Private:
                color = IcColorDB.red;
                break;
            case (sbyte)ChatType.CT_Guild:
                color = IcColorDB.green;
                break;
            case (sbyte)ChatType.CT_Team:
                color = IcColorDB.white;
                break;
            case (sbyte)ChatType.CT_Normal:
            case (sbyte)ChatType.CT_System:
            default:
                color = IcColorDB.red2;
                break;
        }
        return color;
    }

    /// <summary>
    /// Team is the only tag without a color wrapper.
    /// </summary>
    public string GetChatChannel(sbyte iChannel)
    {
        string channel = string.Empty;

        switch (iChannel)
        {
            case (sbyte)ChatType.CT_World:
                channel = IcColorDB.GetColorFormatStr(IcColorDB.golden, Language.Get("Text_ChatWorld"));
                break;
            case (sbyte)ChatType.CT_Private:
                channel = IcColorDB.GetColorFormatStr(IcColorDB.red, Language.Get("Text_ChatSiLiao"));
                break;
            case (sbyte)ChatType.CT_Guild:
                channel = IcColorDB.GetColorFormatStr(IcColorDB.green, Language.Get("Text_ChatGuild"));
                break;
            case (sbyte)ChatType.CT_Team:
                channel = Language.Get("Text_ChatDuiWu");
                break;
            case (sbyte)ChatType.CT_Normal:
            case (sbyte)ChatType.CT_System:
            default:
                channel = IcColorDB.GetColorFormatStr(IcColorDB.red2, Language.Get("Text_ChatSystem"));
                break;
        }
        return channel;
    }

    /// <summary>
    /// 重新设置Label Time 和 Dividing 的位置
    /// </summary>
    /// <param name="rich"></param>
    void SetChatlogPosition(IcRichText rich)
    {
        // Moves the time label down by the message height from wherever it is now, then places the
        // divider spacingDividing below it. With the time at -40 and a message 60 high, the time
        // goes to -100 and the divider to -109. Each call moves them again, so it runs once per
        // entry.
        Vector3 timePos = time.transform.localPosition;
        Vector3 div = dividingLine.localPosition;

        time.transform.localPosition = new Vector3(timePos.x, timePos.y - logText.size.y, timePos.z);
        dividingLine.localPosition = new Vector3(div.x, time.transform.localPosition.y - spacingDividing, div.z);
    }
    /// <summary>
    /// 获取三个Lable 和 分割线的下移距离
    /// </summary>
    /// <returns></returns>
    float GetSpacingSizeY()
    {
        // Adds the gap from the name's bottom to the text's top and the gap from the text's bottom
        // to the divider, using absolute y values. With the name at -10 and 20 high, the text at
        // -35 and 60 high, and the divider at -104, the result is 5 + 9 + 9 = 23. Missing parts
        // return 0.
        if (userName == null || logText == null || dividingLine == null)
        {
            return 0;
        }

        Vector3 pos1 = userName.transform.localPosition;
        Vector3 pos2 = logText.transform.localPosition;
        Vector3 pos3 = dividingLine.transform.localPosition;

        Vector2 bounds1 = userName.size;
        Vector2 bounds2 = logText.size;

        float space1 = Mathf.Abs(pos2.y) - Mathf.Abs(pos1.y) - bounds1.y;
        float space2 = Mathf.Abs(pos3.y) - Mathf.Abs(pos2.y) - bounds2.y;

        return space1 + space2 + spacingDividing;
    }

    /// <summary>
    /// 告诉Panel信息面板需要下移的距离
    /// </summary>
    /// <returns></returns>
    public float GetChatLogSize()
    {
        // The entry's height is the spacing plus both label heights: 23 + 20 + 60 = 103 in the
        // spacing example. A spacing of exactly 0 reports a height of 0.
        float spaceSize = GetSpacingSizeY();
        if (spaceSize == 0)
        {
            return 0;
        }
        return  spaceSize + userName.size.y + logText.size.y;
    }

    private ENameType nameType;

    /// <summary>
    /// Stores the link type that the one-argument ProcessNameIndex applies.
    /// </summary>
    private void ProcessNameType(ENameType type)
    {
        nameType = type;
    }

    private void ProcessNameIndex(int index)
    {
        ProcessNameIndex(index, nameType);
    }

    private void ProcessNameIndex(int index, ENameType type)
    {
        if (ENameType.ENT_None == type)
            return;
        // Role links build role info from m_id and m_targetName, and only when m_id is nonzero.
        if (ENameType.ENT_Role == type)
        {
            IcUIRoleInfo uIRoleInfo = new IcUIRoleInfo();
            if (m_id != 0)
            {
                uIRoleInfo.SetRole(m_id, m_targetName);
            }
        }
        else
        {
            // Other links index into the item payload's data list, and an index past the end is
            // ignored. An item object opens its info popup, a role pushes its name as a message,
            // and any other object pushes an empty text. Any exception, including one raised when
            // no payload is attached, is logged rather than thrown.
            try
            {
                List<object> list = itemChatData.GetDatalist();
                if (index < list.Count)
                {
                    object go = list[index];
                    string clickMsg = string.Empty;
                    if (go is CIsObject)
                    {
                        CIsObject item = (go as CIsObject);
                        delAddEquipItemInfo(item);
                    }
                    else if (go is IcRole)
                    {
                        clickMsg = (go as IcRole).GetName();
                    }
                    IcMessageQueue.PushMessage(clickMsg);
                }
            }
            catch (System.Exception ex)
            {
                IcLog.LogError(ex);
            }
        }
    }

    private void delAddEquipItemInfo(CIsObject item)
    {
        if (item == null)
            return;
        GameObject tgo = null;
        // Uses m_itemBaoWu for item types that CItemDefine.IsBaoWuType accepts, and m_itemInfo
        // otherwise.
        if (CItemDefine.IsBaoWuType(item.m_pItem.m_eType))
        {
            tgo = CUtil.AddChild(this.gameObject, m_itemBaoWu);
        }
        else
        {
            tgo = CUtil.AddChild(this.gameObject, m_itemInfo);
        }
        // The popup is moved under this entry's grandparent, at its origin with z -80, so it no
        // longer sits inside the entry and is not destroyed along with it.
        tgo.transform.parent = transform.parent.parent;
        tgo.transform.localPosition = new Vector3(0, 0, -80f);
        tgo.GetComponentInChildren<IcEquipItemInfoUi>().InitData(item, null, true);
    }
}

/*
 * Friend picker for inviting players to a team boss. UpdateFriendList rebuilds one IcTeamFriendUI
 * row per friend and records the boss id. Rows report check changes through the shared onCheck
 * callback, which OnSelectFriend uses to keep a duplicate-free list of selected ids. The invite
 * button sends one invite per selected id and closes the panel, and enabling the panel again
 * empties the selection.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcTeamMemberUI : MonoBehaviour
{
    [SerializeField]
    GameObject m_closeButton;           /// 关闭按钮
    [SerializeField]
    GameObject m_invitButton;           /// 邀请按钮
    [SerializeField]
    UILabel    m_tip;                   /// 提示语句
    
    /// <summary>
    /// Stays -1 until UpdateFriendList runs; while it is -1 the invite button sends nothing but
    /// still closes the panel.
    /// </summary>
    int        m_bossId = -1;    // 地图id

    /// <summary>
    /// Ids of the currently checked friends, kept free of duplicates by OnSelectFriend.
    /// </summary>
    List<int>  m_dataIdList = new List<int>();  // 选择得到

    [SerializeField]
    GameObject m_memberParent;    /// 成员父控件
    [SerializeField]
    GameObject m_memberChild;     /// 成员预制体

    [SerializeField]
    UIGrid     m_grid;

    void Start()
    {
        InitButtons();
        // Assigns rather than adds to the shared onCheck callback, replacing any handler set
        // before.
        IcCommonUIManager.Instance.onCheck = OnSelectFriend;    
    }

    void OnEnable()
    {
        // Selections from an earlier opening are dropped whenever the panel becomes active.
        m_dataIdList.Clear();        
    }

    /// <summary>
    /// 初始化按钮
    /// </summary>
    void InitButtons()
    {
        if (m_closeButton != null)
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;        
        }

        if (m_invitButton != null)
        {
            UIEventListener.Get(m_invitButton).onClick = OnTriggerInviteButton;
        }
    }

    /// <summary>
    /// 关闭按钮触发事件
    /// </summary>
    /// <param name="go"></param>
    void OnTriggerCloseButton(GameObject go)
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 邀请按钮触发事件
    /// </summary>
    void OnTriggerInviteButton(GameObject go)
    {
        // With nothing checked, a message box asks for a selection and the panel stays open.
        if (m_dataIdList.Count == 0)
        {
            IcMessageBox.PushMessage(Language.Get("TextPleaseCheckFriend"));
            return;
        }

        IcTeamManager teamManager = CGameWorld.GetTeamManager();
        if (teamManager != null && m_bossId != -1)
        {
            for (int i = 0; i < m_dataIdList.Count; i++)
            {
                // The boss id is narrowed to short for each request.
                teamManager.SendInviteFriendAddBigBoss((int)m_dataIdList[i], (short)m_bossId);
            }
        }
        OnTriggerCloseButton(null);
    }



    /// <summary>
    /// 设置提示文本
    /// </summary>
    string Tip
    {
        set
        {
            if (m_tip != null)
            {
                m_tip.text = value;
            }
        }
    }    

    /// <summary>
    /// 更新好友列表
    /// </summary>
    public void UpdateFriendList(List<IcFriendData> list, int id)
    {
        if (m_memberParent == null || m_memberChild == null)
        {
            return;
        }
        m_bossId = id;

        CUtil.DeleteAllChildren(m_memberParent);
        // list must not be null; every friend gets its own row, which also receives the boss id.
        for (int i = 0; i < list.Count; i++)
        {
            GameObject go = CUtil.AddChild(m_memberParent, m_memberChild);
            IcTeamFriendUI comp = go.GetComponent<IcTeamFriendUI>();
            if (comp != null)
            {
                comp.UpdateData(list[i], id);
            }            
        }

        if (m_grid != null)
        {
            // Reposition lays the newly added rows out in the grid.
            m_grid.Reposition();
        }
    }    
    
    /// <summary>
    /// 选择好友回调
    /// </summary>
    /// <param name="dataId">好友ID</param>
    void OnSelectFriend(int dataId, bool state)
    {
        if (state)
        {
            if (!m_dataIdList.Contains(dataId))
            {
                m_dataIdList.Add(dataId);
            }
        }
        else
        {
            if (m_dataIdList.Contains(dataId))
            {
                // Unchecking an id that was never added does nothing.
                m_dataIdList.Remove(dataId);
            }
        }   
    }
}

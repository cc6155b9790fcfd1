/*
 * Shows one chapter box for a land. SetBaoXiangData stores the land and box index, works out
 * whether the box is taken, claimable or not yet earned, sets the take button to match and builds
 * the reward slots. Pressing take asks the world map to send the claim. AwardSuccess then replays
 * the same rewards held in m_award through an IcGetAward animation and hides the panel. OnDisable
 * moves the drag panel back toward x=-150 for the next opening.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcTreasureAwardUI : MonoBehaviour {

    [SerializeField]
    private GameObject m_takeButton;

    [SerializeField]
    private GameObject m_closeButton;

    [SerializeField]
    private UILabel m_tip;

    [SerializeField]
    private BoxCollider m_takeCollider;

    [SerializeField]
    private UILabel m_takeLab;

    [SerializeField]
    private UISprite m_takeBg;

    [SerializeField]
    private GameObject m_awardParents;

    [SerializeField]
    private GameObject m_awardChild;

    [SerializeField]
    private UIGrid m_grid;

    [SerializeField]
    private UIDraggablePanel m_dragPanel;
  
    private int m_landId;
    private int m_iIndex;

    /// <summary>
    /// Box states held in m_currentState; -1 means SetBaoXiangData has not run yet, and
    /// SetButtonState ignores that value.
    /// </summary>
    private const int HAS_TAKE_INDEX = 0;
    private const int NOT_TAKE_INDEX = 1;
    private const int NOT_FINISH_INDEX = 2;

    private stChapterAward m_award;

    private int m_currentState = -1;

    private const float m_sourcePanelPosX = -150f;

	void Awake() 
    {
        // Hands the take background's atlas to the UI data manager before any SetSpritesAtlas call
        // in this panel.
        if (m_takeBg != null && m_takeBg.atlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_takeBg.atlas);
        }
    }

	
    void Start()
    {
        InitButtons();
    }

    private void InitButtons()
    {
        if ( m_takeButton != null )
        {
            UIEventListener.Get(m_takeButton).onClick = OnTriggerTakeButton;
        }

        if ( m_closeButton != null )
        {
            UIEventListener.Get(m_closeButton).onClick = OnTriggerCloseButton;
        }
    }

    private void OnTriggerTakeButton( GameObject go )
    {
        IcWorldMap.instance.SendGetChapterAward((short)m_landId, (sbyte)m_iIndex);
    }

    private void OnTriggerCloseButton( GameObject go )
    {
        gameObject.SetActive(false);
    }

    string Tip
    {
        set
        {
            if ( m_tip != null )
            {
                m_tip.text = string.Format(Language.Get("ReachCanTake"), IcColorDB.GetColorFormatStr(Color.yellow, value));
            }
        }
    }

    public void SetBaoXiangData( int landId, int iIndex )
    {
        m_landId = landId;
        m_iIndex = iIndex;

        // Order matters: a box already taken stays in HAS_TAKE even if enough stars are finished.
        // Otherwise finished stars at or above the box's required count make it claimable, for
        // example 9 finished against 9 required.
        if( IcWorldMap.instance.IsGetChapterBox(landId, iIndex) )
        {
            m_currentState = HAS_TAKE_INDEX;
        }
        else if( IcWorldMap.instance.GetFinishedStar(landId) >= IcWorldMap.instance.GetBaoXiangStarNum(landId, iIndex) )
        {
            m_currentState = NOT_TAKE_INDEX;
        }
        else
        {
            m_currentState = NOT_FINISH_INDEX;
        }

        // The tip shows the required star count in yellow inside the localised format.
        Tip = IcWorldMap.instance.GetBaoXiangStarNum(landId, iIndex).ToString();
        SetButtonState();

        SetAwardData();
    }

    string TakeLab
    {
        set
        {
            if ( m_takeLab != null )
            {
                m_takeLab.text = value;
            }
        }
    }

    Color TakeBg
    {
        set
        {
            if ( m_takeBg != null )
            {
                m_takeBg.color = value;
            }
        }
    }

    private void SetButtonState()
    {
        if (m_currentState < 0 || m_currentState > NOT_FINISH_INDEX)
        {
            return;
        }

        if (m_takeCollider == null)
        {
            return;
        }

        // Only the claimable state enables the collider; the other two states disable it and pass
        // true to SetSpritesAtlas, differing only in the label.
        switch(m_currentState)
        {
            case HAS_TAKE_INDEX:
                {
                    m_takeCollider.enabled = false;
                    CGameWorld.GetUIDataManager().SetSpritesAtlas(m_takeButton, true);
                    TakeLab = Language.Get("Got");
                    break;
                }
            case NOT_TAKE_INDEX:
                {
                    m_takeCollider.enabled = true;
                    CGameWorld.GetUIDataManager().SetSpritesAtlas(m_takeButton, false);
                    TakeLab = Language.Get("TextGet");
                    break;
                }
            default:
                {
                    m_takeCollider.enabled = false;
                    CGameWorld.GetUIDataManager().SetSpritesAtlas(m_takeButton, true);
                    TakeLab = Language.Get("TextGet");
                    break;
                }
        }
    }

    private void SetAwardData()
    {
        stChapterAward[] awardList;
        if( !IcWorldMap.instance.m_oChapterAward.TryGetValue(m_landId, out awardList) )
        {
            return;
        }
        if (m_iIndex < 0 || m_iIndex >= IcWorldMap.BAO_XIANG_COUNT)
        {
            return;
        }
        if( m_awardParents == null || m_awardChild == null )
        {
            return;
        }
        CUtil.DeleteAllChildren(m_awardParents);

        // Kept so that AwardSuccess can list the same rewards once the claim succeeds.
        stChapterAward award = awardList[m_iIndex];
        m_award = award;

        List<Transform> awardTrans = new List<Transform>();

        //金钱
        if (award.m_iMoney != 0)
        {
            GameObject go = CUtil.AddChild(m_awardParents, m_awardChild);
            IcSlot slot = go.GetComponent<IcSlot>();
            slot.SetAwardSlot(EAwardType.eAward_Money, award.m_iMoney, true);

            awardTrans.Add(go.transform);
            // Positions are recomputed after every addition so that the whole row stays centred.
            RePositionAwardList(awardTrans);
        }

        //元宝
        if (award.m_vipMoney != 0)
        {
            GameObject go = CUtil.AddChild(m_awardParents, m_awardChild);
            IcSlot slot = go.GetComponent<IcSlot>();
            slot.SetAwardSlot(EAwardType.eAward_YuanBao, award.m_vipMoney, true);

            awardTrans.Add(go.transform);
            RePositionAwardList(awardTrans);
        }


        // Item entries whose id is not found are skipped, so fewer than AWARD_COUNT item slots may
        // appear.
        for (int j = 0; j < IcWorldMap.AWARD_COUNT; ++j)
        {
            CIsItem item = CGameWorld.GetItemManager().Search(award.m_pItems[j].m_iItemId);
            if (item != null)
            {
                GameObject child = CUtil.AddChild(m_awardParents, m_awardChild);
                IcSlot icSlot = child.GetComponent<IcSlot>();
                icSlot.ServedObj = item;
                icSlot.Num = award.m_pItems[j].m_iItemNum;
                icSlot.Name = item.QualityName;

                awardTrans.Add(child.transform);
                RePositionAwardList(awardTrans);
            }
        }

        // When a grid is assigned, its Reposition runs last and lays the children out by its own
        // rules, replacing the positions set above.
        if (m_grid != null)
        {
            m_grid.Reposition();
        }
    }

    /// <summary>
    /// 重新排下坐标系
    /// </summary>
    private void RePositionAwardList(List<Transform> awardList)
    {
        // The arithmetic is in integers: with two slots the half-step 97/2 is 48, so they land at
        // -49 and 48; with three slots they land at -97, 0 and 97.
        int spcingX = 97;
        int count = awardList.Count;
        for (int i = 0; i < awardList.Count; ++i)
        {
            if ((count % 2) != 0)
            {
                awardList[i].transform.localPosition = new Vector3((i - (count / 2)) * spcingX, 0, 0);
            }
            else
            {
                awardList[i].transform.localPosition = new Vector3((i - (count / 2)) * spcingX + spcingX / 2, 0, 0);
            }
        }
    }
	
    void OnDisable()
    {
        if( m_dragPanel != null )
        {
            // The offset is measured before ResetPosition and then applied as a relative move, so
            // a panel at x=-400 is moved by 250.
            float offsetX = m_dragPanel.transform.localPosition.x;
            offsetX = m_sourcePanelPosX - offsetX;
            m_dragPanel.ResetPosition();
            m_dragPanel.MoveRelative(new Vector3(offsetX, 0, 0));
        }
    }

    public void AwardSuccess()
    {
        IcGetAward award = IcGetAward.CreateInstance();
        if (award != null)
        {
            // Indices start at 0 and follow the slot order: money, then the second currency, then
            // each found item, with the item id negated as its award type.
            int iAwardIndex = -1;
            if (m_award.m_iMoney != 0)
            {
                iAwardIndex += 1;
                award.SetAward(iAwardIndex, (int)EAwardType.eAward_Money, m_award.m_iMoney);
            }

            if (m_award.m_vipMoney != 0)
            {
                iAwardIndex += 1;
                award.SetAward(iAwardIndex,(int)EAwardType.eAward_YuanBao, m_award.m_vipMoney);
            }

            for (int j = 0; j < IcWorldMap.AWARD_COUNT; ++j)
            {
                CIsItem item = CGameWorld.GetItemManager().Search(m_award.m_pItems[j].m_iItemId);
                if (item != null)
                {
                    iAwardIndex += 1;
                    award.SetAward(iAwardIndex, -m_award.m_pItems[j].m_iItemId, m_award.m_pItems[j].m_iItemNum);
                }
            }

            award.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
        }

        gameObject.SetActive(false);
    }
}

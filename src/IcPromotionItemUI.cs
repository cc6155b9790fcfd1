/*
 * Drives one row of the promotion reward list. A row shows either an invite award of kind A,
 * filled by SetPromotionInfo, or a level award of kind B, filled by SetInfo. Each setter registers
 * the atlases and caches the take button's collider. It then spawns an item slot under
 * m_slotParent and decides whether the take button is live, greyed out or replaced by the finish
 * sprite. A click, or TakeIfCanTake from a take-all action, runs TriggerTakeButton, which rechecks
 * the same conditions before asking the promotion manager to take the award.
 */
using UnityEngine;

public class IcPromotionItemUI : MonoBehaviour
{
    [SerializeField]
    UIAtlas m_liBaoUIAtlas;

    [SerializeField]
    UIAtlas m_koUIAtlas;

    /// <summary>
    /// Filled only by CacheAtlas, so it stays null until SetInfo or SetPromotionInfo has run; the
    /// show methods, TakeIfCanTake and SetAwardBButton all need it non-null.
    /// </summary>
    BoxCollider m_takeCollider;
    [SerializeField]
    GameObject m_takeButton;

    [SerializeField]
    UILabel m_awardLvl;

    [SerializeField]
    UILabel m_awardDesc;
    

    [SerializeField]
    GameObject m_slotParent;


    [SerializeField]
    GameObject m_slotPrefab;

    //领取奖励完成
    [SerializeField]
    UISprite m_finishSprite;


    /// <summary>
    /// TriggerTakeButton takes the A branch whenever m_inviteAwardA.iId is not -1, so this B award
    /// is considered only while that id is -1.
    /// </summary>
    stInviteAwardB m_inviteAwardB = stInviteAwardB.Default;

    stInviteAwardA m_inviteAwardA = new stInviteAwardA();


    public int mID
    {
        get;
        set;
    }

    /// <summary>
    /// Both setters call this first, so m_takeCollider is cached before InitButtonShow or
    /// InitPromotionButtonShow read it.
    /// </summary>
    void CacheAtlas()
    {
        if (m_liBaoUIAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_liBaoUIAtlas);
        }

        if (m_koUIAtlas != null)
        {
            CGameWorld.GetUIDataManager().SetAtlas(m_koUIAtlas);
        }

        if ( m_takeButton != null )
        {
            m_takeCollider = m_takeButton.GetComponent<BoxCollider>();
        }
    }    

    /// <summary>
    /// Write-only; a missing label is skipped, so rows without a level or description label still
    /// fill.
    /// </summary>
    string AwardLvl
    {
        set
        {
            if (m_awardLvl != null)
            {
                m_awardLvl.text = value;
            }
        }
    }

    string AwardDesc
    {
        set
        {
            if ( m_awardDesc != null )
            {
                m_awardDesc.text = value;
            }
        }
    }



    // Use this for initialization
	void Start ()
    {
        InitButtons();
	}

    //初始化按钮响应
    void InitButtons()
    {
        if (m_takeButton != null)
        {
            // Assigning onClick replaces any earlier click handler on the button instead of adding
            // one.
            UIEventListener.Get(m_takeButton).onClick = TriggerTakeButton;
        }
    }

    /// <summary>
    /// Rechecks at click time what the show methods checked at setup, since level, binding or taken
    /// state can change while the row is open; each failed check shows a localized message instead
    /// of sending a request.
    /// </summary>
    void TriggerTakeButton(GameObject go)
    {
        if (m_inviteAwardA.iId != -1)
        {
            bool taken = CGameWorld.GetPromotionManage().IsInviteAwardATaken(m_inviteAwardA.iId);

            if (taken)
            {
                IcMessageQueue.PushMessage(Language.Get("PromotionAwardHasTaken"));
            }
            else
            {
                CGameWorld.GetPromotionManage().TakeInviteAwardA(m_inviteAwardA.iId);
            }

        }
        else if ( m_inviteAwardB.iId != 0 )
        {
            //领取B等级礼包
            int iLvl = CGameWorld.MainRole().GetLevel();
            // Example: with award iLvl 30 and role level 25, the "not reached" text is formatted
            // with 30; at level 30 or higher the check passes.
            if (  iLvl < m_inviteAwardB.iLvl )
            {
                IcMessageQueue.PushMessage( string.Format( Language.Get("PromotionAwardNotReachLvl"), m_inviteAwardB.iLvl ) );
            }
            else
            {
                //是否有推广员领取
                bool invited = CGameWorld.MainRole().m_bInvitedByPromotion;

                if ( !invited )
                {
                    IcMessageQueue.PushMessage( Language.Get("PromotionAwardNotBanding") );
                }
                else
                {
                    bool taken = CGameWorld.GetPromotionManage().IsInviteAwardBTaken( m_inviteAwardB.iIndex );

                    if ( taken )
                    {
                        IcMessageQueue.PushMessage( Language.Get("PromotionAwardHasTaken") );
                    }
                    else
                    {
                        // The taken check above is keyed by iIndex, while the take request is sent
                        // with iLvl.
                        CGameWorld.GetPromotionManage().TakeInviteAwardB( m_inviteAwardB.iLvl );
                    }
                }
                
            }
        }
    }

    // Take all: the row is taken when its take button can be pressed.
    public void TakeIfCanTake()
    {
        // Matches the state the show methods leave when the award can be taken: button active and
        // collider enabled. A row whose setter never ran has no cached collider and is never
        // taken.
        if (m_takeButton != null && m_takeButton.activeSelf && m_takeCollider != null && m_takeCollider.enabled)
        {
            TriggerTakeButton(m_takeButton);
        }
    }

    public void SetInfo( stInviteAwardB award )
    {
        CacheAtlas();


        m_inviteAwardB = award;
        // B rows store the award index here, while SetPromotionInfo stores the award id.
        mID = award.iIndex;

        AwardLvl = string.Format(Language.Get("Text_LvlGet"), award.iLvl);


        CIsItem item = CGameWorld.GetItemManager().Search(award.iId);
        if (item != null && m_slotParent != null && m_slotPrefab != null )
        {
            // Each call adds a new slot child. It is disabled, its name is cleared and it is
            // scaled to 0.7 in x and y only. The description is filled only when the item is found
            // and the slot component exists.
            GameObject goChild = CUtil.AddChild(m_slotParent, m_slotPrefab);
            IcSlot uiSlot = goChild.GetComponent<IcSlot>();
            if (uiSlot != null)
            {
                uiSlot.ServedObj = item;
                uiSlot.IsEnable = false;
                uiSlot.Name = string.Empty;
                uiSlot.transform.localScale = new Vector3(0.7f, 0.7f, 1);

                AwardDesc = item.Description;
            }
        }


        InitButtonShow();

    }


    /// <summary>
    /// The button is live only when the main role exists, was invited by a promoter, has reached
    /// iLvl and has not taken the award. A taken award swaps the button for the finish sprite and
    /// returns early. Every other case greys the sprites through SetSpritesAtlas with the inverse
    /// flag and sets the collider to match.
    /// </summary>
    void InitButtonShow()
    {
        bool enable = false;

        if (CGameWorld.MainRole() != null)
        {
            bool invited = CGameWorld.MainRole().m_bInvitedByPromotion;

            if (invited)
            {
                int iLvl = CGameWorld.MainRole().GetLevel();
                if (iLvl >= m_inviteAwardB.iLvl)
                {
                    //奖励没领取
                    if (CGameWorld.GetPromotionManage().IsInviteAwardBTaken(m_inviteAwardB.iIndex) == false)
                    {
                        enable = true;
                    }
                    else
                    {
                        // Without both the finish sprite and the button, this falls through and
                        // the button is just disabled below.
                        if (m_finishSprite != null && m_takeButton != null)
                        {
                            m_finishSprite.enabled = true;

                            m_takeButton.SetActive(false);

                            return;
                        }
                    }
                }
            }

        }




        if (m_takeButton != null && m_takeCollider != null)
        {
            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_takeButton, !enable);

            m_takeCollider.enabled = enable;
        }

    }

    //设置为已领取
    public void SetAwardBButton()
    {
        // Shows the finish sprite and hides the button; it has an effect only after a setter has
        // cached the collider.
        if (m_takeButton != null && m_takeCollider != null && m_finishSprite != null )
        {
            m_finishSprite.enabled = true;

            m_takeButton.SetActive(false);
        }
    }

    public void SetPromotionInfo( stInviteAwardA award )
    {
        CacheAtlas();

        m_inviteAwardA = award;
        mID = award.iId;

        AwardLvl = award.strContent;

        //生成物品
        CIsItem item = CGameWorld.GetItemManager().Search( award.iItemId );
        if (item != null && m_slotParent != null && m_slotPrefab != null)
        {
            GameObject goChild = CUtil.AddChild(m_slotParent, m_slotPrefab);
            IcSlot uiSlot = goChild.GetComponent<IcSlot>();
            if (uiSlot != null)
            {
                uiSlot.ServedObj = item;
                uiSlot.IsEnable = false;
                uiSlot.Name = string.Empty;

                uiSlot.transform.localScale = new Vector3(0.7f, 0.7f, 1);

                AwardDesc = item.Description;
            }
        }


        InitPromotionButtonShow();
    }

    /// <summary>
    /// A-row counterpart of InitButtonShow. A taken award shows the finish sprite; otherwise the
    /// button is live only when eFinishState is PTS_NO_TAKE. Nothing changes unless the button,
    /// collider and finish sprite are all set.
    /// </summary>
    void InitPromotionButtonShow()
    {
        if (m_takeButton != null && m_takeCollider != null && m_finishSprite != null )
        {
            if ( CGameWorld.GetPromotionManage().IsInviteAwardATaken( m_inviteAwardA.iId ) )
            {
                m_finishSprite.enabled = true;

                m_takeButton.SetActive(false);

                return;
            }

            bool enable = false;
            if ( m_inviteAwardA.eFinishState == PromotionTakeState.PTS_NO_TAKE )
            {
                enable = true;
            }

            CGameWorld.GetUIDataManager().SetSpritesAtlas(m_takeButton, !enable);

            m_takeCollider.enabled = enable;
        }

    }




}

/*
 * Shows the detail popup for one stage: the required level, progress out of the panel's stage
 * count, the map description, up to four award slots and four monster icons. UpdateInfo stores the
 * stage so that the depart button can check level and bag space before asking the panel to open
 * servant selection for it. The close button only hides the popup.
 */
using UnityEngine;

public class IcCourageSeaGuanUI : MonoBehaviour {

    [SerializeField] private GameObject m_closeButton;
    [SerializeField] private GameObject m_chuZhengButton;
    [SerializeField] private UILabel m_bossName;
    [SerializeField] private UILabel m_mapInfo;
    [SerializeField] private UILabel m_needLvl;
    [SerializeField] private UILabel m_schedule;
    [SerializeField] private GameObject m_awardParent;
    [SerializeField] private GameObject m_awardSlot;
    [SerializeField] private UISprite[] m_monsterIcons = new UISprite[4];

    private stCourageInfo m_pNowInfo;

    void Start() {
        InitButtons();
    }

    void InitButtons() {
        if (null != m_closeButton) {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }

        if (null != m_chuZhengButton) {
            UIEventListener.Get(m_chuZhengButton).onClick = TriggerChuZhengButton;
        }
    }

    void TriggerCloseButton(GameObject go) {
        this.gameObject.SetActive(false);
    }

    void TriggerChuZhengButton(GameObject go) {
        // Nothing to act on until UpdateInfo has stored a stage.
        if (null == m_pNowInfo) {
            return;
        }

        if (CGameWorld.MainRole().GetLevel() < m_pNowInfo.m_iOpenLvl) {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Lvl);
            return;
        }

       // At least one free bag slot is needed; with none, the full-bag message is shown and
       // selection is not opened.
       if (CGameWorld.MainRole().GetBackPack().GetEmptyItemCount() < 1) {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_FullBag);
            return;
        }

        IcCommonUIManager.Instance.CourageSea.ShowSelectUI(m_pNowInfo); 
    }

    /// <summary>
    /// These setters skip any label left unassigned, so a missing label just keeps its old text.
    /// </summary>
    private string BossName {
        set{
            if (null != m_bossName) {
                m_bossName.text = value;
            }
        }
    }

    private string MapInfo {
        set{
            if (null != m_mapInfo) {
                m_mapInfo.text = value;
            }
        }
    }

    private string NeedLvl {
        set{
            if (null != m_needLvl) {
                m_needLvl.text = value;
            }
        }
    }

    private string LvlSchedule {
        set{
            if (null != m_schedule) {
                m_schedule.text = value;
            }
        }
    }

    void Clear() {
        m_pNowInfo = null;
        CUtil.DeleteAllChildren(m_awardParent);
    }

    public void UpdateInfo(stCourageInfo pInfo) {
        // This returns before Clear, so a null stage or a missing award prefab leaves the previous
        // stage and its awards in place.
        if (null == m_awardParent || null == m_awardSlot || null == pInfo) {
            return;
        }

        Clear();
        m_pNowInfo = pInfo;

        int iLvl = CGameWorld.MainRole().GetLevel();
        if (iLvl >= pInfo.m_iOpenLvl) {
            // The colour tags wrap only the level number. For example, open level 30 with a main
            // role at level 25 takes the red branch.
            NeedLvl = string.Format(Language.Get("FormatNeedLvl"), string.Format("[00ff00]{0}[-]", pInfo.m_iOpenLvl));
        } else {
            NeedLvl = string.Format(Language.Get("FormatNeedLvl"), string.Format("[ff0000]{0}[-]", pInfo.m_iOpenLvl));
        }

        // Progress shows the stage id against MAX_COURAGE_NUM, for example stage 3 out of 20.
        LvlSchedule = string.Format(Language.Get("FormatJinDu"), pInfo.m_iId, IcCourageSeaPanel.MAX_COURAGE_NUM);

        IcMapSetting pSet = CGameWorld.GetSceneManager().GetMapSetting(pInfo.m_iMapId);
        if (null != pSet) {
            MapInfo = pSet.mapDesc;
        }

        IcSlot pSlot = null;
        // Award entries 0 to 3 are shown only when the type is non-zero and the value positive, so
        // the grid can hold fewer than four slots.
        for (int i = 0; i < 4; ++i) {
            if (pInfo.m_iAwardType[i] == 0) {
                continue;
            }

            if (pInfo.m_iAwardValue[i] <= 0) {
                continue;
            }

            pSlot = CUtil.AddChild(m_awardParent, m_awardSlot).GetComponent<IcSlot>();
            if (null == pSlot) {
                continue;
            }
            
            pSlot.SetAwardSlot((EAwardType)pInfo.m_iAwardType[i], pInfo.m_iAwardValue[i], true);
        }

        UIGrid pGrid = m_awardParent.GetComponent<UIGrid>();
        // Reposition runs once, after every slot has been added, so the grid lays them out
        // together.
        pGrid.Reposition();

        IcRoleInfo pRoleInfo;
        for(int i = 0; i < 4; ++i) {
            pRoleInfo = CGameWorld.GetRoleManager().FindCreatureTP(pInfo.m_iMonsterId[i]);
            if (null == pRoleInfo) {
                continue;
            }
            if (null == m_monsterIcons[i]) {
                continue;
            }

            m_monsterIcons[i].spriteName = pRoleInfo.IconSprite;
            // The fourth monster, index 3, also supplies the boss name; if it has no creature data
            // or icon sprite, the boss label keeps its previous text.
            if (i == 3) {
                BossName = pRoleInfo.GetName();
            }
        }
    }
}

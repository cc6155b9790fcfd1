/*
 * A VIP panel that shows the player's VIP level as digit sprites, the progress toward the next
 * level, and a browsable perk list for levels 0 to 15. Each enable resets the viewed level
 * m_checkLvl to the player's level, then draws the current level, the next-level progress and,
 * through SetButton, the title, left and right level digits and the perk text. The arrow buttons
 * step m_checkLvl by one and call SetButton again, which redraws everything that depends on it.
 * Button handlers are wired once in Start, while the data is refreshed on every enable.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class IcVipConfigUI : MonoBehaviour
{
    [SerializeField]
    private UnityEngine.GameObject m_chongZhiButton;
    [SerializeField]
    private UnityEngine.GameObject m_leftButton;
    [SerializeField]
    private UnityEngine.GameObject m_rightButton;
    [SerializeField]
    private UnityEngine.GameObject m_closeButton;
    
    [SerializeField]
    private UILabel m_contentLabel;
    /// <summary>
    /// Rebuilt by InitInfo and again on each SetVipInfo call.
    /// </summary>
    StringBuilder m_sb;

    [SerializeField]
    private UILabel m_myVip_fillRate;
    [SerializeField]
    private UISlider m_vip_progress;
    [SerializeField]
    private UISprite m_myVip_num0;
    [SerializeField]
    private UISprite m_myVip_num1;
    [SerializeField]
    private UILabel m_toVip_text;
    [SerializeField]
    private UnityEngine.Transform m_toVip_root;
    [SerializeField]
    private UISprite m_toVip_num0;
    [SerializeField]
    private UISprite m_toVip_num1;
    [SerializeField]
    private UISprite m_titleVip_num0;
    [SerializeField]
    private UISprite m_titleVip_num1;
    [SerializeField]
    private UISprite m_leftVip_num0;
    [SerializeField]
    private UISprite m_leftVip_num1;
    [SerializeField]
    private UISprite m_rightVip_num0;
    [SerializeField]
    private UISprite m_rightvip_num1;

    private List<string> m_contents = new List<string>();
    /// <summary>
    /// The level whose perks are shown. It starts at the player's level on each enable and moves by
    /// one per arrow click with no clamp of its own; SetButton hides the arrow at either end
    /// instead.
    /// </summary>
    private int m_checkLvl;
	// Use this for initialization
	void Start () {
        InitButtons();
	}

    void OnEnable()
    {
        // Both arrows are turned back on, since SetButton may have hidden one during the last
        // visit.
        if (m_leftButton != null)
            m_leftButton.SetActive(true);
        if (m_rightButton != null)
            m_rightButton.SetActive(true);

        InitInfo();
    }

    private void InitButtons()
    {
        if (m_chongZhiButton != null)
            UIEventListener.Get(m_chongZhiButton).onClick = TriggerChongZhiButton;
        if (m_leftButton != null)
            UIEventListener.Get(m_leftButton).onClick = TriggerLeftButton;
        if (m_rightButton != null)
            UIEventListener.Get(m_rightButton).onClick = TriggerRightButton;
        if (m_closeButton != null)
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
    }

    void TriggerChongZhiButton(UnityEngine.GameObject go)
    {
        // While the charge activity UI is not open, the click only shows a wait message.
        if (!IcOpActivityManager.IsOpenUI(EActivityUIType.EOpenChongZhi))
        {
            IcMessageQueue.PushMessage(Language.Get("TextPleaseWaitOpen"));
            return;
        }
        // The shop window is swapped for the charge window, with gotoTarget set after ShowWindow;
        // without the shop window the click only hides this panel.
        if (CGameWorld.GetUIManager().IsHasWindow("shoppanel"))
        {
            IcCommonUIManager.Instance.DeleteWindow("shoppanel");
            IcCommonUIManager.Instance.ShowWindow("chargepanel");
            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_FuLi;
        }
        else
        {
            TriggerCloseButton(null);
        }
    }
    void TriggerLeftButton(UnityEngine.GameObject go)
    {
        m_checkLvl--;
        SetButton();
    }
    void TriggerRightButton(UnityEngine.GameObject go)
    {
        m_checkLvl++;
        SetButton();
    }
    void TriggerCloseButton(UnityEngine.GameObject go)
    {
        gameObject.SetActive(false);
    }

    private void InitInfo()
    {
        m_sb = new StringBuilder();
        m_checkLvl = CGameWorld.MainRole().GetVipLv();
        SetCurVipLvl(m_checkLvl);
        UpdateNextLevel();
        SetButton();
    }

    private void SetVipInfo()
    {
        SetVipInfo(0);
    }

    private string ContentLab
    {
        set
        {
            if (m_contentLabel != null)
                m_contentLabel.text = value;
        }
    }

    /// <summary>
    /// Builds the perk text from the level's contents: the first entry becomes a header line and
    /// the rest are numbered from 1, with no newline after the last. For example, ["Title","A","B"]
    /// gives "Title\n1.\tA\n2.\tB". When GetVipContents returns false, the label keeps its old
    /// text.
    /// </summary>
    private void SetVipInfo(int vipLevel)
   {
        m_contents = new List<string>();
        m_sb = new StringBuilder();
        if (CGameWorld.GetVipConfig().GetVipContents(vipLevel, out m_contents))
        {
            for (int i = 0; i < m_contents.Count; i++)
            {
                if (i == 0)
                    m_sb.AppendFormat("{0}\n", m_contents[i]);
                else if (i == m_contents.Count - 1)
                    m_sb.AppendFormat("{0}.\t{1}", i, m_contents[i]);
                else
                    m_sb.AppendFormat("{0}.\t{1}\n", i, m_contents[i]);
            }
            if (m_sb != null)
                ContentLab = m_sb.ToString();
        }
    }

    /// <summary>
    /// Each digit property below sets a sprite's name or visibility and does nothing when that
    /// sprite is not wired in the inspector.
    /// </summary>
    private string MyVipNum0
    {
        set { if (m_myVip_num0 != null) m_myVip_num0.spriteName = value; }
    }
    private bool MyVipNum0Enable
    {
        set { if (m_myVip_num0 != null) m_myVip_num0.enabled = value; }
    }
    private string MyVipNum1
    {
        set { if (m_myVip_num1 != null) m_myVip_num1.spriteName = value; }
    }
    private bool MyVipNum1Enable
    {
        set { if (m_myVip_num1 != null) m_myVip_num1.enabled = value; }
    }

    private string ToVipNum0
    {
        set { if (m_toVip_num0 != null) m_toVip_num0.spriteName = value; }
    }

    private bool ToVipNum0Enable
    {
        set { if (m_toVip_num0 != null) m_toVip_num0.enabled = value; }
    }
    private string ToVipNum1
    {
        set { if (m_toVip_num1 != null) m_toVip_num1.spriteName = value; }
    }
    private bool ToVipNum1Enable
    {
        set { if (m_toVip_num1 != null) m_toVip_num1.enabled = value; }
    }

    private string TitleVipNum0
    {
        set { if (m_titleVip_num0 != null) m_titleVip_num0.spriteName = value; }
    }

    private bool TitleVipNum0Enable
    {
        set { if (m_titleVip_num0 != null) m_titleVip_num0.enabled = value; }
    }
    private string TitleVipNum1
    {
        set { if (m_titleVip_num1 != null) m_titleVip_num1.spriteName = value; }
    }
    private bool TitleVipNum1Enable
    {
        set { if (m_titleVip_num1 != null) m_titleVip_num1.enabled = value; }
    }

    private string LeftVipNum0
    {
        set { if (m_leftVip_num0 != null) m_leftVip_num0.spriteName = value; }
    }

    private bool LeftVipNum0Enable
    {
        set { if (m_leftVip_num0 != null) m_leftVip_num0.enabled = value; }
    }
    private string LeftVipNum1
    {
        set { if (m_leftVip_num1 != null) m_leftVip_num1.spriteName = value; }
    }
    private bool LeftVipNum1Enable
    {
        set { if (m_leftVip_num1 != null) m_leftVip_num1.enabled = value; }
    }

    private string RightVipNum0
    {
        set { if (m_rightVip_num0 != null) m_rightVip_num0.spriteName = value; }
    }

    private bool RightVipNum0Enable
    {
        set { if (m_rightVip_num0 != null) m_rightVip_num0.enabled = value; }
    }
    private string RightVipNum1
    {
        set { if (m_rightvip_num1 != null) m_rightvip_num1.spriteName = value; }
    }
    private bool RightVipNum1Enable
    {
        set { if (m_rightvip_num1 != null) m_rightvip_num1.enabled = value; }
    }

    /// <summary>
    /// For level 12 this shows sprite vipFlag_1 plus num_2 as a second digit.
    /// </summary>
    private void SetCurVipLvl(int lvl)
    {
        if (lvl < 0)
            return;
        // major is the tens digit. For lvl 7 it is 0, so the else branch shows vipFlag_7 alone and
        // hides the second sprite; negative levels leave both sprites unchanged.
        int major = lvl / 10;
        if (major > 0)
        {
            MyVipNum0Enable = true;
            MyVipNum0 = string.Format("vipFlag_{0}", major);
            MyVipNum1Enable = true;
            MyVipNum1 = string.Format("num_{0}", lvl - 10 * major);
        }
        else
        {
            MyVipNum0Enable = true;
            MyVipNum0 = string.Format("vipFlag_{0}", lvl);
            MyVipNum1Enable = false;
        }
    }

    private void UpdateNextLevel()
    {
        if (m_toVip_text == null)
            return;

        int cur = CGameWorld.MainRole().GetVipLv();
        int next = cur + 1;
        // Any level past 15 counts as the maximum. The next-level digits are hidden, the bar is
        // shown full with the max-level text, and the method returns before any next-level lookup.
        if (next > 15)
        {
            if (m_toVip_root != null)
                m_toVip_root.gameObject.SetActive(false);
            if (m_toVip_text != null)
            {
                int curVip = CGameWorld.MainRole().GetPlayerVar(4);
                if (m_myVip_fillRate != null)
                    m_myVip_fillRate.text = string.Format(Language.Get("FormatVipReachMaxLvl"), curVip);
                if (m_vip_progress != null)
                    m_vip_progress.sliderValue = 1f;
                m_toVip_text.text = Language.Get("VIP_Level_Max_1");
                return;
            }
        }
        stVipLevel info = CGameWorld.GetItemManager().GetVipPower(next);
        if (info == null)
        {
            IcLog.LogError(string.Format("Vip power data of level {0} not found.", next));
            return;
        }

        int curCharged = CGameWorld.MainRole().GetPlayerVar(4);
        // The charged amount and the target are both scaled by 10 for display. With var 4 = 30 and
        // m_iMoney = 50, the label reads "300/500", the slider is 0.6 and the amount still needed
        // is 200.
        curCharged = curCharged * 10;
        int maxToCharge = info.m_iMoney * 10;
        int toCharge = maxToCharge - curCharged;

        if (m_myVip_fillRate != null)
            m_myVip_fillRate.text = string.Format("{0}/{1}", curCharged, maxToCharge);
        if (m_vip_progress != null)
            m_vip_progress.sliderValue = (float)curCharged / (float)maxToCharge;

        int need = toCharge;
        if (m_toVip_text != null)
        {
            m_toVip_text.text = string.Format(Language.Get("VIP_Next_Charge_1"), need);
            if(m_toVip_root != null)
            {
                m_toVip_root.gameObject.SetActive(true);
                Vector3 pos = m_toVip_root.localPosition;
                // Places the digit root just past the label's rendered end, plus a 6-unit gap. A
                // label at x = -100 with relative width 5.2 and x scale 20 puts the root at -100 +
                // 104 + 6 = 10.
                pos.x = m_toVip_text.cachedTransform.localPosition.x + (m_toVip_text.relativeSize.x * m_toVip_text.cachedTransform.localScale.x);
                pos.x += 6f;
                m_toVip_root.localPosition = pos;
            }

            // The next level is split into digits: 12 shows num_1 and num_2, while 7 shows num_7
            // alone with the second sprite hidden.
            int tenth = next / 10;
            int unit = next - tenth * 10;
            if (tenth > 0)
            {
                ToVipNum0Enable = true;
                ToVipNum0 = string.Format("num_{0}", tenth);
                ToVipNum1Enable = true;
                ToVipNum1 = string.Format("num_{0}", unit);
            }
            else
            {
                ToVipNum0Enable = true;
                ToVipNum0 = string.Format("num_{0}", unit);
                ToVipNum1Enable = false;
            }
        }

    }

    private void SetButton()
    {
        int left = m_checkLvl - 1;
        int right = m_checkLvl + 1;
        // Only one end is handled per call: at level 15 the right arrow is hidden, at 0 the left
        // one is, and any other level shows both. The arrows can never be hidden together, because
        // left < 0 and right > 15 cannot both hold.
        if (right > 15)
        {
            if (m_rightButton != null)
                m_rightButton.SetActive(false);
        }
        else if (left < 0)
        {
            if (m_leftButton != null)
                m_leftButton.SetActive(false);
        }
        else
        {
            if (m_rightButton != null)
                m_rightButton.SetActive(true);
            if (m_leftButton != null)
                m_leftButton.SetActive(true);
        }

        int tenth = m_checkLvl / 10;
        int unit = m_checkLvl - tenth * 10;

        if (tenth > 0)
        {
            TitleVipNum0Enable = true;
            TitleVipNum0 = string.Format("num_{0}", tenth);
            TitleVipNum1Enable = true;
            TitleVipNum1 = string.Format("num_{0}", unit);
        }
        else
        {
            TitleVipNum0Enable = true;
            TitleVipNum0 = string.Format("num_{0}", unit);
            TitleVipNum1Enable = false;
        }

        // At m_checkLvl 0, left is -1; integer division truncates toward zero, so tenth is 0 and
        // the name becomes num_-1 on the hidden left arrow.
        tenth = left / 10;
        unit = left - tenth * 10;

        if (tenth > 0)
        {
            LeftVipNum0Enable = true;
            LeftVipNum0 = string.Format("num_{0}", tenth);
            LeftVipNum1Enable = true;
            LeftVipNum1 = string.Format("num_{0}", unit);
        }
        else
        {
            LeftVipNum0Enable = true;
            LeftVipNum0 = string.Format("num_{0}", unit);
            LeftVipNum1Enable = false;
        }

        tenth = right / 10;
        unit = right - tenth * 10;

        if (tenth > 0)
        {
            RightVipNum0Enable = true;
            RightVipNum0 = string.Format("num_{0}", tenth);
            RightVipNum1Enable = true;
            RightVipNum1 = string.Format("num_{0}", unit);
        }
        else
        {
            RightVipNum0Enable = true;
            RightVipNum0 = string.Format("num_{0}", unit);
            RightVipNum1Enable = false;
        }

        // The perk text is loaded last, for the viewed level.
        SetVipInfo(m_checkLvl);
    }
}

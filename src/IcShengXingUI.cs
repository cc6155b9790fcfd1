/*
 * Drives a star-up result panel. SetShengXingRole stores the role and its attribute text list,
 * then fills the before and after star names and the four attribute labels. It then starts a
 * coroutine that rebuilds the 3D model, reveals the stars one by one, fires the floating attribute
 * text, plays an attack animation and slides the left, right and bottom parts into place. The
 * after values come from a temporary CBaseCreature copy raised one star, so the selected role is
 * left as it is. Clicking either button destroys the panel, and destroying it refreshes the shared
 * attribute panel.
 */
using UnityEngine;
using System.Collections;

using System.Collections.Generic;

public class IcShengXingUI : MonoBehaviour
{
    private const int MAX_BUTTON_NUM = 2;       // 按钮数目
    /// <summary>
    /// Number of star sprite slots. A POWER of 4 already fills all five, which is why SetRoleAttr
    /// treats 4 and above as full.
    /// </summary>
    private const int MAX_STAR_NUM = 5;
    [SerializeField]
    private GameObject[] m_allButtons = new GameObject[MAX_BUTTON_NUM];
    /// <summary>
    /// Set by SetShengXingRole even when the role is null; every later step reads the role from
    /// here.
    /// </summary>
    private IcRole m_selRole = null;
    [SerializeField]
    private GameObject m_yanhua = null;
    [SerializeField]
    private IcModelView m_modeView = null;
    /// <summary>
    /// Type id of the model currently shown; SetRoleModeView uses it to skip rebuilding the model
    /// for the same role type.
    /// </summary>
    private int m_roleTypeId = 0;
    [SerializeField]
    private UILabel m_bJinjieName;
    [SerializeField]
    private UILabel m_aJinjieName;
    [SerializeField]
    private UISprite[] m_roleStars = new UISprite[MAX_STAR_NUM];
    [SerializeField]
    private UILabel[] m_beforAttrLable = new UILabel[4];
    [SerializeField]
    private UILabel[] m_afterAttrLabl = new UILabel[4];
    /// <summary>
    /// Seconds between star reveals and the length of each star's scale tween; it also scales the
    /// wait before the attribute effect.
    /// </summary>
    private float m_durStarTime = 0.15f;
    /// <summary>
    /// Duration of each panel slide tween.
    /// </summary>
    private float m_durTime = 0.2f;
    /// <summary>
    /// Horizontal distance between the centres of neighbouring stars, in local units.
    /// </summary>
    private int star_space = 30;
    /// <summary>
    /// Gain of the next star over the current one for each attribute slot, filled by SetRoleAttr;
    /// zero when the role is full.
    /// </summary>
    private int[] m_addAttrs = new int[4];
    private List<string> m_attrList = new List<string>();
    /// <summary>
    /// True when the role's POWER is 4 or more, so no next star is previewed.
    /// </summary>
    private bool m_iFull = false;
    private CIsItem m_matItem;
    private int m_matNeedNum;
    private int m_matHaveNum;
    [SerializeField]
    private UnityEngine.GameObject m_leftPart;
    [SerializeField]
    private UnityEngine.GameObject m_rightPart;
    [SerializeField]
    private UnityEngine.GameObject m_downPart;
    [SerializeField]
    private UISprite m_jinjieSuccess;
    
    private enum Button_Type
    {
        BT_Sure,
        BT_Close,

        BT_Max
    }
	void Start () 
    {
        InitButtons();
	}

    private void InitButtons()
    {
        for (int index = 0; index < MAX_BUTTON_NUM; ++index)
        {
            if (m_allButtons[index] != null )
            {
                // The index travels with the click, so one handler serves every button.
                UIEventListener.Get(m_allButtons[index],index).onClickIndex += OnTriggerButton;
            }
        }
    }

    void OnDestroy()
    {
        for(int index = 0;index < MAX_BUTTON_NUM ;++index)
        {
            if ( m_allButtons[index] != null )
            {
                // Removes the handler added in InitButtons before the panel goes away.
                UIEventListener.Get(m_allButtons[index], index).onClickIndex -= OnTriggerButton;
            }
        }
        // Refreshes the player info once the panel closes, but only when the attribute panel
        // exists.
        if (IcCommonUIManager.Instance.AttributePanelManage != null)
        {
            IcCommonUIManager.Instance.AttributePanelManage.RefreshPlayerInfo();
        }
        
    }

    private void OnTriggerButton(GameObject go,int index)
    {
        Button_Type bType = (Button_Type)index;
        switch(bType)
        {
            case Button_Type.BT_Sure:
                
                break;
            case Button_Type.BT_Close:
              
                break;
        }
        // Both button cases end here, so any click closes the panel.
        CUtil.Destroy(this.gameObject);
    }

    public void SetShengXingRole(IcRole role,List<string> pList)
    {
        m_selRole = role;
        // A null role is still stored, but no labels or effects are set up.
        if (role == null)
            return;
        m_attrList = pList;

        SetRoleAttr();

        // The labels are filled first, so their texts are in place before the effect sequence
        // shows them.
        StartCoroutine(SetShengXingEffect());


    }

    void Clear()
    {
        StopAllCoroutines();
        iTween.Stop();
    }

    IEnumerator SetShengXingEffect()
    {
        SetRoleModeView(m_selRole);

        if (m_yanhua != null)
        {
            CUtil.AddChild(gameObject, m_yanhua);
        }
        // The success banner stays visible until the animation wait below ends.
        JinJieSuccess = true;
        StartCoroutine(SetRoleStar());

        // Waits POWER × m_durStarTime, roughly when the last star begins. For example, POWER 2
        // gives 3 stars started at 0, 0.15 and 0.3 s, and a 0.3 s wait.
        float timeLength = m_selRole.GetAttr((int)IPD.POWER);
        yield return new WaitForSeconds(timeLength * m_durStarTime);
        SetAttrEffect();

        eAnimatorState eState = eAnimatorState.atk0;

        if (m_modeView != null)
        {
            m_modeView.PlayAnimation(eState);
        }

        // Waits for the length of the attack clip plus one extra second before hiding the banner.
        timeLength = m_selRole.GetTimeSpan(eState);

        yield return new WaitForSeconds(timeLength + 1.0f);
        JinJieSuccess = false;
        // Slides the side parts to x ±290 and the bottom part to y 0, in local space.
        iTween.MoveTo(m_leftPart, iTween.Hash("x", -290, "time", m_durTime, "islocal", true));
        iTween.MoveTo(m_rightPart, iTween.Hash("x", 290, "time", m_durTime, "islocal", true));
        iTween.MoveTo(m_downPart, iTween.Hash("y", 0, "time", m_durTime, "islocal", true));
    }

    private void SetRoleModeView(IcRole pRole)
    {
        if (m_modeView != null && pRole != null)
        {
            // Same role type as last time, so the current model is kept.
            if (m_roleTypeId == pRole.GetTypeId())
            {
                return;
            }
            m_roleTypeId = pRole.GetTypeId();
            // Destroys and recreates the display, flagging whether this role is the current fight
            // role, before pointing the view at it.
            pRole.DestroyShow();
            bool ifFight = pRole == CGameWorld.FightRole();
            pRole.CreateShow(ifFight);

            m_modeView.role = pRole;
            m_modeView.RefreshView();
        }
    }
    
    IEnumerator SetRoleStar()
    {
        if (m_selRole == null)
            yield break;

        // POWER counts from zero, so the number of stars shown is POWER + 1.
        int starNum = m_selRole.GetAttr((int)IPD.POWER) + 1;
        for (int index = 0; index < MAX_STAR_NUM; ++index)
        {
            // A missing sprite ends the reveal, and later slots are left untouched.
            if (m_roleStars[index] == null)
                yield break;
            if (index >= starNum)
            {
                m_roleStars[index].enabled = false;
                continue;
            }
            m_roleStars[index].enabled = true;

            // Centres the lit stars around x 0. With 3 stars mid is 1, giving -30, 0, 30; with 4
            // stars mid is 2 and the half-step offset gives -45, -15, 15, 45.
            if ( starNum % 2 != 0 )
            {
                int mid = starNum/2;
                m_roleStars[index].cachedTransform.localPosition = new Vector3((index - mid)*star_space,0,0);
            }
            else
            {
                int mid = starNum/2;
                m_roleStars[index].cachedTransform.localPosition = new Vector3((index - mid + 0.5f)*star_space,0,0);
            }
            
            // Each star shrinks from 100 times its size. iTween calls OnStart on this object,
            // passing the sprite, when the tween begins.
            iTween.ScaleFrom(m_roleStars[index].gameObject, iTween.Hash("scale", new Vector3(100, 100, 100), "time", m_durStarTime,
                "easetype", iTween.EaseType.easeInCubic,"onstart","OnStart","onstarttarget",gameObject,"onstartparams",m_roleStars[index]));

            // One star per interval, so the whole reveal takes about starNum × m_durStarTime.
            yield return new WaitForSeconds(m_durStarTime);
        }
    }

    /// <summary>
    /// Callback named in the ScaleFrom hash; the name must stay OnStart for iTween to find it.
    /// </summary>
    private void OnStart(UISprite sp)
    {
        sp.enabled = true;
    }



    string BJinJieName { set { if (m_bJinjieName != null) { m_bJinjieName.text = value; } } }
    string AJinjieName { set { if (m_aJinjieName != null) { m_aJinjieName.text = value; } } }

    private void SetRoleAttr()
    {
        if (m_selRole == null)
            return;
        int starCount = m_selRole.GetAttr((int)IPD.POWER);
        m_iFull = true;

        // POWER 4 means five stars, which is the cap.
        if ( starCount < 4 )
        {
            m_iFull = false;
        }
        
        // A negative POWER shows the quality name alone. Otherwise POWER 2 reads as the quality
        // name, then 3, then the localized star word.
        if ( starCount >= 0)
        {
            BJinJieName = string.Format("{0} {1}{2}", m_selRole.QualityName,starCount + 1,Language.Get("StarSingle"));
        }
        else
        {
            BJinJieName = m_selRole.QualityName;
        }
        
        
        int index = -1;
        int validAttr = 0;
        // The slots come from CRoleDefine.g_iCountAttrIndex; the after labels use the same four
        // slots.
        for (int i = 0; i < 4; ++i)
        {
            index = CRoleDefine.g_iCountAttrIndex[i];
            validAttr = m_selRole.GetValidAttr(index);
            m_beforAttrLable[i].text = validAttr.ToString();
        }

        if (!m_iFull)
        {

            // A temporary copy raised one star supplies the previewed values without touching the
            // selected role.
            CBaseCreature b = new CBaseCreature();
            b.CopyRole(m_selRole);
            b.SetStar(starCount + 1);

            AJinjieName = string.Format("{0} {1}{2}", m_selRole.QualityName, starCount + 2,Language.Get("StarSingle"));

            //for add attributes
            int temp = 0;
            for (int i = 0; i < 4; ++i)
            {
                index = CRoleDefine.g_iCountAttrIndex[i];
                validAttr = m_selRole.GetValidAttr(index);
                temp = b.GetValidAttr(index);
                // Only gains are recorded; a value that does not rise keeps the current number.
                if (temp > validAttr)
                {
                    m_addAttrs[i] = temp - validAttr;
                    m_afterAttrLabl[i].text = temp.ToString();
                }
                else
                {
                    m_afterAttrLabl[i].text = validAttr.ToString();
                }
            }
            b = null;
        }
        else
        {
            for (int i = 0; i < 4; ++i)
            {
                m_addAttrs[i] = 0;
                // At the cap, the after column and the after name mirror the before ones, and all
                // gains are zero.
                m_afterAttrLabl[i].text = m_beforAttrLable[i].text;
            }
            if (m_bJinjieName != null)
            {
                AJinjieName = m_bJinjieName.text;
            }
        }

    }

    /// <summary>
    /// Rebuilds the model and replays the star reveal, without the attribute or animation steps.
    /// </summary>
    private void SetRoleBaseInfo()
    {
        SetRoleModeView(m_selRole);

        StartCoroutine(SetRoleStar());

    }


    /// <summary>
    /// Shows or hides the success sprite when one is assigned.
    /// </summary>
    bool JinJieSuccess { set { if (m_jinjieSuccess != null) { m_jinjieSuccess.enabled = value; } } }
    //播放动画 ＆ 属性值变化
    IEnumerator SetAnimationEffect()
    {
        // Needs all three parts, otherwise nothing moves. It slides them out to ±630 and -130,
        // shows the success effects for one attack clip, then brings them back to ±310 and 0.
        if (m_leftPart == null || m_rightPart == null || m_downPart == null)
            yield break;
        iTween.MoveTo(m_leftPart, iTween.Hash("x", -630, "time", m_durTime, "islocal", true));
        iTween.MoveTo(m_rightPart, iTween.Hash("x", 630, "time", m_durTime, "islocal", true));
        iTween.MoveTo(m_downPart, iTween.Hash("y", -130, "time", m_durTime, "islocal", true));

        yield return new WaitForSeconds(m_durTime);

        JinJieSuccess = true;
        
        SetAttrEffect();

        eAnimatorState eState = eAnimatorState.atk0;
        
        if (m_modeView != null)
        {
            m_modeView.PlayAnimation(eState);
        }

        float timeLength = m_selRole.GetTimeSpan(eState);

        yield return new WaitForSeconds(timeLength );
        JinJieSuccess = false;
        iTween.MoveTo(m_leftPart, iTween.Hash("x", -310, "time", m_durTime, "islocal", true));
        iTween.MoveTo(m_rightPart, iTween.Hash("x", 310, "time", m_durTime, "islocal", true));
        iTween.MoveTo(m_downPart, iTween.Hash("y", 0, "time", m_durTime, "islocal", true));
    }

    private void SetAttrEffect()
    {
        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            // Passes the stored attribute strings, with -1 as the second argument, to the text
            // effect manager when it exists.
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(m_attrList, -1);
        }
    }
}

/*
 * Drives the hero soul-infusion panel. UpdateRole stores the selected role, then UpdateRoleInfo
 * fills the stat, cost and bonus labels and UpdateDisplay assigns a level and a state to each row
 * in a fixed pool of IcZhuHunDisplay rows. The rows live in a linked list whose order is their
 * on-screen order from the top. UpdateRoleInfo(true) floats the stat gains since the previous
 * call. ScrollDisplay plays the activation effect and, from star level (attribute 46) 2 upward,
 * slides every row up one slot and recycles the top row to the bottom. The panel keeps the last
 * seen bonus totals between calls so it can report only the increase.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;


public class IcHeroZhuHunUi : MonoBehaviour
{
    /// <summary>
    /// Used as the visible row count, as the pool size minus one in InitDisplay, and as the slot
    /// the scroll parks the recycled row in.
    /// </summary>
    public int MAX_VISIBLE_DISPLAY = 4; //同时可见的可注魂的数目
    /// <summary>
    /// Vertical step in local units between rows, and the distance one scroll moves them.
    /// </summary>
    public int DISPLAY_HEIGHT = 132;    //每个Display 的高度
    private const int ATTR_COUNT = 4;   //属性数目

    [SerializeField]
    private UISprite    m_heroPic;      //英雄头像
    [SerializeField]
    private UILabel     m_starCount;    //星魂数目
    [SerializeField]
    private UILabel     m_level;        //等级
    [SerializeField]
    private UILabel     m_name;         //名字
    [SerializeField]
    private UILabel     m_quality;      //资质
    [SerializeField]
    private UILabel     m_zhanli;       //战斗力
    [SerializeField]
    private UILabel     m_offence;      //物攻
    [SerializeField]
    private UILabel     m_hp;           //血量
    [SerializeField]
    private UILabel     m_magicDef;     //魔防
    [SerializeField]
    private UILabel     m_physicDef;    //物防

    [SerializeField]
    private UILabel     m_addOffence;   //加物攻
    [SerializeField]
    private UILabel     m_addHp;        //加血量
    [SerializeField]
    private UILabel     m_addMagicDef;  //加魔防
    [SerializeField]
    private UILabel     m_addPhysicDef; //加物防

    [SerializeField]
    private Transform   m_displayStart; //Display起始坐标
    [SerializeField]
    private IcZhuHunDisplay m_displayTemplate;  //注魂Diaplay模板
    [SerializeField]
    private GameObject      m_effectPrefab;     //特效预设
    private GameObject      m_activeEffect;     //激活注魂成功的特效
    /// <summary>
    /// Set by UpdateDisplay to the row whose level is one above the current star level.
    /// ScrollDisplay plays its effect, and it is cleared when that row is recycled to the bottom.
    /// </summary>
    private IcZhuHunDisplay m_inactiveDisplay;  //该次可注魂的Display

    /// <summary>
    /// Per-attribute gain since the previous UpdateRoleInfo, in the order hp, defence, magic
    /// defence, attack that UpdateRoleInfo builds.
    /// </summary>
    private int[] m_addAttrs = new int[ATTR_COUNT];     //上升属性值
    /// <summary>
    /// Bonus totals from the last call, the baseline that the next gain is measured against.
    /// </summary>
    private int[] m_befAttrs = new int[ATTR_COUNT];     //上升前的属性值
    /// <summary>
    /// Attribute IDs for each index of the two arrays above. Index 0 (the hp bonus) is labelled
    /// with attribute 1 and index 3 (the attack bonus) with attribute 20, the same IDs
    /// UpdateRoleInfo uses for those labels.
    /// </summary>
    private int[] m_indexToAttr = new int[] { 1, 4, 5, 20 }; //属性名字和属性值对应时 数组

    LinkedList<IcZhuHunDisplay> m_displays;     //固定的注魂项
    IcRole m_selectRole;                        //选择的当前英雄 非卡片
	IcHeroUiManage m_pHeroManage;

    [SerializeField]
    private UILabel     m_nowDebris;    //碎片数量
    [SerializeField]
    private UILabel     m_succeedRate;  //成功率
    [SerializeField]
    private UILabel     m_failCount;    //失败次数
    [SerializeField]
    private GameObject  m_noCanZhuHun;  //还不存在的注魂

    /// <summary>
    /// Elapsed scroll time, kept in a field and reset to 0 only when ScrollCoroutine runs to its
    /// end.
    /// </summary>
    float   m_ScrollTime;           //滚动剩余时间

    /// <summary>
    /// Fills the debris count and the failure counter shown out of 10. With 10 or more recorded
    /// failures the rate shows 100; otherwise it comes from the affect manager for the current star
    /// level. The not-yet-available marker is shown while attribute 43 is below 4.
    /// </summary>
    private void UpdateHaveInfo()
    {
        m_nowDebris.text = CGameWorld.GetDebrisManage().GetDebrisCount(m_selectRole.GetRoleInfo().GetNeedDebrisTypeId()).ToString();
        m_failCount.text = string.Format("{0}/{1}", m_selectRole.m_iZhuHunFail, 10);

        int iSuccessRate = 0;
        if (m_selectRole.m_iZhuHunFail >= 10)
        {
            iSuccessRate = 100;
        }
        else
        {
            int iStarLvl = m_selectRole.GetAttr(46);
            iSuccessRate = CGameWorld.GetAffectManger().GetZhuHunSucceedRate(iStarLvl);
        }

        m_succeedRate.text = string.Format("{0} %", iSuccessRate);

        int iStarAttr = m_selectRole.GetAttr(43);

        m_noCanZhuHun.SetActive(iStarAttr < 4);
    }

    //当一张新的英雄卡片点击时，刷新所有资源
    public void UpdateRole(IcRole pRole)
    {
        if (pRole == null)
        {
            return;
        }

        // A null role is ignored, leaving the previous hero on screen. Info is refreshed with
        // false so the bonus baseline is reset to the new hero instead of showing a gain.
        m_selectRole = pRole;

        UpdateRoleInfo(false);
        UpdateDisplay();
    }

    /// <summary>
    /// 刷新选择英雄的信息
    /// </summary>
    /// <param name="isAddZhuHun">增加星魂</param>
    public void UpdateRoleInfo(bool isAddZhuHun)
    {
        UpdateHaveInfo();

        if (m_heroPic != null && m_selectRole != null)
        {
            m_heroPic.spriteName = m_selectRole.IconSprite;
        }

        // One builder is reused for every label by clearing Length before each use. Each label is
        // skipped when unassigned, and the ternaries fall back to 0 when no role is stored.
        StringBuilder sbTemp = new StringBuilder(32);
        if (m_starCount != null)
        {
            sbTemp.Append("x");
            // The star count comes from the main role's saved attribute 4, not from the selected
            // hero.
            sbTemp.Append(m_selectRole != null ? CGameWorld.MainRole().GetSaveAttr(4) : 0);
            m_starCount.text = sbTemp.ToString();
        }

        if (m_level != null)
        {
            sbTemp.Length = 0;
            sbTemp.Append(Language.Get("ROLE_ATTR_22")).Append(": ");
            sbTemp.Append(m_selectRole != null ? m_selectRole.GetAttr(22) : 0);
            m_level.text = sbTemp.ToString();
        }

        if (m_name != null)
        {
            sbTemp.Length = 0;
            sbTemp.Append(Language.Get("ROLE_ATTR_26")).Append(": ");
            sbTemp.Append(m_selectRole != null ? m_selectRole.GetName() : "0");
            m_name.text = sbTemp.ToString();
        }

        if (m_quality != null)
        {
            sbTemp.Length = 0;
            sbTemp.Append(Language.Get("Quality")).Append(": + ");
            sbTemp.Append(m_selectRole != null ? m_selectRole.GetShowQuality() : 0);
            m_quality.text = sbTemp.ToString();
        }                
        
		if (m_zhanli != null)
		{
			sbTemp.Length = 0;
			sbTemp.Append(": ");
			sbTemp.Append(m_selectRole != null ? m_selectRole.GetZhanLi() : 0);
			m_zhanli.text = sbTemp.ToString();
		}

        if (m_offence != null)
        {
            sbTemp.Length = 0;
            sbTemp.Append(CRoleDefine.GetRoleAttrString(20)).Append(": ");
            sbTemp.Append(m_selectRole != null ? m_selectRole.GetValidAttr(20) : 0);
            m_offence.text = sbTemp.ToString();
        }

        if (m_hp != null)
        {
            sbTemp.Length = 0;
            sbTemp.Append(CRoleDefine.GetRoleAttrString(1)).Append(": ");
            sbTemp.Append(m_selectRole != null ? m_selectRole.GetValidAttr(1) : 0);
            m_hp.text = sbTemp.ToString();
        }

        if (m_magicDef != null)
        {
            sbTemp.Length = 0;
            sbTemp.Append(CRoleDefine.GetRoleAttrString(5)).Append(": ");
            sbTemp.Append(m_selectRole != null ? m_selectRole.GetValidAttr(5) : 0);
            m_magicDef.text = sbTemp.ToString();
        }

        if (m_physicDef != null)
        {
            sbTemp.Length = 0;
            sbTemp.Append(CRoleDefine.GetRoleAttrString(4)).Append(": ");
            sbTemp.Append(m_selectRole != null ? m_selectRole.GetValidAttr(4) : 0);
            m_physicDef.text = sbTemp.ToString();
        }

        // p is the bonus entry for attribute 26 (iMetier) at the current star level. It stays null
        // when there is no role or no entry, and the bonus labels below then show +0.
        stAffect p = null;
        if (m_selectRole != null)
        {
            int iMetier = m_selectRole.GetAttr(26);
            int iStarLvl = m_selectRole.GetAttr(46);
            p = CGameWorld.GetAffectManger().GetZhuHunAffect(iMetier, iStarLvl);
        }

        if (m_addOffence != null)
        {
            sbTemp.Length = 0;
            sbTemp.Append(CRoleDefine.GetRoleAttrString(20)).Append(": [00FF00]+");
            sbTemp.Append(p != null ? p.iAttackAugm : 0);
            m_addOffence.text = sbTemp.ToString();
        }

        if (m_addHp != null)
        {
            sbTemp.Length = 0;
            sbTemp.Append(CRoleDefine.GetRoleAttrString(1)).Append(": [00FF00]+");
            sbTemp.Append(p != null ? p.iHpAugm : 0);
            m_addHp.text = sbTemp.ToString();
        }

        if (m_addMagicDef != null)
        {
            sbTemp.Length = 0;
            sbTemp.Append(CRoleDefine.GetRoleAttrString(5)).Append(": [00FF00]+");
            sbTemp.Append(p != null ? p.iMagicDefen : 0);
            m_addMagicDef.text = sbTemp.ToString();
        }

        if (m_addPhysicDef != null)
        {
            sbTemp.Length = 0;
            sbTemp.Append(CRoleDefine.GetRoleAttrString(4)).Append(": [00FF00]+");
            sbTemp.Append(p != null ? p.iDefAugm : 0);
            m_addPhysicDef.text = sbTemp.ToString();
        }

        // Without an entry the baseline arrays keep their old values, so the next gain is measured
        // against the last hero or level that had one.
        if (p == null)
        {
            return;
        }

        // Order must match m_indexToAttr: iHpAugm, iDefAugm, iMagicDefen, iAttackAugm.
        int[] attrs = new int[] { p.iHpAugm, p.iDefAugm, p.iMagicDefen, p.iAttackAugm };
        for (int i = 0; i < ATTR_COUNT; i++)
        {
            // false stores the totals as both gain and baseline, so switching heroes produces no
            // floating gain.
            if (!isAddZhuHun)
            {
                m_addAttrs[i] = attrs[i];
                m_befAttrs[i] = attrs[i];
            }
            else
            {
                // Only a rise counts. For example, an hp bonus going from 100 to 130 stores a gain
                // of 30 and moves the baseline to 130, while an unchanged or lower value records 0
                // and keeps the old baseline.
                if (attrs[i] > m_befAttrs[i])
                {
                    m_addAttrs[i] = attrs[i] - m_befAttrs[i];
                    m_befAttrs[i] = attrs[i];
                }
                else
                {
                    m_addAttrs[i] = 0;
                }
            }
        }

        if (isAddZhuHun)
        {
            SetAttrEffect();
        }
    }

    /// <summary>
    /// Builds one green line per attribute whose gain is above zero and hands the list to the
    /// shared text effect manager. With no gains, an empty list is still passed.
    /// </summary>
    void SetAttrEffect()
    {
        int iAttr = 0;
        List<string> eftMsgs = new List<string>();
        for (int i = 0; i < ATTR_COUNT; i++)
        {
            iAttr = m_indexToAttr[i];

            if (m_addAttrs[i] > 0)
            {
                eftMsgs.Add(string.Format("[00ff00]{0}: +{1}[-]", CRoleDefine.GetRoleAttrString(iAttr), m_addAttrs[i]));
            }
        }

        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetEffect(eftMsgs);
        }
    }

    //当切换英雄或者星魂技能被激活，领悟成功，更新等级
    public void UpdateDisplay(bool updateLvl = true)
    {
        //初始化
        if (m_displays == null)
        {
            // Builds the row pool on first use. If the template or start transform is missing, the
            // pool stays null and building is retried on the next call.
            InitDisplay();
        }

        if (m_selectRole == null)
        {
            return;
        }

        //刷新数据
        int iSelectStarLvl = m_selectRole.GetAttr(46);
        // Rows hold consecutive levels starting at max(star level, 1). With star level 3 and five
        // rows the levels are 3 to 7: 3 is Activated, 4 becomes the one InActivated row, and 5 to
        // 7 are Locked. At star level 0 the first row is level 1 and is InActivated.
        int iZhuHunLvl = iSelectStarLvl < 1 ? 1 : iSelectStarLvl;
        LinkedListNode<IcZhuHunDisplay> linkNode = m_displays.First;
        int lvlStart = 0;
        while (linkNode != null)
        {
            IcZhuHunDisplay display = linkNode.Value;
            if (display != null)
            {
                display.role = m_selectRole;

                // With updateLvl false, only the role reference is refreshed; levels, states and
                // labels are left as they are.
                if (updateLvl)
                {
                    display.level = lvlStart + iZhuHunLvl;
                    // The checks run in this order, so a level at or below the star level is
                    // Activated even above 90, and other rows past 90 are Unopened rather than
                    // Locked.
                    if (display.level <= iSelectStarLvl)
                    {
                        display.status = eDisplayStatus.Activated;
                    }
                    else if (display.level > 90)
                    {
                        display.status = eDisplayStatus.Unopened;
                    }
                    else if (display.level == iSelectStarLvl + 1)
                    {
                        m_inactiveDisplay = display;
                        display.status = eDisplayStatus.InActivated;
                    }
                    else
                    {
                        display.status = eDisplayStatus.Locked;
                    }

                    display.UpdateInfo();
                }
            }
            linkNode = linkNode.Next;
            lvlStart += 1;
        }    
    }

    //滚动
    public void ScrollDisplay()
    {
        if (m_selectRole == null)
        {
            return;
        }

        //停止滚动协程
        StopAllCoroutines();

        //激活星魂的特效
        if (m_inactiveDisplay != null)
        {
            // StopAllCoroutines above also ends any running effect or scroll. The new effect
            // attaches to the row UpdateDisplay last marked InActivated.
            StartCoroutine(EffectCoroutine(m_inactiveDisplay.m_activeEffect));
        }

        //取星魂等级
        int iStarLvl = m_selectRole.GetAttr(46);

        //等于1时，直接刷新数据
        if (iStarLvl < 2)
        {
            // Below star level 2 the rows are re-levelled in place without scrolling. Because the
            // first row's level is max(star level, 1), levels 0 and 1 both start the list at 1, so
            // nothing shifts.
            UpdateDisplay(true);
            return;
        }

        //滚动
        StartCoroutine(ScrollCoroutine(0.5f));
    }

    /// <summary>
    /// Puts each row back on its slot, row i at -i × DISPLAY_HEIGHT, the same layout InitDisplay
    /// creates.
    /// </summary>
    private void ResetDisplayPos()
    {
        if (m_displays != null)
        {
            LinkedListNode<IcZhuHunDisplay> linkNode = m_displays.First;
            int i = 0;
            while (linkNode != null)
            {
                IcZhuHunDisplay display = linkNode.Value;
                if (display != null)
                {
                    display.cachedTransform.localPosition = new Vector3(0, -1 * i * DISPLAY_HEIGHT, 0);

                }
                linkNode = linkNode.Next;
                ++i;
            }
        }
    }

    /// <summary>
    /// 实现注魂滚动动画
    /// </summary>
    /// <param name="duration">动画滚动的时间</param>
    /// <returns></returns>
    IEnumerator ScrollCoroutine(float duration)
    {
        if (m_displays == null)
        {
            yield break;
        }
        LinkedListNode<IcZhuHunDisplay> linkNode = null;

        //帧动画
        if (duration > float.Epsilon)
        {
            // halfAc = DISPLAY_HEIGHT / duration², so the offset H - halfAc·(duration - elapsed)²
            // rises from 0 to H and slows near the end. With H 132 and 0.5 s, halfAc is 528, and
            // at 0.25 s the rows have moved 99 units.
            float halfAc = DISPLAY_HEIGHT / duration / duration;
            while (m_ScrollTime < duration)
            {
                // Yields first so each step uses that frame's deltaTime. The last step can pass
                // duration and land slightly short of H, which the snapping below overwrites.
                yield return null;

                m_ScrollTime += Time.deltaTime;

                float t = duration - m_ScrollTime;
                float fScroll = DISPLAY_HEIGHT - halfAc * t * t;

                linkNode = m_displays.First;
                int n = 0;
                while (linkNode != null)
                {
                    IcZhuHunDisplay display = linkNode.Value;
                    if (display != null)
                    {
                        // Row n sits fScroll above its resting slot at -n × DISPLAY_HEIGHT.
                        Vector3 pos = new Vector3(0, fScroll - n * DISPLAY_HEIGHT, 0);
                        display.cachedTransform.localPosition = pos;
                    }

                    linkNode = linkNode.Next;
                    n += 1;
                }
            }
        }

        // Snap: the first row is skipped and each following row i moves to (1 - i) ×
        // DISPLAY_HEIGHT, so the second row takes the top slot at 0.
        linkNode = m_displays.First;
        if (linkNode != null)
        {
            linkNode = linkNode.Next;
        }

        int i = 1;
        while (linkNode != null)
        {
            IcZhuHunDisplay display = linkNode.Value;
            if (display != null)
            {
                float yPos = (1 - i) * DISPLAY_HEIGHT;
                display.cachedTransform.localPosition = new Vector3(0, yPos, 0);
            }

            linkNode = linkNode.Next;
            ++i;
        }

        if (m_displays.Count > 0)
        {
            linkNode = m_displays.First;
            if (linkNode == null)
                yield break;

            IcZhuHunDisplay display = linkNode.Value;
            if (display != null)
            {
                // The old top row moves to slot MAX_VISIBLE_DISPLAY at the bottom and to the end
                // of the list, with level max(star level, 1) + MAX_VISIBLE_DISPLAY. UpdateDisplay
                // at the end then recomputes every level and state from the new order.
                display.cachedTransform.localPosition = new Vector3(0, (-1 * MAX_VISIBLE_DISPLAY) * DISPLAY_HEIGHT, 0);

                int iZhuHunLvl = m_selectRole != null ? m_selectRole.GetAttr(46) : 0;
                int lvlStart = iZhuHunLvl < 1 ? 1 : iZhuHunLvl;

                display.level = lvlStart + MAX_VISIBLE_DISPLAY;

                m_displays.RemoveFirst();
                m_displays.AddLast(display);

                if (display == m_inactiveDisplay)
                {
                    m_inactiveDisplay = null;   //该次可注魂Display被唤醒
                }
            }
        }

        // Reset before UpdateDisplay so the next scroll animates from zero.
        m_ScrollTime = 0;

        //更新所有display的数据和外观状态
        UpdateDisplay();
    }

    #region 特效
    /// <summary>
    /// 在指定节点生成Ui粒子
    /// </summary>
    /// <param name="effectParent">父节点</param>
    /// <returns></returns>
    IEnumerator EffectCoroutine(Transform effectParent)
    {
        // Only one effect instance is tracked. The previous one is destroyed, and a new one is
        // parented under effectParent on that node's layer, then destroyed after one second. If
        // StopAllCoroutines ends the wait, the instance stays until the next call destroys it
        // through m_activeEffect.
        if (m_effectPrefab == null || effectParent == null)
        {
            yield break;
        }

        if (m_activeEffect != null)
        {
            CUtil.Destroy(m_activeEffect);
        }

        GameObject go = Instantiate(m_effectPrefab) as GameObject;
        if (go != null)
        {
            m_activeEffect = go;

            Transform effectTrans = go.transform;
            CUtil.AddChild(effectParent, effectTrans);
            CUtil.SetLayerRecursively(go, effectParent.gameObject.layer);
            yield return new WaitForSeconds(1.0f);

            CUtil.Destroy(go);
        }
    }
    #endregion

    #region 初始化Display
    /// <summary>
    /// Creates MAX_VISIBLE_DISPLAY + 1 rows from the template under m_displayStart, stacked
    /// downward one DISPLAY_HEIGHT apart; the extra row is the one the scroll recycles. A non-null
    /// list returns at once, so the pool is built only once.
    /// </summary>
    void InitDisplay()
    {
        if (m_displays != null)
        {
            return;
        }
        if (m_displayTemplate == null || m_displayStart == null)
        {
            return;
        }

        int displayCount = MAX_VISIBLE_DISPLAY + 1;

        m_displays = new LinkedList<IcZhuHunDisplay>();

        for (int i = 0; i < displayCount; i++)
        {
            GameObject go = Instantiate(m_displayTemplate.gameObject) as GameObject;

            if (go != null)
            {
                IcZhuHunDisplay display = go.GetComponent<IcZhuHunDisplay>();

                Transform trans = display.cachedTransform;
                CUtil.AddChild(m_displayStart, trans);

                trans.localPosition = new Vector3(0, -1 * i * DISPLAY_HEIGHT , 0);

                m_displays.AddLast(display);
            }
        }
    }
    #endregion
}

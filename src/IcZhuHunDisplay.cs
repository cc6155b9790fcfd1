/*
 * Represents one level row of the soul-infusion list. The owner sets role, level and status and
 * then calls UpdateInfo. The status setter alone updates the click collider and colours.
 * UpdateInfo switches between the active, activatable and lock sub-trees, fills the bonus and cost
 * texts, and starts or stops the blink. Clicking the trigger of the activatable row checks debris,
 * gold and level limits, then sends an activation request over the map connection.
 */
using UnityEngine;
using System.Collections;
using System.Text;


/// <summary>
/// 领悟星魂单个项
/// </summary>
public class IcZhuHunDisplay : MonoBehaviour
{
    [SerializeField]
    private UISprite    m_magicBall;        //魔法球
    public Transform    m_activeEffect;     //特效系节点

    [SerializeField]
    private UISprite    m_tagBack;          //Tag的背景

    [SerializeField]
    private GameObject  m_activeRoot;       //活阿蒂状态的根节点
    [SerializeField]
    private UILabel     m_addAttr;          //属性加成后的值

    [SerializeField]
    private UILabel     m_level;            //等级

    [SerializeField]
    private GameObject  m_inactiveRoot;     //该注魂为激活状态的根节点
    [SerializeField]
    private GameObject  m_toEffect;         //可激活特效

    [SerializeField]
    private UILabel     m_toAddAttr;        //若激活则增加属性的值

    [SerializeField]
    private UILabel     m_toNeedStar;       //需要多少个星魂
    [SerializeField]
    private UILabel     m_toNeedGold;       //需要多少金钱

    [SerializeField]
    private GameObject  m_lockRoot;         //锁住状态的根节点
    [SerializeField]
    private UILabel     m_lockAttr;         //锁住状态时的属性
    [SerializeField]
    private UILabel     m_lockDesc;         //锁住状态时的描述

    [SerializeField]
    private GameObject  m_activeTrigger;    //激活控件

    [SerializeField]
    private BoxCollider m_activeCollider;   //碰撞盒

    //属性
    public IcRole role { get; set; }        //当前待注魂的英雄

    /// <summary>
    /// Looks up transform once and returns the cached reference afterwards.
    /// </summary>
    public Transform cachedTransform        //transform属性
    {
        get
        {
            if (m_transform == null)
            {
                m_transform = transform;
            }
            return m_transform;
        }
    }
    public int           level { get; set; }    //等级

    /// <summary>
    /// Set false for 0.5 s by ReadyCoroutine after each click that gets past the check, and clicks
    /// during that time are dropped. Awake starts it at true.
    /// </summary>
    public bool		     isReady { get; set; }  //一次点击结束前禁用点击检测

    public 
    eDisplayStatus status                       //显示状态 
    {
        get { return m_status; }
        // Only InActivated enables the collider and the activatable effect. Only Activated gets a
        // white ball and a yellow level, and every other state is gray. Texts and sub-trees change
        // only in UpdateInfo, so status must be set before calling it.
        set{
            m_status = value;

            if (m_activeCollider != null)
            {
                m_activeCollider.enabled = (m_status == eDisplayStatus.InActivated);
            }

            if (m_magicBall != null)
            {
                m_magicBall.color = (m_status == eDisplayStatus.Activated ? IcColorDB.white : IcColorDB.gray);
            }

            if (m_level != null)
            {
                m_level.color = (m_status == eDisplayStatus.Activated ? IcColorDB.yellow : IcColorDB.gray);
            }

            if (m_toEffect != null)
            {
                m_toEffect.gameObject.SetActive(m_status == eDisplayStatus.InActivated);
            }
        }
    }

    //成员
    private eDisplayStatus m_status;
    private Transform   m_transform;
    private StringBuilder affectBuilder = new StringBuilder(32);

    /// <summary>
    /// 更新星魂注魂状态
    /// </summary>
    public void UpdateInfo()
    {
        // iMetier stays 0 without a role, and the bonus lookups then use that value.
        int iMetier = 0;
        if (role != null)
        {
            iMetier = role.GetAttr(26);
        }

        if (m_level != null)
        {
            m_level.text = level.ToString();

            // The level number is hidden for Locked and Unopened rows.
            bool bActiveLvl = (m_status == eDisplayStatus.Activated || m_status == eDisplayStatus.InActivated);
            m_level.gameObject.SetActive(bActiveLvl);
        }

        switch (m_status)
        {
            case eDisplayStatus.Activated:
                if (m_activeRoot != null)
                {
                    m_activeRoot.SetActive(true);
                }

                if (m_inactiveRoot != null)
                {
                    m_inactiveRoot.SetActive(false);
                }

                if (m_lockRoot != null)
                {
                    m_lockRoot.SetActive(false);
                }

                // The active row shows, in green, its own level's gain over the level below.
                if (m_addAttr != null)
                {
                    //激活项属性变色
                    m_addAttr.text = GetAffectImprove(iMetier, level,true);
                }

                if (m_tagBack != null)
                {
                    m_tagBack.gameObject.SetActive(true);
                }

                // The blink is started and stopped by name so that this string-based stop can end
                // the one started in the InActivated case.
                StopCoroutine("BlinkCoroutine");
                break;
            case eDisplayStatus.InActivated:
                if (m_activeRoot != null)
                {
                    m_activeRoot.SetActive(false);
                }

                if (m_inactiveRoot != null)
                {
                    m_inactiveRoot.SetActive(true);
                }

                if (m_lockRoot != null)
                {
                    m_lockRoot.SetActive(false);
                }

                if (m_toAddAttr != null)
                {
                    m_toAddAttr.text = GetAffectImprove(iMetier, level, false);
                }

                if (m_tagBack != null)
                {
                    m_tagBack.gameObject.SetActive(true);
                }

                if (m_toNeedGold != null)
                {
                    // Costs turn red when the player is short. Gold is compared with the main
                    // role's saved attribute 0, and the star cost with the count of the hero's
                    // required debris type; OnClickActivate enforces the same two checks.
                    int iNeedGold = CGameWorld.GetAffectManger().GetZhuHunNeedMoney(level);
                    m_toNeedGold.text = string.Format("x{0}", iNeedGold);

                    if (CGameWorld.MainRole().GetSaveAttr(0) < iNeedGold)
                    {
                        m_toNeedGold.color = Color.red;
                    }
                    else
                    {
                        m_toNeedGold.color = Color.green;
                    }
                }

                if (m_toNeedStar != null)
                {
                    int iNeedStar = CGameWorld.GetAffectManger().GetZhuHunNeedCount(level);
                    m_toNeedStar.text = string.Format("x{0}",iNeedStar);

                    if (CGameWorld.GetDebrisManage().GetDebrisCount(role.GetRoleInfo().GetNeedDebrisTypeId()) < iNeedStar)
                    {
                        m_toNeedStar.color = Color.red;
                    }
                    else
                    {
                        m_toNeedStar.color = Color.green;
                    }                    
                }

                // Blinks the activatable effect at frequency 2; see BlinkCoroutine.
                StartCoroutine("BlinkCoroutine", 2.0f);
                break;
            case eDisplayStatus.Locked:
            case eDisplayStatus.Unopened:
                if (m_activeRoot != null)
                {
                    m_activeRoot.SetActive(false);
                }
            
                if (m_inactiveRoot != null)
                {
                    m_inactiveRoot.SetActive(false);
                }

                if (m_lockRoot != null)
                {
                    m_lockRoot.SetActive(true);
                }

                if (m_tagBack != null)
                {
                    m_tagBack.gameObject.SetActive(false);
                }
                                                
                // Locked rows show the gray bonus they would give, while Unopened rows hide it and
                // show only the description.
                if (m_status == eDisplayStatus.Locked)
                {
                    if (m_lockAttr != null)
                    {
                        m_lockAttr.gameObject.SetActive(true);
                        m_lockAttr.color = IcColorDB.gray;
                        m_lockAttr.text = GetAffectImprove(iMetier, level,false);
                    }

                    if (m_lockDesc != null)
                    {
                        m_lockDesc.color = IcColorDB.gray;
                        m_lockDesc.text = Language.Get("Locked");
                    }
                }
                else if (m_status == eDisplayStatus.Unopened)
                {
                    if (m_lockAttr != null)
                    {
                        m_lockAttr.gameObject.SetActive(false);
                    }

                    if (m_lockDesc != null)
                    {
                        m_lockDesc.color = IcColorDB.gray;
                        m_lockDesc.text = Language.Get("Unopened");
                    }
                }

                StopCoroutine("BlinkCoroutine");
                break;
        }
    }

    void Awake()
    {
        if (m_activeTrigger != null)
        {
            // Clicks come from the separate trigger object through NGUI's event listener, not from
            // this object.
            UIEventListener.Get(m_activeTrigger).onClick = OnClickActivate;
        }

        isReady = true;
    }

    private void OnClickActivate(GameObject go)
    {
        if (!isReady)
        {
            return;
        }

        // The cooldown starts before the checks, so even a refused click blocks the next one for
        // 0.5 s.
        StartCoroutine(ReadyCoroutine());

        //检查魂晶数量
        int iNeedCount = CGameWorld.GetAffectManger().GetZhuHunNeedCount(level);
        int iTypeId = role.GetRoleInfo().GetNeedDebrisTypeId();

        // Checks run in the order debris, gold, then star level against attribute 22. Each failure
        // shows its own client message and stops there, and nothing is deducted here.
        if (CGameWorld.GetDebrisManage().GetDebrisCount(iTypeId) < iNeedCount)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_NoDebris);
            return;
        }

        //检查金币数量
        int iNeedGold = CGameWorld.GetAffectManger().GetZhuHunNeedMoney(level);
        if (CGameWorld.MainRole().GetSaveAttr(0) < iNeedGold)
        {
            Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gold);
            return;
        }

        //发送请求
        if (role != null)
        {
            if (role.GetAttr(46) >= role.GetAttr(22))
            {
                Language.ShowToClientMsg(EToClientMsg.Msg_Err_MaxLvl);
                return;
            }

            CNet pNet = CGameWorld.GetApp().MapNet;
            if (pNet != null)
            {
                // Packet layout is a short 977, a byte 96 and the hero's data id. Only a
                // successful Send starts the hero wait state.
                CG_CmdPacket pkt = pNet.BeginWrite();
                if (pkt != null)
                {
                    pkt.WriteShort(977);
                    pkt.WriteByte(96);
                    pkt.WriteInt(role.m_iDataId);
                    if (pNet.Send(pkt))
                    {
                        CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeHero);
                    }
                }
            }
        }
    }

        /// <summary>
        /// Describes the single bonus a level adds by comparing the entries for curLevel and
        /// curLevel - 1. It returns the first field that rose, in the order iHpAugm, iDefAugm,
        /// iMagicDefen, iAttackAugm. For example, hp 200 against 150 gives the hp name followed by
        /// +50, green-tagged when active. It returns an empty string if either entry is missing or
        /// nothing rose.
        /// </summary>
        string GetAffectImprove(int metier, int curLevel, bool active)
        {
            stAffect cur = CGameWorld.GetAffectManger().GetZhuHunAffect(metier, curLevel);
            stAffect preLvl = CGameWorld.GetAffectManger().GetZhuHunAffect(metier, curLevel - 1);

            if (preLvl == null || cur == null)
            {
                return string.Empty;
            }

            affectBuilder.Length = 0;

            int iValue = 0;

            string s = active ? "[00FF00]+" : "+";
            iValue = cur.iHpAugm - preLvl.iHpAugm;
            if (iValue > 0)
            {
                affectBuilder.Append(CRoleDefine.GetRoleAttrString(1)).Append(s).Append(iValue);
                return affectBuilder.ToString();
            }

            iValue = cur.iDefAugm - preLvl.iDefAugm;
            if (iValue > 0)
            {
                affectBuilder.Append(CRoleDefine.GetRoleAttrString(4)).Append(s).Append(iValue);
                return affectBuilder.ToString();
            }

            iValue = cur.iMagicDefen - preLvl.iMagicDefen;
            if (iValue > 0)
            {
                affectBuilder.Append(CRoleDefine.GetRoleAttrString(5)).Append(s).Append(iValue);
                return affectBuilder.ToString();
            }

            iValue = cur.iAttackAugm - preLvl.iAttackAugm;
            if (iValue > 0)
            {
                affectBuilder.Append(CRoleDefine.GetRoleAttrString(20)).Append(s).Append(iValue);
                return affectBuilder.ToString();
            }

            return string.Empty;
        }

        #region 协程
    /// <summary>
    /// 视为允许操作激活
    /// </summary>
    /// <returns></returns>
    IEnumerator ReadyCoroutine()
    {
        // Pairs with OnClickActivate: isReady is false for half a second after each click that
        // gets past its check.
        isReady = false;
        yield return new WaitForSeconds(0.5f);
        isReady = true;
    }

    /// <summary>
    /// Collects the effect's widgets once, then each frame sets all their alpha to PingPong(time ×
    /// frequency, 1), which runs from 0 to 1 and back. With frequency 2, a full fade in and out
    /// takes one second. It loops until stopped by name in UpdateInfo or until the object is
    /// deactivated.
    /// </summary>
    IEnumerator BlinkCoroutine(float blinkFrequency)
    {
        if (m_toEffect == null)
        {
            yield break;
        }
        UIWidget[] w = m_toEffect.GetComponentsInChildren<UIWidget>();
        if (w != null && w.Length > 0)
        {
            while (true)
            {
                float alpha = Mathf.PingPong(Time.time * blinkFrequency , 1.0f);
                for (int i = 0; i < w.Length;i++ )
                {
                    if (w[i] != null)
                    {
                        w[i].alpha = alpha;
                    }
                }
                yield return null;
            }
        }
    }
        #endregion
}

/*
 * Fills a panel for one entry of a land's list and lets the player start that entry's fights.
 * SetBaseInfo picks the entry into m_pData, publishes it to the UI data manager, builds up to two
 * award slots and then calls SetUpdateInfo. SetUpdateInfo marks the five events from the player's
 * record bits and shows the NaiLi value. SetFightMijing and EnterFightOk read the same m_pData, so
 * they return early until SetBaseInfo has filled it. Update repeats the NaiLi refresh each time
 * m_regulator reports ready.
 */
using UnityEngine;
using System.Collections.Generic;

public class IcMiJingUI : MonoBehaviour {

    [SerializeField]
    private GameObject m_closeButton;

    [SerializeField]
    private GameObject m_tanSuoButton;

    [SerializeField]
    private GameObject m_duiHuanButton;

    [SerializeField]
    private GameObject m_naiLiButton;

    [SerializeField]
    private GameObject m_duiHuanShop;

    [SerializeField]
    private UILabel[] m_mijingEventNames = new UILabel[5];

    [SerializeField]
    private UISprite[] m_mijingEventDone = new UISprite[5];

    [SerializeField]
    private UILabel m_mijingName;

    [SerializeField]
    private UILabel m_mijingDesc;

    [SerializeField]
    private UISprite m_mijingBoss;

    [SerializeField]
    private UISprite m_mijingEventBoss;

    [SerializeField]
    private GameObject m_awardParent;

    [SerializeField]
    private GameObject m_awardPrefab;

    /// <summary>
    /// Horizontal gap in local units between the award slots that SetBaseInfo lays out.
    /// </summary>
    private const int SPCING_X = 120;

    [SerializeField]
    private UILabel m_naili;

    [SerializeField]
    private UISlider m_nailiSlider;

    /// <summary>
    /// Entry chosen by SetBaseInfo and read later by SetFightMijing and EnterFightOk, which do
    /// nothing while it is null.
    /// </summary>
    private stMiJingData m_pData;
    private int m_iFightIndex = -1;

    private IcRegulator m_regulator;


    void Start()
    {
        InitButtons();
        // Created here so Update can poll it; until Start runs, Update skips the refresh because
        // the field is still null.
        m_regulator = new IcRegulator(1f);
    }

    private void InitButtons()
    { 
        if( m_closeButton != null )
        {
            UIEventListener.Get(m_closeButton).onClick = TriggerCloseButton;
        }

        if( m_tanSuoButton != null )
        {
            UIEventListener.Get(m_tanSuoButton).onClick = TriggerTanSuoButton;
        }

        if( m_duiHuanButton != null )
        {
            UIEventListener.Get(m_duiHuanButton).onClick = TriggerDuiHuanButton;
        }

        if (m_naiLiButton != null)
        {
            UIEventListener.Get(m_naiLiButton).onClick = TriggerNaiLiButton;
        }
    }

    private void TriggerNaiLiButton(GameObject go)
    {
        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
        {
            IcCommonUIManager.Instance.TextEffectUIManage.SetAddStuff(3);
        }
    }

    private void TriggerCloseButton( GameObject go )
    {
        gameObject.SetActive(false);
    }

    private void TriggerTanSuoButton( GameObject go )
    {
        IcPlayer role = CGameWorld.MainRole();
        // With no empty bag slot, a warning is shown instead of sending the request.
        if (role.GetEmptyItemCount() < 1)
        {
            if (IcCommonUIManager.Instance.TextEffectUIManage != null)
            {
                IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag),"worldmapui", EMaterialDefault.EMD_Back);
            }
        }
        else
        {
            role.SendLookMijing();
        }
    }

    private void TriggerDuiHuanButton( GameObject go )
    {
        if( m_duiHuanShop != null )
        {
            // The shop type is written to the shared UI data manager before the shop object is
            // activated.
            CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_YuanZheng;
            m_duiHuanShop.SetActive(true);
        }
    }

    string MiJingName
    {
        set
        {
            if( m_mijingName != null )
            {
                m_mijingName.text = value;
            }
        }
    }

    string MiJingDesc
    {
        set
        {
            if( m_mijingDesc != null )
            {
                m_mijingDesc.text = value;
            }
        }
    }

    string MiJingBoss
    {
        set
        {
            if( m_mijingBoss != null )
            {
                m_mijingBoss.spriteName = value;
            }
        }
    }

    string MiJingEventBoss
    {
        set
        {
            if( m_mijingEventBoss != null )
            {
                m_mijingEventBoss.spriteName = value;
            }
        }
    }

    public void SetBaseInfo( int iLandId, int index )
    {
        // Only indices 0 and 1 are accepted; any other value returns before the panel is touched.
        if (index < 0 || index > 1)
        {
            return;
        }

        List<stMiJingData> infoList = CGameWorld.GetRoleManager().GetLandMijing(iLandId);
        // When index is past the end of the list, m_pData is not replaced, and the null check
        // below decides whether to continue.
        if (index < infoList.Count)
        {
            m_pData = infoList[index];
        }

        if( m_pData == null )
        {
            return;
        }

        CGameWorld.GetUIDataManager().NowMiJingData = m_pData;
        MiJingName = m_pData.strName;
        MiJingDesc = m_pData.strDesc;
        // The boss type number is used directly as the sprite name for both boss sprites.
        MiJingBoss = m_pData.iBossType + "";
        MiJingEventBoss = m_pData.iBossType + "";

        int count = m_pData.GetAwardCount();
        if( m_awardParent != null && m_awardPrefab != null )
        {
            // Old slots are removed first so that repeated calls do not stack award slots.
            CUtil.DeleteAllChildren(m_awardParent);
            for( int i = 0; i < 2; ++i )
            {
                // A slot is made only when both type and value are non-zero; count from
                // GetAwardCount sets the centring, while i sets each slot's place.
                if (m_pData.iAwardType[i] != 0 && m_pData.iAwardVals[i] != 0)
                {
                    GameObject child = CUtil.AddChild(m_awardParent, m_awardPrefab);
                    // Centres the slots around x=0: with count 1, i=0 sits at 0; with count 2, i=0
                    // goes to (0-1)*120+60=-60 and i=1 to 60.
                    if( (count % 2) != 0 )
                    {
                        child.transform.localPosition = new Vector3((i - (count / 2)) * SPCING_X, 0, 0);
                    }
                    else
                    {
                        child.transform.localPosition = new Vector3((i - (count / 2)) * SPCING_X + SPCING_X * 0.5f, 0, 0);
                    }

                    IcSlot icSlot = child.GetComponent<IcSlot>();

                    // A positive award type is an EAwardType category such as a hero; a negative
                    // one is an item id stored negated, so -7 looks up item 7.
                    if (m_pData.iAwardType[i] > 0)
                    {
                        if (m_pData.iAwardType[i] == (int)EAwardType.eAward_Hero)
                        {
                            // For a hero award the value is a creature template id; if no template
                            // is found, the slot is left unfilled but stays in place.
                            IcRoleInfo roleInfo = CGameWorld.GetRoleManager().FindCreatureTP(m_pData.iAwardVals[i]);
                            if (roleInfo != null)
                            {
                                icSlot.ServedObj = roleInfo;
                                icSlot.ShowEffect = true;
                                icSlot.SetScale(0.8f);
                                icSlot.Name = roleInfo.QualityName;
                            }
                        }
                        else
                        {
                            icSlot.SetAwardSlot((EAwardType)m_pData.iAwardType[i], 0);
                            // The category's format string receives the award value as its first
                            // argument.
                            icSlot.Name = string.Format(CItemDefine.GetAwardTypeString((EAwardType)m_pData.iAwardType[i]), m_pData.iAwardVals[i]);
                        }
                    }
                    else
                    {
                        CIsItem pItem = CGameWorld.GetItemManager().Search(-m_pData.iAwardType[i]);
                        if (pItem == null)
                        {
                            continue;
                        }
                        // Player-type items are swapped for the player's own copy; if there is
                        // none, the slot created above is left unfilled.
                        if (pItem.m_eType == EIsType.EIS_Player)
                        {
                            pItem = CGameWorld.GetItemManager().GetPlayerItem(pItem);
                            if (pItem == null)
                            {
                                continue;
                            }
                        }
                        icSlot.ServedObj = pItem;
                        icSlot.Name = string.Format("{0}x{1}", pItem.QualityName, m_pData.iAwardVals[i]);
                    }
                }
            }
            
        }

        SetUpdateInfo(m_pData);
    }

    string NaiLi
    {
        set
        {
            if (m_naili != null)
            {
                m_naili.text = value;
            }
        }
    }

    float NaiLiSlider
    {
        set
        {
            if (m_nailiSlider != null)
            {
                m_nailiSlider.sliderValue = value;
            }
        }
    }

    public void SetUpdateInfo( stMiJingData data )
    {
        if( data == null )
        {
            return;
        }

        stMiJingPlayer player = CGameWorld.MainRole().FindMiJing(data.iId);
        // Each of the five rows takes its name from strFgtName. Its done sprite shows only when
        // IsCheckEven passes for bit i of the player's record, so event 3 tests flag 8. With no
        // record, every done sprite is hidden.
        for( int i = 0; i < 5; ++i )
        {
            if( m_mijingEventNames[i] != null )
            {
                m_mijingEventNames[i].text = data.strFgtName[i];
            }

            if( m_mijingEventDone[i] == null )
            {
                continue;
            }

            if (player != null)
            {
                int iFlag = 1 << i; 
                if (player.IsCheckEven(iFlag))
                {
                    m_mijingEventDone[i].enabled = true;
                }
                else
                {
                    m_mijingEventDone[i].enabled = false;
                }
            }
            else
            {
                m_mijingEventDone[i].enabled = false;
            }
        }
        int naiLiValue = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Naili);
        // The maximum is fixed at 30: a value of 15 gives slider 0.5 and the label "15/30".
        NaiLiSlider = (float)(naiLiValue / 30.0f);
        NaiLi = string.Format("{0}/{1}",naiLiValue,30);
    }

    public void SetFightMijing( int iFightIdx )
    {
        // Stored before the checks, so even an index that is then ignored is remembered.
        m_iFightIndex = iFightIdx;
        if( m_pData == null )
        {
            return;
        }
        if( iFightIdx < 0 || iFightIdx >= 5 )
        {
            return;
        }

        IcPlayer player = CGameWorld.MainRole();
        stMiJingPlayer pMijing = player.FindMiJing(m_pData.iId);
        if (pMijing != null)
        {
            // The arena data manager records which event is being fought.
            CGameWorld.GetArenaDataManage().m_iNowFightIndex = iFightIdx;
            int flag = 1 << iFightIdx;
            // When the event's bit is set, the fight is requested from the server. The packet
            // holds a logic-subject short, two sub-command bytes, the entry id as a short and the
            // event index as a byte. A wait of type MiJing then starts.
            if (pMijing.IsCheckEven(flag))
            {
                IcCommonUIManager.Instance.SaveOldFightData();
                CNet pNet = CGameWorld.GetApp().MapNet;
                CG_CmdPacket packet = pNet.BeginWrite();
                packet.WriteShort((short)ECmdSubject.ECS_Logic);
                packet.WriteByte((sbyte)ECL.ECL_Instance);
                packet.WriteByte((sbyte)ECLInstance.ECLInstance_MiJing);
                packet.WriteShort((short)m_pData.iId);
                packet.WriteByte((sbyte)iFightIdx);
                pNet.SendNew(packet);
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeMiJing);
            }
            else
            {
                // Otherwise the player confirms through a message box whose OK runs EnterFightOk
                // with iFightIdx as its only argument.
                IcMessageBox.ShowMessage(string.Format(Language.Get("FormatEnterMiJiang"), m_pData.strFgtName[iFightIdx]), Language.Get("OK"), string.Empty, EnterFightOk, null, iFightIdx);
            }
        }
        else
        {
            // With no record yet, one is added with value 0 before the same confirmation is shown.
            player.AddMijing(m_pData.iId, 0);

            IcMessageBox.ShowMessage(string.Format(Language.Get("FormatEnterMiJiang"), m_pData.strFgtName[iFightIdx]), Language.Get("OK"), string.Empty, EnterFightOk, null, iFightIdx);
        }

        
    }

    /// <summary>
    /// Called back from the message box with args[0] as the boxed int index given to ShowMessage.
    /// The index is checked again against m_pData and the 0 to 4 range before the local map for
    /// that event's fight id is loaded.
    /// </summary>
    void EnterFightOk( params object[] args )
    {
        int iFightIdx = (int)args[0];
        if (m_pData == null)
        {
            return;
        }
        if (iFightIdx < 0 || iFightIdx >= 5)
        {
            return;
        }
        int iFightId = m_pData.iFightId[iFightIdx];
        CGameWorld.GetSceneManager().ChangeToClientMap(iFightId);
    }

    void Update()
    {
        // Same NaiLi display as in SetUpdateInfo, refreshed whenever m_regulator reports ready so
        // the value updates while the panel is open.
        if (m_regulator != null && m_regulator.IsReady())
        {
            int naiLiValue = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_Naili);
            NaiLiSlider = (float)(naiLiValue / 30.0f);
            NaiLi = string.Format("{0}/{1}", naiLiValue, 30);
        }
    }
}

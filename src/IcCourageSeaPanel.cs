/*
 * Runs the sea challenge map. While alive it registers itself with the common UI manager, builds
 * stage nodes and connecting dots from saved progress, scrolls to the current stage and shows the
 * restart count. Stage nodes call ClickSelect, the stage popup calls ShowSelectUI, and server
 * results arrive through RestartCourateSeaOk and GetCourateSeaMecenaryOk. A restart is either free
 * or costs gems that double with each paid restart that day, and a successful restart rebuilds the
 * map.
 */
using UnityEngine;

public class IcCourageSeaPanel : MonoBehaviour {

    public const int MAX_COURAGE_NUM = 20;
    public const int MAX_POINT_NUM = 10;
    
    private const int MAX_BTN_NUM = 4;
    private enum BtnType
    {
        Help = 0,
        Shop,
		Restart,
        Close,
        Max,
    }

    [SerializeField] private UIDraggablePanel m_pDraggablePanel;
    [SerializeField] private GameObject m_allItems;
    [SerializeField] private GameObject m_templateItem;
    [SerializeField] private GameObject m_allDots;
    [SerializeField] private GameObject m_templateDot;
    [SerializeField] private UILabel m_lableNowGuan;
    [SerializeField] private UILabel m_lableRestartNum;
    [SerializeField] private IcCourageSeaGuanUI m_pGuanUI;
    [SerializeField] private IcCourageSelectUI m_pSelectUI;
    [SerializeField] private IcActivityYuanZhengShopUI m_pShopUI;
    [SerializeField] private GameObject[] m_buttons = new GameObject[MAX_BTN_NUM];

    void Start() {
        IcCommonUIManager.Instance.CourageSea = this;
        
        for(int i = 0; i < MAX_BTN_NUM; ++i) {
            if (null != m_buttons[i]) {
                // Each button is registered with its array index, so the order in m_buttons must
                // match BtnType: help, shop, restart, close.
                UIEventListener.Get(m_buttons[i], i).onClickIndex = OnTriggerButton;
            }
        }
        
        UpdateInfo();
    }

    void OnDestroy() {
        IcCommonUIManager.Instance.CourageSea = null;
    }
    void Clear() {
        CUtil.DeleteAllChildren(m_allItems);
        CUtil.DeleteAllChildren(m_allDots);

        m_pGuanUI.gameObject.SetActive(false);
        m_pSelectUI.gameObject.SetActive(false);
        m_pShopUI.gameObject.SetActive(false);
    }

    void UpdateInfo() {
        Clear();

        int iCourageInfo = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_CourageInfo);
        // Progress is packed into one saved value: the last three decimal digits are the current
        // stage and the rest is the highest stage reached. For example, 12005 gives current 5 and
        // maximum 12.
        int iNowGuan = iCourageInfo % 1000;
        int iNowMaxGuan = iCourageInfo / 1000;

        System.Collections.Generic.List<stCourageInfo> infoList = CGameWorld.GetSceneManager().m_oAllCourages;
        // Nodes are built for indexes 0 through the maximum, capped by the stage list length, and
        // nodes past the current stage are greyed.
        for (int i = 0; i < infoList.Count && i <= iNowMaxGuan; ++i ) {
            GameObject pGameObj = CUtil.AddChild(m_allItems, m_templateItem);
            if (null == pGameObj) {
                continue;
            }

            pGameObj.transform.localPosition = infoList[i].m_iPosition;

            IcCourageSeaItem item = pGameObj.GetComponent<IcCourageSeaItem>();
            if (null == item) {
                continue;
            }

            item.UpdateCourageInfo(infoList[i], iNowGuan, i > iNowGuan);

            if (i == iNowGuan) {
                SetNowPosition((int)infoList[i].m_iPosition.x);
            }

            // Dots join each reached node to the previous one. j runs from 0 to 9, but the first
            // and last are skipped, giving eight dots at fractions 0.2 to 0.9 that bend to
            // alternate sides on even and odd indexes.
            if (i > 0 && i <= iNowGuan) {
                Vector3 v1 = infoList[i].m_iPosition;
                Vector3 v2 = infoList[i - 1].m_iPosition;

                for (int j = 0; j < MAX_POINT_NUM; ++j) {
                    if (0 == j || 9 == j) {
                        continue;
                    }

                    pGameObj = CUtil.AddChild(m_allDots, m_templateDot);
                    if (null == pGameObj) {
                        continue;
                    }
                    pGameObj.transform.localPosition = CUtil.GetRddionLerpPostion(v2, v1, (j + 1) / 10.0f, (i % 2 == 0) ? -135 : 135);
                    pGameObj.transform.localScale = new Vector3(12, 12, 1);
                }
            }
        }

        // Current progress is zero-based, so one is added for display.
        m_lableNowGuan.text = string.Format(Language.Get("FormatNowGuanKa"), iNowGuan + 1);

        // With the saved state flag set, the label shows the daily challenge counter; otherwise it
        // shows one free restart.
        if (CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_CourageSea)) { 
            int iBuyTimes = CGameWorld.MainRole().GetDoEven(
                (int)EPlayerDayEx.EPlayerDayEx_Challenge, 0);
            m_lableRestartNum.text = string.Format(Language.Get("TrialBuyChance"), iBuyTimes);
        } else {
            m_lableRestartNum.text = string.Format(Language.Get("TrialFreeChance"), 1);
        }
    }

    void SetNowPosition(int iNowX) {
        // The offset is 700 minus the node's x, clamped to plus or minus 370. A node at x 500
        // gives 200, and one at x 1200 gives -370.
        int iPoxX = Mathf.Min(370, Mathf.Max(-370, 700 - iNowX));
        if (null != m_pDraggablePanel) {
            m_pDraggablePanel.MoveRelative(new Vector3(iPoxX, 0, 0));
        }
    }

    public void ClickSelect(stCourageInfo pInfo) {
        if (null == pInfo) {
            return;
        }

        int iCourageInfo = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_CourageInfo);
        int iNowGuan = iCourageInfo % 1000;
        // Only the next stage, whose id is current progress plus one, opens the popup.
        if (pInfo.m_iId != iNowGuan + 1) {
            return;
        }

        m_pGuanUI.gameObject.SetActive(true);
        m_pGuanUI.UpdateInfo(pInfo);
    }

    public void ShowSelectUI(stCourageInfo pInfo) {
        if (null == pInfo) {
            return;
        }

        m_pGuanUI.gameObject.SetActive(false);
        m_pSelectUI.gameObject.SetActive(true);
        m_pSelectUI.UpdateInfo(pInfo);
    }

    void OnTriggerButton(GameObject go, int iIndex) {
        switch((BtnType)iIndex) {
            case BtnType.Help:
            {
                IcRuleCheck nRuleCheck = IcRuleCheck.CreateInstance();
                if (null != nRuleCheck)
                {
                    CGameWorld.GetUIDataManager().ruleType = ERule_Type.ERT_CourageSea;
                }
            }
            break;
            case BtnType.Shop:
            {
                // The shop type and return target are set before the shop opens; this window is
                // then removed.
                CGameWorld.GetUIDataManager().HeiShiType = EHeiShiType.EHS_HeiShi_Courage;
				IcCommonUIManager.Instance.ShowWindow("shoppanel", EWindowOpenType.EWT_None, false);
                IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_CourageSea;
                IcCommonUIManager.Instance.DeleteWindow("couragePanel");
            }
            break;
            case BtnType.Close:
            {
				// When an activity manager exists, the panel only destroys itself; otherwise the
				// window is removed and the map window restored.
				if( null != IcCommonUIManager.Instance.ActivityManage ){
                    CUtil.Destroy(gameObject);
				}else{
               		IcCommonUIManager.Instance.DeleteWindow("couragePanel");
               	 	IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
				}
            }
            break;
			case BtnType.Restart:
			{
				int iNowGuan = CGameWorld.MainRole().GetSaveAttr((int)ESaveAttrIndex.ESaveAttrIndex_CourageInfo) % 1000;
				// Restart is refused at stage 0, since there is no progress to reset.
				if( iNowGuan < 1 ){
					Language.ShowToClientMsg(EToClientMsg.Msg_Err_NeverRestart);
					return;
				}

                if (CGameWorld.MainRole().IsSaveState(ESaveAttrStateType.ESaveAttrState_CourageSea)) {
					if (CGameWorld.MainRole().GetDoEven((int)EPlayerDayEx.EPlayerDayEx_Challenge, 0) < 1) {
						IcMessageQueue.PushMessage(Language.Get("Msg_ToDayHasResutCourageSea"));
						return;
					}

                    float fBuyDouble = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.RestartCourage);
                    // Cost is 50 times 2 to the power of today's paid restarts: 50, then 100, then
                    // 200.
                    int iBuyNum = (int)Mathf.Pow(2.0f, fBuyDouble) * 50;
					// Confirming the box calls AskResetart, which sends a paid restart.
					IcMessageBox.ShowMessage(string.Format(Language.Get("Msg_HuaFeiZhuangShiResutSea"), iBuyNum), AskResetart);
				}else {
                    RestartCourageSea(false);
				}
			}
			break;
        }
    }

	void AskResetart(object[] arg) {
		RestartCourageSea(true);
	}

	void RestartCourageSea(bool bBuy) {
		if (bBuy) {
            float fBuyDouble = CGameWorld.MainRole().GetUseNumByDay(EUseNumType.RestartCourage);
            // The cost is rechecked at confirmation with the same formula; with too few gems, the
            // error is shown and nothing is sent.
            if (CGameWorld.MainRole().GetVipMoney() < (int)Mathf.Pow(2.0f, fBuyDouble) * 50) {
				Language.ShowToClientMsg(EToClientMsg.Msg_Err_Gem);
				return;
			}
		}

        CNet net = CGameWorld.GetApp().MapNet;
        if (null == net) {
            return;
        }
        
        CG_CmdPacket packet = net.BeginWrite();
        if (null == packet) {
            return;
        }
        
        // The packet holds the command id as a short, then the restart action byte, then 1 for
        // paid or 0 for free.
        packet.WriteShort((short)CG_CmdID.CG_SHENGYUAN_ACTION);
        packet.WriteByte((sbyte)ActivityActionType.EAT_Courage_Restart);
		packet.WriteByte((sbyte)(bBuy ? 1 : 0));
        
        if (net.Send(packet)) {
            // The wait indicator starts only when the send succeeds.
            CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeCourageSea);
        }
	}

	public void RestartCourateSeaOk() {
		IcMessageQueue.PushMessage(Language.Get("Msg_ResutSuccess"));
        if (null != m_pDraggablePanel) {
            // Resetting first keeps UpdateInfo's relative scroll from stacking on the previous
            // offset.
            m_pDraggablePanel.ResetRelative();
        }

		UpdateInfo();
	}

    public void GetCourateSeaMecenaryOk(IcRole pRole) {
        m_pSelectUI.GetCourateSeaMecenaryOk(pRole);
    }
}

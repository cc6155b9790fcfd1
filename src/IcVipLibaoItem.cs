/*
 * One row of a VIP gift package list. UpdateData stores the VIP level, looks up its package, and
 * sets the level and flag sprites and both prices. It then rebuilds up to four reward slots from a
 * template and disables the buy button once that package has been got. A purchase click checks the
 * VIP level, the VIP money and the free bag slots, then asks for confirmation; on confirmation
 * SendPurchase writes and sends the request and starts a wait state. UpdateOnReceive redraws the
 * row for the stored level.
 */
using UnityEngine;

public class IcVipLibaoItem : MonoBehaviour
{
    [SerializeField]
    private UISprite m_vipLevel;        //VIP等级图片
    [SerializeField]
    private UISprite m_vipFlag;         //VIP等级flag

    [SerializeField]
    private UILabel m_originalPrice;    //原价
    [SerializeField]
    private UILabel m_currentPrice;     //现价

    [SerializeField]
    private UnityEngine.GameObject m_buttonGo;             //Vip礼包购买按钮
    [SerializeField]
    private UIButton m_button;
    [SerializeField]
    private UnityEngine.GameObject m_templateSlot;
    [SerializeField]
    private UnityEngine.GameObject m_items;

    private void Awake()
    {
        if (m_buttonGo != null)
        {
            UIEventListener.Get(m_buttonGo).onClick = OnClickPurchase;
        }
    }


    private void OnClickPurchase(UnityEngine.GameObject go)
    {
        // Uses the level stored by the last UpdateData, which is 0 before any call.
        stVipLvlPkg info = CGameWorld.GetItemManager().GetVipLvlPkg(vipLevel);
        if (info != null)
        {
            // The checks run in order (VIP level, then VIP money, then free bag slots), and the
            // first one that fails shows its message and stops the purchase.
            if (CGameWorld.MainRole().GetVipLv() < info.m_iNeedLvl)
            {
                IcMessageQueue.PushMessage(Language.Get("EToClientMsg_16"));
                return;
            }
            if (CGameWorld.MainRole().GetVipMoney() < info.m_currentPrice)
            {
                IcMessageQueue.PushMessage(Language.Get("NoEnoughVipMoney"));
                return;
            }

            // Free bag slots are compared with the package's count from GetItemTypeCount(-1).
            int gridNeed = info.GetItemTypeCount(-1);
            if (CGameWorld.MainRole().GetEmptyItemCount() < gridNeed)
            {
                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                    IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "chargepanel", EMaterialDefault.EMD_Back);
                return;
            }

            string tip = string.Format(Language.Get("VipPkgPurchase"), info.m_currentPrice, vipLevel);
            // SendPurchase runs only as the confirm callback of this message box, and it ignores
            // its argument array.
            IcMessageBox.ShowMessage(tip, Language.Get("OK"), Language.Get("Cancel"), SendPurchase);
        }
    }

    private void SendPurchase(object[] ps)
    {
        CNet net = CGameWorld.GetApp().MapNet;
        if (net != null)
        {
            CG_CmdPacket pkt = net.BeginWrite();
            if (pkt != null)
            {
                // Packet layout: a short 1009, then a byte for the activity type, then the VIP
                // level as an sbyte.
                pkt.WriteShort(1009);
                pkt.WriteByte((sbyte)OptActivityType2.OPT_ACTIVITY_TYPE_VIP_LIAOBAO);
                pkt.WriteByte((sbyte)vipLevel);
            }
            if (net.Send(pkt))
            {
                // The wait state starts only when Send reports success.
                CGameWorld.GetApp().WaitStart(EWaitType.EWaitTypeVipLiBao);
            }
        }
    }

    public void UpdateOnReceive()
    {
        // Redraws the stored level, for instance after a purchase reply marks the package as got.
        UpdateData(vipLevel);
    }

    public int vipLevel { get; set; }
    public void UpdateData(int iVipLvl)
    {
        vipLevel = iVipLvl;
        stVipLvlPkg info = CGameWorld.GetItemManager().GetVipLvlPkg(iVipLvl);
        if (info != null)
        {
            int type = 0;
            int value = 0;
            int iIndexSlot = 0;
            GameObject goSlot = null;
            IcSlot pSlot = null;
            CUtil.DeleteAllChildren(m_items);

            if (m_vipLevel != null)
                m_vipLevel.spriteName = string.Format("vip_{0}", vipLevel);
            if (m_vipFlag != null)
                m_vipFlag.spriteName = string.Format("vipFlag_{0}", vipLevel);
            if (m_originalPrice != null)
                m_originalPrice.text = info.m_originalPrice.ToString();
            if (m_currentPrice != null)
                m_currentPrice.text = string.Format(Language.Get("NowPrice"), info.m_currentPrice);

            for (int i = 0; i < 4; i++)
            {
                type = info.m_iItemType[i];
                value = info.m_iItemValue[i];
                // A new slot is made only while i equals the number of slots filled so far;
                // otherwise the last slot made, which an entry failed to fill, is handed the next
                // entry.
                if (i == iIndexSlot)
                {
                    goSlot = CUtil.AddChild(m_items, m_templateSlot);
                    if (null != goSlot)
                    {
                        // Slots step 110 apart from x = 60, placed by the index of the entry that
                        // created them.
                        goSlot.transform.localPosition = new Vector3(60 + i * 110, -78, 0);
                        pSlot = goSlot.GetComponent<IcSlot>();
                    }
                }
                pSlot.SetFont(20, UILabel.Effect.Outline);
                if (pSlot.SetAwardSlot((EAwardType)type, value, true))
                {
                    iIndexSlot++;
                }
                else
                {
                    goSlot.SetActive(false);
                }
            }

            IcPlayer pPlayer = CGameWorld.MainRole();
            if (pPlayer != null)
            {
                bool bIsGot = pPlayer.IsVipAward(iVipLvl);

                if (m_button != null)
                    m_button.isEnabled = !bIsGot;
            }
        }
    }
}

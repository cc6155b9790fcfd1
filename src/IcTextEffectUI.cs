using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Floating texts over the screens (attribute gains, combat power, bag full, ...) and the
/// small tips with a choice. Sits on the common UI layer (IcCommonUIManager.TextEffectUIManage).
/// A screen effect is a text in the "texteffect" label under this object, shown for
/// EFFECT_TIME seconds; its text is the language entry "TextEffect_" + the effect's number.
/// </summary>
public class IcTextEffectUI : MonoBehaviour
{
    /// <summary>
    /// Screen effect of a level-up.
    /// </summary>
    public const int EFFECT_LEVEL_UP = 2;
    /// <summary>
    /// Add-stuff kind of endurance (nai li).
    /// </summary>
    public const int STUFF_NAILI = 3;
    private const float EFFECT_TIME = 2f;
    private const string EFFECT_LABEL = "texteffect";

    private UILabel m_effectLabel = null;
    private float m_hideTime = 0f;
    private int m_iAddStuffType = 0;

    /// <summary>
    /// The kind of resource the add-stuff offer was made for (0 when none).
    /// </summary>
    public int AddStuffType
    {
        get { return m_iAddStuffType; }
    }

    void Update()
    {
        if (m_effectLabel != null && m_effectLabel.gameObject.activeSelf && Time.time >= m_hideTime)
        {
            m_effectLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows each line as a floating text.
    /// </summary>
    public void SetEffect(List<string> lines, int iType = 0)
    {
        if (lines == null)
        {
            return;
        }
        for (int i = 0; i < lines.Count; i++)
        {
            if (!string.IsNullOrEmpty(lines[i]))
            {
                IcMessageQueue.PushMessage(lines[i]);
            }
        }
    }

    /// <summary>
    /// Plays a screen effect (e.g. 2 for a level-up): its text stands in the effect label for a
    /// while; a level-up adds the new level of the hero that rose.
    /// </summary>
    public void SetEffect(int iType, int iLevel = 0)
    {
        string strText = Language.Get(string.Format("TextEffect_{0}", iType));
        if (iType == EFFECT_LEVEL_UP && iLevel > 0)
        {
            strText = string.Format("{0} {1}", strText, string.Format(Language.Get("LvlFormat"), iLevel));
        }
        UILabel label = GetEffectLabel();
        label.text = strText;
        label.gameObject.SetActive(true);
        m_hideTime = Time.time + EFFECT_TIME;
        IcMessageQueue.PushMessage(strText);
    }

    /// <summary>
    /// Shows each combat power gain as a floating text.
    /// </summary>
    public void SetEffectZhanLi(List<string> lines, int iType)
    {
        SetEffect(lines, iType);
    }

    /// <summary>
    /// The bag is full: shows the message; strPanel and eTarget name the screen to come back to.
    /// </summary>
    public void SetItemOrJiangFull(string strMsg, string strPanel, EMaterialDefault eTarget)
    {
        if (!string.IsNullOrEmpty(strMsg))
        {
            IcMessageQueue.PushMessage(strMsg);
        }
    }

    /// <summary>
    /// A tip offering to pay for an operation (EUseOpType; the arena's plunder passes the
    /// add-stuff kind 3 for the same endurance): OK leads to the offer to buy it.
    /// </summary>
    public void SetSelectionTip(string strTip, int iOpType)
    {
        int iStuff = iOpType == (int)EUseOpType.EUseOp_BuyNaiLi ? STUFF_NAILI : iOpType;
        IcMessageBox.ShowMessage(strTip, Language.Get("OK"), Language.Get("Cancel"), OnSelectionOk, null, iStuff);
    }

    private void OnSelectionOk(params object[] args)
    {
        if (args != null && args.Length > 0 && args[0] is int)
        {
            SetAddStuff((int)args[0]);
        }
    }

    /// <summary>
    /// Offers to buy more of a resource (3 for endurance) with the first row of the VIP shop that
    /// sells an item filling it; the purchase goes to the server on OK.
    /// </summary>
    public void SetAddStuff(int iType)
    {
        m_iAddStuffType = iType;
        stVipShopData pData = FindStuffShopData(iType);
        if (pData == null)
        {
            IcMessageQueue.PushMessage(Language.Get("TextNoOpen"));
            return;
        }
        CIsItem pItem = CGameWorld.GetItemManager().Search(-pData.m_iItemId);
        string strName = pItem != null ? pItem.Name : pData.m_strInfo;
        string strTip = string.Format(Language.Get("FormatBuyStuff"), pData.m_iNum, strName, pData.m_iNeedMoney, ShopMoneyName(pData.m_iMoneyType));
        IcMessageBox.ShowMessage(strTip, Language.Get("OK"), Language.Get("Cancel"), OnBuyStuffOk, null, pData);
    }

    private void OnBuyStuffOk(params object[] args)
    {
        stVipShopData pData = args != null && args.Length > 0 ? args[0] as stVipShopData : null;
        if (pData != null)
        {
            CGameWorld.GetItemManager().SendVipBuy(pData);
        }
    }

    /// <summary>
    /// A purchase of the VIP shop went through while no shop is open: the money bars show the
    /// new amounts.
    /// </summary>
    public void UpdateAddStuff()
    {
        if (IcCommonUIManager.Instance != null)
        {
            IcCommonUIManager.Instance.ShowSaveAttrAdd(0, 0);
        }
    }

    private static stVipShopData FindStuffShopData(int iType)
    {
        EIsType eItemType = iType == STUFF_NAILI ? EIsType.EIS_USE_NAILI : EIsType.EIS_USE_TILI;
        stVipShopData pBest = null;
        foreach (stVipShopData pData in CGameWorld.GetItemManager().m_VipShopItem.Values)
        {
            CIsItem pItem = CGameWorld.GetItemManager().Search(-pData.m_iItemId);
            if (pItem != null && pItem.m_eType == eItemType && (pBest == null || pData.m_iIndex < pBest.m_iIndex))
            {
                pBest = pData;
            }
        }
        return pBest;
    }

    private static string ShopMoneyName(EShopMoneyType eType)
    {
        switch (eType)
        {
            case EShopMoneyType.EShopMoneyType_RongYu:
                return Language.Get("RongYu");
            case EShopMoneyType.EShopMoneyType_FengMoShi:
                return Language.Get("FengMoShi");
            case EShopMoneyType.EShopMoneyType_GongXian:
                return Language.Get("GongXian");
            default:
                return Language.Get("VIP_MONEY");
        }
    }

    private UILabel GetEffectLabel()
    {
        if (m_effectLabel == null)
        {
            Transform trans = transform.Find(EFFECT_LABEL);
            if (trans == null)
            {
                GameObject go = new GameObject(EFFECT_LABEL);
                go.transform.parent = transform;
                go.transform.localPosition = Vector3.zero;
                go.transform.localScale = Vector3.one;
                go.layer = gameObject.layer;
                trans = go.transform;
            }
            m_effectLabel = trans.GetComponent<UILabel>();
            if (m_effectLabel == null)
            {
                m_effectLabel = trans.gameObject.AddComponent<UILabel>();
            }
        }
        return m_effectLabel;
    }
}

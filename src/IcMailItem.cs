/*
 * Renders one mail entry and handles its claim button. UpdateInfo fills the text, the optional
 * time label, the button caption and a fresh slot built from a template. ClickButton hands the
 * stored mail id to the mail data manager. For most item ids, the click is first refused with a
 * full-bag message when the main role's backpack has no empty space.
 */
using UnityEngine;

public class IcMailItem : MonoBehaviour
{
    [SerializeField]
    private GameObject m_buttonObj;  
    [SerializeField]
    private UILabel m_buttonLable;
    [SerializeField]
    private GameObject m_slot;
    [SerializeField]
    private GameObject m_templateSlot;
	[SerializeField]
    private UILabel m_info;
	[SerializeField]
    private UILabel m_time;        //发送时间
    private stMailInfo m_pInfo;

	void Start ()
	{
        if (null != m_buttonObj)
        {
            UIEventListener.Get(m_buttonObj, -1).onClick = ClickButton;
        }
	}

    public void UpdateInfo(stMailInfo pInfo)
    {
        // Old slot children are removed before the null check, so passing null empties the slot
        // yet keeps the previous m_pInfo for the button.
        CUtil.DeleteAllChildren(m_slot);

        if(pInfo == null)
        {
            return;
        }

        m_pInfo = pInfo;

        m_info.text = pInfo.m_szInfo;

        if (null != m_time)
        {
            m_time.text = CUtil.GetStringSystemTime(pInfo.m_iTime);
        }
       
        m_buttonLable.text = pInfo.GetButtonString();

        IcSlot pSlot = CUtil.AddChild(m_slot, m_templateSlot).GetComponent<IcSlot>();
        if (null != pSlot)
        {
            pSlot.SetMailSlot(pInfo);
        }
    }	
	
	public void ClickButton(GameObject go)
    {
        if (null != m_pInfo)
        {
            // Item ids 10000 through 10003 skip the bag check. Any other id, for example 5, with
            // zero empty backpack slots shows the full-bag text on the mail panel and returns
            // without calling ClickOneMail.
            switch (m_pInfo.m_iItemId)
            {
                case 10000:
                case 10001:
                case 10002:
                case 10003:
                    break;
                default:
                    int empty = CGameWorld.MainRole().GetBackPack().GetEmptyItemCount();
                    if (empty < 1)
                    {
                        if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                        {
                            IcCommonUIManager.Instance.TextEffectUIManage.SetItemOrJiangFull(Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag), "mailpanel", EMaterialDefault.EMD_Back);
                        }
                        return;
                    }
                    break;
            }
            CGameWorld.GetMailDataManage().ClickOneMail(m_pInfo.m_iId);
        }
    }
}

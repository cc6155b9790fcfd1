/*
 * Displays one gem socket of a servant's equipment part and handles clicks on it. setSlotInfo
 * stores a RoleGemSlotInfo and shows the lock, gem icon and level widgets that match its state.
 * Clicks registered in Start reach OnClickSlot. For an unopened socket it checks VIP and level
 * requirements, then asks the player to confirm, and confirmOpen sends the open request. For an
 * open or equipped socket it sends ShowGemsList up the hierarchy and highlights itself. Clicks do
 * nothing until setSlotInfo has been called.
 */
using UnityEngine;

public class IcGemSlotItem : MonoBehaviour {
    [SerializeField]
    private UISprite icon;
    [SerializeField]
    private UISprite lock_icon;
    [SerializeField]
    private UISprite select_icon;    
    [SerializeField]
    private GameObject m_lvlInfo;
    [SerializeField]
    private UILabel m_gemLvl;
    /// <summary>
    /// Stays null until setSlotInfo runs, and OnClickSlot ignores clicks while it is null.
    /// </summary>
    private RoleGemSlotInfo slotInfo;
    // Use this for initialization
    void Start () {
        // Adds the handler to this object's UIEventListener, so clicks on the slot are routed to
        // OnClickSlot.
        UIEventListener.Get(this.gameObject).onClick += OnClickSlot;
    }
	
    // Update is called once per frame
    void Update () {
	
	}

    public void ShowSelect(bool isShow)
    {
        select_icon.enabled = isShow;
    }

    void OnClickSlot(GameObject go)
    {        
        if (slotInfo != null)
        {
            switch (slotInfo.state)
            {
                case GemSlotState.GemSlotState_unOpen:
                    {
                        GemSlotInfo opslotInfo = null;
                        IcRole serventRole = CGameWorld.MainRole().GetServantByDataId(slotInfo.serventId);
                        if (serventRole == null)
                            break;
                        EquipPartGemInfo equippartgemInfo = serventRole.gemInfo[slotInfo.parttype];
                        // Scans the part's first four sockets and stops at the first unopened one.
                        // The socket offered for opening can therefore differ from the one
                        // clicked.
                        for (int i = 0; i < 4; i++)
                        {
                            if (equippartgemInfo.equipInfo[i].state == GemSlotState.GemSlotState_unOpen)
                            {
                                opslotInfo = CGameWorld.GetItemManager().getGemHoleInfo(equippartgemInfo.equipInfo[i].parttype, equippartgemInfo.equipInfo[i].slotIndex);
                                break;
                            }
                        }
                        // opslotInfo stays null when none of the four sockets is unopened or the
                        // lookup returns null, and then nothing is shown.
                        if (opslotInfo != null && serventRole != null)
                        {
                            // Both the VIP level and the role level must reach their thresholds.
                            // If either falls short, the queued message shows both requirements.
                            if (CGameWorld.MainRole().GetVipLv() >= opslotInfo.needLvlLevel && CGameWorld.MainRole().GetLevel() >= opslotInfo.needLevel)
                            {
                                // The socket index travels in the message box argument array and
                                // reaches confirmOpen as parsm[0] when the player confirms.
                                IcMessageBox.ShowMessage(string.Format(Language.Get("Text_opengemSlot"), opslotInfo.cost), Language.Get("OK"), Language.Get("Cancel"), confirmOpen, null, new object[] { opslotInfo.slotIndex });
                            }
                            else
                            {
                                IcMessageQueue.PushMessage(string.Format(Language.Get("Text_openGemLevel"), opslotInfo.needLevel, opslotInfo.needLvlLevel));
                            }
                        }
                    }
                    break;
                case GemSlotState.GemSlotState_Open:
                    {
                        GemSlotInfo emptySlotInfo = CGameWorld.GetItemManager().getGemHoleInfo(slotInfo.parttype, slotInfo.slotIndex);
                        IcRole serventRole = CGameWorld.MainRole().GetServantByDataId(slotInfo.serventId);
                        // Compares the servant's attribute 22 with the hole's needLevel. If it is
                        // below, a message is pushed, and the gem list is not requested and the
                        // slot is not highlighted.
                        if (serventRole.GetAttr(22) < emptySlotInfo.needLevel)
                        {
                            IcMessageQueue.PushMessage(string.Format(Language.Get("Text_equipGemLevel"), emptySlotInfo.needLevel));
                            return;
                        }
                        // SendMessageUpwards calls ShowGemsList on components of this object and
                        // its ancestors, passing the slot info.
                        SendMessageUpwards("ShowGemsList", slotInfo); 
                        
                        ShowSelect(true);
                    }
                    break;
                case GemSlotState.GemSlotState_equipped:
                    SendMessageUpwards("ShowGemsList", slotInfo);                    
                    ShowSelect(true);
                    break;
            }
        }
    }

    public void setSlotInfo(RoleGemSlotInfo info)
    {
        slotInfo = info;
        if (slotInfo.state == GemSlotState.GemSlotState_unOpen)
        {
            lock_icon.enabled = true;
            icon.enabled = false;
            m_lvlInfo.SetActive(false);
        }
        else if (slotInfo.state == GemSlotState.GemSlotState_canOpen)
        {
            lock_icon.enabled = false;
            icon.enabled = false;
            m_lvlInfo.SetActive(false);
        }
        else
        {            
            lock_icon.enabled = false;
            icon.enabled = true;
            m_lvlInfo.SetActive(true);
            // If Search finds no item, the icon stays enabled with whatever sprite and level text
            // it had before.
            CIsItem currItem = CGameWorld.GetItemManager().Search(info.gemID);
            if (currItem != null)
            {
                m_gemLvl.text = currItem.m_iSmithingLvl.ToString();
                if (select_icon == null)
                {                    
                    // Used only when no select_icon is assigned. For example, m_iVNum1 values of
                    // 20 or 21 select "bigred", and unlisted values keep the current sprite.
                    switch (currItem.m_iVNum1)
                    {
                        case 20:
                        case 21:
                            icon.spriteName = "bigred"; 
                            break;
                        case 2:
                            icon.spriteName = "bigyellow"; 
                            break;                         
                        case 4:
                            icon.spriteName = "bigorange";
                            break;                         
                        case 1:
                            icon.spriteName = "biggreen"; 
                            break;                         
                        case 3:
                            icon.spriteName = "bigpruple";
                            break;                         
                        case 5:
                            icon.spriteName = "bigbule";
                            break;
                    }
                }
                else
                {                    
                    icon.spriteName = currItem.IconSprite; 
                }
            }
        }        
    }

    //购买装备栏
    void confirmOpen(object[] parsm)
    {
        CNet Net = CGameWorld.GetApp().MapNet;
        // Returns without sending when there is no map connection or no packet can be started.
        if (Net == null)
            return;
        CG_CmdPacket packet = Net.BeginWrite();
        if (packet == null)
            return;
        // parsm[0] must hold a boxed int, because the unboxing cast fails on any other type.
        int index = (int)parsm[0];
        // The short and byte command values come before the payload. The payload holds the servant
        // id, the part type and the socket index, in that order.
        packet.WriteShort((short)1025);
        packet.WriteByte((sbyte)91);
        packet.WriteInt(slotInfo.serventId);
        // The part type is narrowed to a signed byte, so values above 127 wrap.
        packet.WriteByte((sbyte)(int)slotInfo.parttype);
        packet.WriteByte((sbyte)index); // idx
        Net.Send(packet);
    }
}

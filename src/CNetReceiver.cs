/*
 * Turns server command packets into changes to client game state and UI. Each public static net_*
 * method receives a command id and a CG_CmdPacket whose read position sits at the payload. It
 * returns false at once for a null packet. Most handlers then read a signed-byte sub-command and
 * switch on it, reading the remaining fields in wire order and passing them to singletons reached
 * through CGameWorld, or to panel managers on IcCommonUIManager.Instance, which may be null when
 * that panel is closed. Reads advance the packet, so each case has to consume exactly the fields
 * the sender wrote, in that order. Many cases call WaitClose before they parse, and the three
 * small static methods are message-box button callbacks.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Holds only static handlers and callbacks. The constructor is empty and there are no fields, so
/// any state a handler changes lives on CGameWorld objects, static UI managers or static data
/// classes such as IcOpActivityData.
/// </summary>
class CNetReceiver
{
    public CNetReceiver() { }

    #region CMD_LOGIN
    /// <summary>
    /// Handles the login reply. Success codes save player preferences, notify LoginNet, and then
    /// choose between entering the role selected at index 0 and opening role creation, depending on
    /// the role id. The change-world code opens a scene-server connection. Any other code closes
    /// the login connection and shows a failure message picked by an inner switch. The method
    /// returns true for every code and false only when the packet is null.
    /// </summary>
    public static bool net_r2c_login_chat(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;
        // The reply code comes first, and it decides how many fields follow and which of them are
        // present.
        sbyte cmd = pPacket.ReadSByte();

        switch (cmd)
        {
            // Both success codes share this path. The fields they carry differ only in the block
            // guarded just below.
            case SMsgLogin_Chat.LOGIN_IN_OK:
            case SMsgLogin_Chat.LOGIN_CREATE_IN_OK:
                if (IcCommonUIManager.Instance.LoginPanelManage != null)
                {
                    IcCommonUIManager.Instance.LoginPanelManage.SavePlayerPref();
                }
                CGameWorld.GetApp().LoginNet.OnLogin();

                // Only LOGIN_IN_OK carries three extra fields before the role id: a new-password
                // int stored on MapNet, a month-card sbyte that is read to advance the reader, and
                // the GM power sbyte. LOGIN_CREATE_IN_OK leaves them out, so reading them for that
                // code would make the role-id read start three fields too late.
                if (cmd != SMsgLogin_Chat.LOGIN_CREATE_IN_OK)
                {
                    int iNewPwd = pPacket.ReadInt();
                    CGameWorld.GetApp().MapNet.NewPwd = iNewPwd;
                    sbyte cMonthCardState = pPacket.ReadSByte();
                    CGameWorld.GetApp().GMPower = pPacket.ReadSByte();
                }

                {
                    // The role id is read as an int and widened to long. A positive value means a
                    // role exists, and index 0 is selected. Zero or a negative value closes the
                    // login wait and sets NextGameStatus to role creation. For example, a
                    // brand-new account that sends 0 lands on the create-role screen.
                    long roleId = pPacket.ReadInt();

                    if (roleId > 0)
                    {
                        CGameWorld.GetGameHandler().SelectRole(0);
                    }
                    else
                    {
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);
                        CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusCreateRole;
                    }
                }
                break;

            case SMsgLogin_Chat.LOGIN_IN_CHANGE_WORLD:
                // The map address string is read so the reader moves past it. The next line
                // replaces it with the app's ServerIp, so the scene connection uses that address
                // with the port and data id from this packet.
                string strMapIp = pPacket.ReadString();
                strMapIp = CGameWorld.GetApp().ServerIp;
                short nMapPort = pPacket.ReadShort();
                int iDataId = pPacket.ReadInt();
                // DataId is stored on MapNet before ConnectSceneServer is called, so it is in
                // place when the connection starts.
                CGameWorld.GetApp().MapNet.DataId = iDataId;
                CGameWorld.GetApp().ConnectSceneServer(strMapIp, nMapPort);
                break;

            // Every other code is treated as a failure. OnClose(false) closes the login
            // connection, the login wait is closed, and only then does the inner switch choose a
            // message. Codes the inner switch does not know are logged.
            default:
                CGameWorld.GetApp().LoginNet.OnClose(false);
                //关闭菊花
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);
                //弹提示
                switch (cmd)
                {
                    case SMsgLogin_Chat.LOGIN_IN_NOT_OK_USER: IcMessageQueue.PushMessage(Language.Get("error_login_name")); break;
                    case SMsgLogin_Chat.LOGIN_IN_NOT_OK_CREATE_USER: IcMessageQueue.PushMessage(Language.Get("error_login_create_user")); break;
                    case SMsgLogin_Chat.LOGIN_IN_NOT_OK_NO_USER: IcMessageQueue.PushMessage(Language.Get("error_login_user")); break;
                    case SMsgLogin_Chat.LOGIN_IN_NOT_OK_PW: IcMessageQueue.PushMessage(Language.Get("error_login_pwd")); break;
                    case SMsgLogin_Chat.LOGIN_IN_NOT_OK_HAVE_USER: IcMessageQueue.PushMessage(Language.Get("error_user_have")); break;
                    // A version mismatch shows a box whose button callback is ApplicationQuit, so
                    // confirming it closes the game.
                    case SMsgLogin_Chat.LOGIN_IN_NOT_OK_NOT_SAME_VERSION: IcMessageBox.ShowMessage(Language.Get("error_game_ver"), Language.Get("OK"), ApplicationQuit); break;
                    // A kick-off shows the re-login box only while the game status is Loading. In
                    // any other status the kick is handled silently here.
                    case SMsgLogin_Chat.LOGIN_KICK_OFF_PLAYER:
                        if (CGameWorld.GetApp().CurrentGameStatus == EGameStatusType.EGameStatusLoading)
                            IcMessageBox.ShowMessage(Language.Get("error_login_again"), ClickLoginAgain);
                        break;
                    case SMsgLogin_Chat.LOGIN_IN_NOT_OK_NAME_NOT_SAME:/*玩家名字和账号不一致*/
                        break;
                    // This is the only failure code with a payload: a server-supplied text that is
                    // shown as-is in a message box.
                    case SMsgLogin_Chat.LOGIN_IN_NOT_OK_MSG:
                        string strErrInfo = pPacket.ReadString();
                        IcMessageBox.ShowMessage(strErrInfo);
                        break;
                    case SMsgLogin_Chat.LOGIN_IN_BECK_PLAYER:
                        IcMessageBox.PushMessage("账号已被封停");
                        break;
                    default:
                        IcLog.LogError(string.Format("Unhandled r2c_login_chat cmd = {0}", cmd));
                        break;
                }
                break;
        }
        return true;
    }

    /// <summary>
    /// Matches the params-array signature that IcMessageBox button callbacks use. It ignores its
    /// arguments and quits the application.
    /// </summary>
    static void ApplicationQuit(params object[] ps)
    {
        Application.Quit();
    }
    /// <summary>
    /// The button callback for the kick-off box. It asks LoginNet to log in again and ignores the
    /// callback arguments.
    /// </summary>
    static void ClickLoginAgain(params object[] args)
    {
        CGameWorld.GetApp().LoginNet.LoginAgain();
    }

    /// <summary>
    /// Handles role management replies from the login server: deleting a role, creating a role, and
    /// a set of numeric error codes whose message text is looked up by code.
    /// </summary>
    public static bool net_l2c_login_server(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;
        sbyte cmd = pPacket.ReadSByte();

        switch (cmd)
        {
            // DeletePlayerRole parses the rest of the packet. Only a true result refreshes the
            // role-select panel, and only if that panel exists. LoginAgain runs whatever the
            // result was.
            case SMsgLogin_Server.LOGIN_DELETE_ROLE:
                if (CGameWorld.GetGameHandler().DeletePlayerRole(pPacket))
                {
                    IcRoleSelected roleSelected = IcCommonUIManager.Instance.RoleSelectedManage;
                    if (roleSelected != null)
                    {
                        roleSelected.Refresh();
                    }
                }
                CGameWorld.GetGameHandler().LoginAgain();
                break;

            case SMsgLogin_Server.LOGIN_CREATE_ROLE:
                // The create wait is closed before parsing, so it closes even when AddPlayerRole
                // fails. On success the role at index 0 is selected at once.
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeCreate);
                if (CGameWorld.GetGameHandler().AddPlayerRole(pPacket))
                {
                    CGameWorld.GetGameHandler().SelectRole(0);
                }
                break;

            // These numeric codes are error results. Both the create wait and the login wait are
            // closed. The message key is built from the code, so code 62 looks up
            // "LoginInError_62". Code 66 closes the waits but shows no message.
            case 61:
            case 62:
            case 63:
            case 64:
            case 65:
            case 66:
            case 14:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeCreate);
                //关闭菊花
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);
                //弹提示
                if (cmd != 66)
                    IcMessageQueue.PushMessage(Language.Get(string.Format("LoginInError_{0}", cmd)));
                break;

            default:
                IcLog.LogError(string.Format("Unhandled l2c_login_server cmd = {0}", cmd));
                break;
        }
        return true;
    }

    /// <summary>
    /// Handles the scene server's login result and reset notices. LOGIN_IN_OK loads the main role
    /// and enters the game, or it resumes after a reconnect. LOGIN_RESET_DATA decides how to keep
    /// or leave the current map during a reconnect, and it sets m_bReconnect, which the next
    /// LOGIN_IN_OK checks. LOGIN_RESET_VALUE refreshes two panels, and LOGIN_IN_KICK only shows a
    /// message.
    /// </summary>
    public static bool net_r2c_login_ret(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;
        sbyte cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case SMsgLogin.LOGIN_IN_OK:
                {
                    //关闭菊花
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLogin);
                    IcMessageBox.CloseMessageBox();
                    // The map id is read before the main role's init info because that is where it
                    // sits in the packet. A nonzero value sends the player to the map server of
                    // Const.FisrtStroyMapId rather than to that id. Zero enters the map stored on
                    // the main role, m_iMapId.
                    int CurrentMapId = pPacket.ReadShort();
                    // If ReadMainRoleInitInfo fails, the failure is logged and entry goes on with
                    // whatever was read.
                    bool bReadInfo = CGameWorld.MainRole().ReadMainRoleInitInfo(pPacket);

                    if (!bReadInfo)
                    {
                        IcLog.LogError("LOGIN_IN_OK, ReadInitInfo failed");
                    }
                    // m_bReconnect separates a reconnect from a first entry. A reconnect only
                    // calls MapNet.OnLogin and replays lost payment orders. A first entry also
                    // sets the Play status, picks a map, submits SDK data, gathers user data and
                    // sends three item-manager requests.
                    if (CGameWorld.GetApp().m_bReconnect)
                    {
                        CGameWorld.GetApp().MapNet.OnLogin();
                        //重登补偿 
                        IOSIAPCallback.Instance.PayLostOrder();
                    }
                    else
                    {
                        // NextGameStatus is set to Play before MapNet.OnLogin and before the map
                        // change.
                        CGameWorld.GetApp().NextGameStatus = EGameStatusType.EGameStatusPlay;
                        CGameWorld.GetApp().MapNet.OnLogin();

                        if (CurrentMapId != 0)
                            CGameWorld.GetSceneManager().ChangeToMapServer(Const.FisrtStroyMapId);
                        else
                            CGameWorld.GetSceneManager().ChangeToMap(CGameWorld.MainRole().m_iMapId, false);

                        CGameWorld.GetSDKManager().SubmitDate();
                        CGameWorld.GetApp().GatherUserDataEnterGame();

                        // These three requests use constant arguments whose meaning lives in the
                        // item manager. They are sent only on a first entry, not on a reconnect.
                        CGameWorld.GetItemManager().SendToServer(4);
                        CGameWorld.GetItemManager().SendToServer(5);
                        CGameWorld.GetItemManager().SendToServer(6);
                    }
                }
                break;
            case SMsgLogin.LOGIN_RESET_DATA:
                #region 逻辑重置
                // m_bReplaceServant starts true, and only the branches that keep the current map
                // clear it. The map id and map type are then read as shorts, in that order.
                CGameWorld.GetGameHandler().m_bReplaceServant = true;
                int iReconnMapId = pPacket.ReadShort();
                int iReconnMapType = pPacket.ReadShort();
                CBaseMap currentMap = CGameWorld.GetMap();
                // A nonzero map type means the server places the player in an instance. The player
                // stays only when this is a reconnect and the current map's m_iId equals that
                // type. Otherwise SendDungeonLeave asks to leave.
                if (iReconnMapType != 0)
                {
                    //重连到副本，并存在归属计算
                    if (CGameWorld.GetApp().m_bReconnect && currentMap != null && currentMap.m_iId == iReconnMapType)
                    {
                        CGameWorld.GetGameHandler().m_bReplaceServant = false;
                    }
                    else
                    {
                        CGameWorld.GetSceneManager().SendDungeonLeave();
                    }
                }
                else
                {
                    // A zero map type with a current map during a reconnect keeps the player on
                    // the original map. A main-city map clears its own state and the UI for the
                    // reconnect. Any other map reloads iReconnMapId unless it is a floor map, and
                    // an arena-tower map then returns to the city.
                    if (currentMap != null && CGameWorld.GetApp().m_bReconnect)
                    {
                        //重连到原图并计算归属
                        CGameWorld.GetGameHandler().m_bReplaceServant = false;
                        if (currentMap.IsMainCityMap())
                        {
                            currentMap.ClearMapForReconnect();
                            IcCommonUIManager.Instance.ClearUIForReconnect();
                        }
                        else
                        {
                            // 楼层战重连数据不用重新载入
                            if (!currentMap.IsLouMap())
                            {
                                CGameWorld.GetSceneManager().ChangeToMap(iReconnMapId, true);
                            }
                            if (currentMap.IsArenaTowerMap())
                            {
                                CGameWorld.GetSceneManager().ReturnToCity();
                            }
                        }
                    }
                }
                // The flag is set after every LOGIN_RESET_DATA, whichever branch ran. A
                // LOGIN_IN_OK handled while it stays set takes the reconnect path and does not
                // enter a map again.
                CGameWorld.GetApp().m_bReconnect = true;
                #endregion
                break;
            case SMsgLogin.LOGIN_RESET_VALUE:
                #region 数据重置
                // This reset carries no payload. It raises the replace flag and refreshes the
                // hero-equip bag view and the make-item panel, each only if it is open.
                CGameWorld.GetGameHandler().m_bReplaceServant = true;
                if (IcCommonUIManager.Instance.HeroEquipManage != null)
                {
                    IcCommonUIManager.Instance.HeroEquipManage.ShowBackItem(0, false);
                }

                if (IcCommonUIManager.Instance.MakeItemManage != null)
                {
                    IcCommonUIManager.Instance.MakeItemManage.UpdateMakeItem();
                }

                #endregion
                break;
            case SMsgLogin.LOGIN_IN_KICK:
                // The kick notice only pushes a message. Nothing here closes the connection.
                IcMessageQueue.PushMessage(Language.Get("Text_ZhangHaoBeiFeng"));
                break;
            default:
                IcLog.LogError(string.Format("Unhandled r2c_login_ret cmd = {0}", cmd));
                break;
        }
        return true;
    }
    #endregion

    #region CMD_CHAT

    /// <summary>
    /// The chat payload is not read at all. Non-null packets are accepted and left unconsumed.
    /// </summary>
    public static bool net_r2c_chat(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        return true;
    }
    #endregion

    #region CMD_PLAYER
    /// <summary>
    /// Applies attribute updates to the main role and its servants, plus stage-card and pack
    /// results. The switch has no default, so unknown sub-commands are ignored silently and still
    /// return true.
    /// </summary>
    public static bool net_r2c_update_attr(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        int cmd = pPacket.ReadSByte();

        switch (cmd)
        {
            // Five fields are read in a fixed order and with fixed widths: int, short, int, sbyte,
            // short. Each goes into one attribute on the main role through its CBaseCreature
            // SetAttr. Changing the width of any one of them shifts every later read.
            case SMsgPlayer.PLAYER_UPDATE_CLIENT_ONE:
                IcPlayer player = CGameWorld.MainRole();
                (player as CBaseCreature).SetAttr((int)IPD.LEVEL_EXP, pPacket.ReadInt());
                (player as CBaseCreature).SetAttr(ECreature.TalentPointEx, pPacket.ReadShort());
                (player as CBaseCreature).SetAttr(ECreature.TalentPointPVP, pPacket.ReadInt());
                (player as CBaseCreature).SetAttr(ECreature.MonthCardStatus, pPacket.ReadSByte());
                (player as CBaseCreature).SetAttr(ECreature.CampaignPoint, pPacket.ReadShort());
                break;
            case SMsgPlayer.PLAYER_UPDATE_CLIENT_BASE:
                IcPlayer player2 = CGameWorld.MainRole();
                // Exactly ESaveAttrIndex_Max ints are expected, and the i-th int goes to
                // save-attribute slot i. If the server sends fewer or more, the block is
                // misaligned.
                for (int i = 0; i < (int)ESaveAttrIndex.ESaveAttrIndex_Max; ++i)
                {
                    player2.SetSaveAttr(i, pPacket.ReadInt());
                }
                break;
            // The servant is found by data id. The index and value are read only when it exists;
            // since nothing follows them, skipping them is harmless. Setting AllAttr or
            // AllAttrRate triggers CountAttr. A servant with a host and a help index of 0 or more
            // is detached from the host before the recount and attached again after it.
            case SMsgPlayer.PLAYER_UPDATE_SERVANT_BASE:
                int iDataId = pPacket.ReadInt();
                IcRole pServant = CGameWorld.MainRole().GetServantByDataId(iDataId);
                if (pServant != null)
                {
                    int iIndex = pPacket.ReadSByte();//Index = eCreatureAttribute
                    pServant.SetAttr(iIndex, pPacket.ReadInt());
                    if (iIndex == (int)ECreature.AllAttr || iIndex == (int)ECreature.AllAttrRate)
                    {
                        //如果是故事组服务器招来的英雄 Hoster在英雄身上
                        if (pServant.m_pHoster != null && pServant.m_iHelpIndex >= 0)
                        {
                            pServant.m_pHoster.AttachOrDetachServant(false, pServant);
                            pServant.CountAttr();
                            pServant.m_pHoster.AttachOrDetachServant(true, pServant);
                        }
                        else
                        {
                            pServant.CountAttr();
                        }
                    }
                }
                break;
            // Uses the same data-id lookup but writes a temporary attribute through SetTmpAttr. No
            // recount follows.
            case SMsgPlayer.PLAYER_UPDATE_SERVANT_TMPATTR:
                int iSerId = pPacket.ReadInt();
                IcRole pTempServant = CGameWorld.MainRole().GetServantByDataId(iSerId);
                if (pTempServant != null)
                {
                    int iIndex = (int)pPacket.ReadSByte();
                    pTempServant.SetTmpAttr(iIndex, pPacket.ReadInt());
                }
                break;
            // Unlike the two cases above, this one looks the servant up with GetServant rather
            // than GetServantByDataId. It writes a base attribute without recounting.
            case SMsgPlayer.PLAYER_UPDATE_SERVANT_FAC_BASE:
                int iServantId = pPacket.ReadInt();
                IcRole pFacServant = CGameWorld.MainRole().GetServant(iServantId);
                if (pFacServant != null)
                {
                    int iIndex = (int)pPacket.ReadSByte();

                    pFacServant.SetAttr(iIndex, pPacket.ReadInt());
                }
                break;

            // Replaces the whole stage-card list. The existing entries are cleared first, then
            // count entries are read, each as a short gate id, an sbyte state and an sbyte star.
            // With a count of 2, eight bytes follow the count. A count of 0 leaves the list empty.
            // The chapter-box check runs once at the end.
            case SMsgPlayer.PLAYER_UPDATE_CARD://关卡卡
                int iCardGateId = 0;
                int iCardState = 0;
                int iCardStar = 0;

                int icardCount = pPacket.ReadShort();
                IcPlayer mainRole8 = CGameWorld.MainRole();
                mainRole8.ClearGuanInfo();

                for (int i = 0; i < icardCount; ++i)
                {
                    iCardGateId = pPacket.ReadShort();
                    iCardState = pPacket.ReadSByte();
                    iCardStar = pPacket.ReadSByte();
                    mainRole8.AddGuanKaStar(iCardGateId, iCardState, iCardStar);
                }
                mainRole8.CleckChapterBox();
                break;
            // Updates or adds a single stage entry with the same three fields, without clearing
            // the list, and then rechecks the chapter boxes.
            case SMsgPlayer.PLAYER_UPDATE_CARD_ONE:
                int iCardGateId5 = pPacket.ReadShort();
                int iCardState5 = pPacket.ReadSByte();
                int iCardStar5 = pPacket.ReadSByte();

                IcPlayer mainRole5 = CGameWorld.MainRole();
                mainRole5.AddGuanKaStar(iCardGateId5, iCardState5, iCardStar5);
                mainRole5.CleckChapterBox();
                break;

            // The whole packet goes to the make panel. When that panel is closed the payload is
            // left unread and the update is dropped.
            case SMsgPlayer.PLAYER_UPDATE_PACK_SPACE://背包容量
                if (null != IcCommonUIManager.Instance.MakePanelManage)
                {
                    IcCommonUIManager.Instance.MakePanelManage.ReturnAdvance(pPacket);
                }
                break;
            case SMsgPlayer.PLAYER_UPDATE_PACK_STARUP://星级变化
                if (null != IcCommonUIManager.Instance.MakePanelManage)
                {
                    IcCommonUIManager.Instance.MakePanelManage.ReturnStarUp(pPacket);
                }
                break;
            case SMsgPlayer.PLAYER_UPDATE_SERVANT_JUNXIAN:
                {
                    // All three fields are read before the servant lookup, so the packet is
                    // consumed even when the hero is not found.
                    int iHeroId = pPacket.ReadInt();
                    int iIndex = pPacket.ReadSByte();
                    int iValue = pPacket.ReadInt();
                    IcRole pServan = CGameWorld.MainRole().GetServantByDataId(iHeroId);
                    if (pServan != null)
                    {
                        pServan.SetAttr(iIndex, iValue);
                    }
                }
                break;
            case SMsgPlayer.PLAYER_UPDATE_SERVANT_EXP:
                {
                    // The hero id, the new value and the experience gain are read first. The value
                    // is stored into the TalentPointPVP attribute, and the gain is shown with the
                    // hero's name.
                    int iHeroId = pPacket.ReadInt();
                    int iValue = pPacket.ReadInt();
                    int iExpAdd = pPacket.ReadInt();
                    IcRole pServan = CGameWorld.MainRole().GetServantByDataId(iHeroId);
                    if (pServan != null)
                    {
                        pServan.SetAttr((int)ECreature.TalentPointPVP, iValue);
                        IcCommonUIManager.Instance.ShowExpAdd(iExpAdd, pServan.GetName());
                    }
                }
                break;
        }
        return true;
    }
    #endregion

    #region CMD_ITEM
    /// <summary>
    /// The first byte names the item container. Debris and gem containers hand the rest of the
    /// packet to their own managers and return those managers' results. Any other container reads a
    /// second byte as the sub-command. A false from a container reader, or an unknown item-use
    /// type, makes the handler return false.
    /// </summary>
    public static bool net_r2c_update_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        sbyte keyWord = pPacket.ReadSByte();

        if (keyWord == (sbyte)EItemContainer.ITEM_DEBRIS)
        {
            return CGameWorld.GetDebrisManage().ReceAllDebris(pPacket);
        }
        else if (keyWord == (sbyte)EItemContainer.ITEM_GEMS)
        {
            sbyte gemType = pPacket.ReadSByte();
            return CGameWorld.GetGemsManage().ReceAllGems(gemType, pPacket);
        }

        sbyte cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            // Full updates and put-on updates let the container parse the rest with the
            // sub-command. A false from ReadUpdate is passed back to the caller. A missing
            // container leaves the payload unread and returns true.
            case SMsgItem.ITEM_UPDATE_ALL:
            case SMsgItem.ITEM_UPDATE_PUTON:
                CIsContainer pContainer = CGameWorld.MainRole().GetItemContainer((EItemContainer)keyWord);
                if (pContainer != null)
                {
                    if (!pContainer.ReadUpdate(cmd, pPacket))
                        return false;
                }
                break;
            case SMsgItem.ITEM_UPDATE_PET:
                {
                    // A positive hero id refreshes one item equipped on that servant. The hero id,
                    // and for a found servant the item id, are read. The item is detached, its
                    // data is cleared and re-read from the packet, and then it is attached again,
                    // so the servant picks up the item's fresh data. A hero id of 0 or less falls
                    // back to the main role's container reader.
                    int iHeroId = pPacket.ReadInt();
                    if (iHeroId > 0)
                    {
                        IcRole pServan = CGameWorld.MainRole().GetServantByDataId(iHeroId);
                        if (pServan != null)
                        {
                            int iItemDataId = pPacket.ReadInt();
                            CIsObject pt = pServan.GetEquipBox().FindPetItemById(iItemDataId);
                            if (pt != null)
                            {
                                pServan.PetDetachItem(pt);
                                pt.QueryData().Clear();
                                pt.ReadDataInfo(pPacket);
                                pServan.PetAttachItem(pt);
                            }
                        }
                    }
                    else
                    {
                        CIsContainer pMainRoleContainer = CGameWorld.MainRole().GetItemContainer((EItemContainer)keyWord);
                        if (pMainRoleContainer != null)
                        {
                            if (!pMainRoleContainer.ReadUpdate(cmd, pPacket))
                                return false;
                        }
                    }
                }
                break;
            case SMsgItem.ITEM_UPDATE_STRENGTH:
                // Reads the item id, the hero data id and the result code. A code of 0 or less
                // shows a failure and reads nothing more. Otherwise a hero id of 0 or less looks
                // in the backpack, with a null hero passed on, and a positive id looks in that
                // servant's equip box.
                int iItemId = pPacket.ReadInt();
                int iHeroDataId = pPacket.ReadInt();
                sbyte cRetCode = pPacket.ReadSByte();
                if (cRetCode <= 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("TextStrengthItemFail"));
                }
                else
                {
                    CIsObject pItem = null;
                    IcRole pHero = null;
                    if (iHeroDataId <= 0)
                    {
                        pItem = CGameWorld.MainRole().GetBackPack().QueryItemId(iItemId);
                    }
                    else
                    {
                        pHero = CGameWorld.MainRole().GetServantByDataId(iHeroDataId);
                        if (pHero != null)
                        {
                            pItem = pHero.GetEquipBox().FindPetItemById(iItemId);
                        }
                    }

                    pItem.QianghuaItem(cRetCode, pHero);

                    if (IcCommonUIManager.Instance.MakePanelManage != null)
                    {
                        IcCommonUIManager.Instance.MakePanelManage.UpdateStrength(pItem, cRetCode);
                    }
                    // A trailing sbyte follows only on the success path. A value above 0 shows a
                    // message formatted with the result code and that value.
                    sbyte cIsFail = pPacket.ReadSByte();
                    if (cIsFail > 0)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("FormatStrengthRet"), cRetCode, cIsFail));
                    }
                }
                break;

            // Polishing and engraving results go to the make panel unread. With the panel closed
            // the packet is ignored.
            case SMsgItem.ITEM_UPDATE_POLISHED:
                if (null != IcCommonUIManager.Instance.MakePanelManage)
                {
                    IcCommonUIManager.Instance.MakePanelManage.UpdatePolished(pPacket);
                }
                break;
            case SMsgItem.ITEM_UPDATE_MINGKE:
                if (null != IcCommonUIManager.Instance.MakePanelManage)
                {
                    IcCommonUIManager.Instance.MakePanelManage.UpdateMingKe(pPacket);
                }
                break;
            case SMsgItem.ITEM_UPDATE_FULL_BAG:   //通知背包满
                {

                    // When the container exists, the object id int and a short are read. The
                    // object is looked up, but nothing further is done with it here.
                    CIsContainer pc = CGameWorld.MainRole().GetItemContainer((EItemContainer)keyWord);
                    if (pc != null)
                    {
                        int objID = pPacket.ReadInt();
                        CIsObject pIsObj = pc.QueryItemId(objID);
                        short id = pPacket.ReadShort();
                    }
                }
                break;
            case SMsgItem.ITEM_UPDATE_NUM:
                {
                    // Updates a stack count. The old count is taken before it is overwritten, so
                    // the popup shows new minus old: going from 3 to 5 shows +2 and from 5 to 3
                    // shows -2. If the container or the object is missing, the short is not read.
                    CIsContainer pUpdateNumContainer = CGameWorld.MainRole().GetItemContainer((EItemContainer)keyWord);
                    if (pUpdateNumContainer != null)
                    {
                        int objId = pPacket.ReadInt();
                        CIsObject pIsObj = pUpdateNumContainer.QueryItemId(objId);
                        if (pIsObj != null && pIsObj.QueryData() != null)
                        {
                            int itemNum = pIsObj.QueryData().GetAttr((int)EItemAttribute.EIA_ITEM_NUM);
                            short updateNum = pPacket.ReadShort();
                            pIsObj.QueryData().SetAttr((int)EItemAttribute.EIA_ITEM_NUM, updateNum);

                            IcCommonUIManager.Instance.ShowItemNumChange(pIsObj, updateNum - itemNum);

                            if (null != IcCommonUIManager.Instance.HeroEquipManage)
                            {
                                IcCommonUIManager.Instance.HeroEquipManage.RefreshItemBackNum(pIsObj);
                            }
                        }
                    }
                }
                break;
            case SMsgItem.ITEM_UPDATE_USE:
                {
                    // The use-item wait is closed first. The static item id and the use count are
                    // read, and the item table is searched. If the item is not found, everything
                    // up to the selection refresh is skipped.
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUseItem);
                    short itemId = pPacket.ReadShort();
                    short useNum = pPacket.ReadShort();

                    CIsItem pItem = CGameWorld.GetItemManager().Search(itemId);
                    if (pItem != null)
                    {
                        if (null != IcCommonUIManager.Instance.HeroEquipManage)
                        {
                            IcCommonUIManager.Instance.HeroEquipManage.RefreshItemBackNum(null);
                        }
                        // The amount shown is the item's m_iVNum0 times the use count, so an item
                        // worth 50 used 3 times shows 150. The item type picks the localized
                        // format string.
                        int addNum = pItem.m_iVNum0 * useNum;
                        switch (pItem.m_eType)
                        {
                            case EIsType.EIS_USE_TILI:
                                string strName = Language.Get("AddTiLi");
                                IcMessageQueue.PushMessage(string.Format(strName, addNum));
                                break;
                            case EIsType.EIS_USE_VIP_MONEY:
                                string strName1 = Language.Get("AddVipMoney");
                                IcMessageQueue.PushMessage(string.Format(strName1, addNum));
                                break;
                            case EIsType.EIS_USE_SKILL_POINT:
                                {
                                    string strName2 = Language.Get("AddSkillPoint");
                                    IcMessageQueue.PushMessage(string.Format(strName2, addNum));
                                }
                                break;
                            case EIsType.EIS_USE_GUILD_GONGXIAN:
                                {
                                    string strName3 = Language.Get("AddGuildGongXian");
                                    IcMessageQueue.PushMessage(string.Format(strName3, addNum));
                                }
                                break;
                            case EIsType.EIS_USE_SHENGWANG:
                                {
                                    string strName4 = Language.Get("AddShengWang");
                                    IcMessageQueue.PushMessage(string.Format(strName4, addNum));
                                }
                                break;
                            case EIsType.EIS_USE_NAILI:
                                {
                                    string strName5 = Language.Get("AddNaiLi");
                                    IcMessageQueue.PushMessage(string.Format(strName5, addNum));
                                }
                                break;
                            case EIsType.EIS_USE_RONGYU:
                                {
                                    string strName6 = Language.Get("AddRongYu");
                                    IcMessageQueue.PushMessage(string.Format(strName6, addNum));
                                }
                                break;
                            case EIsType.EIS_USE_FENGMOSHI:
                                {
                                    string strName7 = Language.Get("AddFengMoShi");
                                    IcMessageQueue.PushMessage(string.Format(strName7, addNum));
                                }
                                break;
                            default:
                                // An item type outside the listed use types returns false at once,
                                // so the selection-UI refresh below is skipped for it.
                                return false;
                        }
                    }
                    // Instance is tested as a Unity object before AddSelectionUI is touched. This
                    // refresh also runs when the item was not found in the table.
                    if (IcCommonUIManager.Instance && IcCommonUIManager.Instance.AddSelectionUI != null)
                    {
                        IcCommonUIManager.Instance.AddSelectionUI.RefreshInfo();
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("Unhandled r2c_update_item cmd = {0}", cmd));
                break;
        }
        return true;
    }
    #endregion

    #region CMD_TASK
    /// <summary>
    /// Updates the task manager: full task list loads, counters, daily-task answers and resets, and
    /// the online-gift timer that net_r2c_even reads later.
    /// </summary>
    public static bool net_r2c_update_task(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        sbyte cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case SMsgTask.TASK_UPDATE_TASK:
                // The task id is read, and nothing else is done with this sub-command.
                short taskId = pPacket.ReadShort();
                break;
            // This case and the next one read nothing and change nothing.
            case SMsgTask.TASK_UPDATE_PROPERTY_SYNCH:   //接收到此消息 任务不进入制作中状态
                {
                }
                break;
            case SMsgTask.TASK_UPDATE_SUB_TASK_SYNCH:   //与服务进度同步
                {
                }
                break;
            case SMsgTask.TASK_UPDATE_LIST:
                // The order here is the packet layout. After clearing, the mask, the task list and
                // the daily tasks are each read from where the previous reader stopped, so no call
                // can be moved or dropped alone.
                CGameWorld.GetTaskManager().ClearAllTask();
                CGameWorld.GetTaskManager().ReadTaskMask(pPacket);
                CGameWorld.GetTaskManager().UpdateTaskFromServer(pPacket);
                //读取日常任务
                CGameWorld.GetTaskManager().ReadDailyTask(pPacket);
                break;
            case SMsgTask.TASK_UPDATE_FINISH_NUM:
                {
                    short taskNum = pPacket.ReadShort();

                    CGameWorld.GetTaskManager().UpdateTaskNum(taskNum);
                }
                break;
            case SMsgTask.TASK_RESULT_OPT_DAILY_ANSWER:
                // The daily-task wait is closed, then the result is read. A failure shows its
                // message and leaves the daily list unread. Success reloads the daily tasks from
                // the rest of the packet.
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUpdateDailyTask);
                //更新日常任务
                EToClientMsg eMsgRetDaliy = (EToClientMsg)pPacket.ReadSByte();
                if (eMsgRetDaliy != EToClientMsg.Msg_Succes)
                {
                    Language.ShowToClientMsg(eMsgRetDaliy);
                }
                else
                {
                    CGameWorld.GetTaskManager().ReadDailyTask(pPacket);
                }
                break;
            case SMsgTask.TASK_RESET_DAILY_ANSWER:
                //刷新日常任务
                CGameWorld.GetTaskManager().ResetDailyTask();

                break;
            case SMsgTask.TASK_UPDATE_ON_LINE_GIFT:
                // These two static fields hold the next online-gift time and index.
                // EVENT_ONLINE_GIFT in net_r2c_even reads the stored index before replacing it.
                IcOpActivityData.onlineGiftGetTime = pPacket.ReadInt();
                IcOpActivityData.onlineGiftIndex = pPacket.ReadSByte();

                break;
            default:
                IcLog.LogError(string.Format("Unhandled r2c_update_task cmd = {0}", cmd));
                break;
        }
        return true;
    }
    #endregion

    #region CMD_EVENT
    /// <summary>
    /// Handles the general event channel: login completion, synchronized values and time, broadcast
    /// messages, activity award claims, red envelopes, name changes, shop updates and more. Award
    /// claims mostly follow one pattern: a success byte, an award index, a panel update, closing
    /// the wait, then an award popup built from the item manager's table for that index. Unknown
    /// sub-commands are logged, and the method returns true.
    /// </summary>
    public static bool net_r2c_even(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        sbyte cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case SMsgEvent.EVENT_TEAM_FIGHT_END:
                CGameWorld.GetSceneManager().TeamFightEnd(pPacket);
                break;
            case SMsgEvent.EVENT_GET_VEIW_ROLES:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLookPlayer);
                // LoadData parses the looked-at player. The look panel opens only when parsing
                // succeeds.
                if (CGameWorld.GetLookPlayerData().LoadData(pPacket))
                {
                    IcCommonUIManager.Instance.ShowWindow("lookpanel");
                }
                break;
            case SMsgEvent.EVENT_HP_FOR_PLANE_MONSTER:
                CGameWorld.MainRole().UpLineHp(pPacket);
                break;
            case SMsgEvent.EVENT_INIT_DATA_OVER:
                // Marks the end of initial data. There is no payload. LoginAllOk is set before the
                // city, handle and guide UIs are enabled, and the current level is recorded with
                // the level-up flag cleared so later level checks start from here.
                CGameWorld.GetApp().LoginAllOk = true;

                if ( IcCityUIManager.Instance != null )
                {
                    IcCityUIManager.Instance.OnCityUiEnable();
                }

                if (IcCommonUIManager.Instance.CityHandUIManage != null)
                {
                    IcCommonUIManager.Instance.CityHandUIManage.OnCityHandleEnable();
                    IcCommonUIManager.Instance.CityHandUIManage.SetStrengthTip();//更新强化提示红点
                }
                if (IcNewGuideManagerUI.Instance != null)
                {
                    IcNewGuideManagerUI.Instance.gameObject.SetActive(true);
                    IcNewGuideManagerUI.Instance.SetGuildId();
                }

                if (CGameWorld.GetSDKManager() != null)
                {
                    CGameWorld.GetSDKManager().SendTMLoginMsg();
                }
                CGameWorld.GetUIDataManager().CurrentLvl = CGameWorld.MainRole().GetLevel();
                CGameWorld.GetUIDataManager().BLvlUp = false;//是否升级

                if (CGameWorld.MainRole() != null)
                {
                    int mainRoleLevel = CGameWorld.MainRole().GetLevel();
                    CGameWorld.GetRoleManager().SetInitButtonGuide(mainRoleLevel);
                }

                // A guild id above 0 triggers four guild requests: the player's guild, the helper
                // list, the member list and the city info.
                if (CGameWorld.MainRole().m_iGuildId > 0)
                {
                    CGameWorld.GetGuildDataManage().LookMyGuild();//进入游戏重新拉一次请求帮会信息
                    CGameWorld.GetGuildDataManage().SendShowAllMecenary();
                    CGameWorld.GetGuildDataManage().LookAllMember();
                    CGameWorld.GetGuildDataManage().LookXinYangCityInfo();
                }
                CGameWorld.GetApp().GatherUserDataEnterGame();
                //初始化好感度
                CGameWorld.GetItemManager().LookStateGodGiveSurprise();
                break;
            case SMsgEvent.EVENT_SYNCH_CLIENT_TIME:
                // serverTime is replaced by the int sent here. The guild refusal case in
                // net_l2c_guild_command subtracts it from a deadline to show the time left.
                CGameWorld.GetApp().serverTime = pPacket.ReadInt();
                break;
            case SMsgEvent.EVENT_SYNCH_VALUE:
                CGameWorld.MainRole().ReadValue(pPacket);
                break;
            case SMsgEvent.EVENT_SYNCH_CLEAR_VALUE:
                CGameWorld.MainRole().ReadClearValue(pPacket);
                break; 
            case SMsgEvent.EVENT_CLEAR_DAY_STATE:
                //清理每日状态
                CGameWorld.MainRole().ClearAllServantDayState();
                break;
            case SMsgEvent.EVENT_UPDATE_VALUE:
                CGameWorld.MainRole().UpdateValue(pPacket);
                break;
            case SMsgEvent.EVENT_UPDATE_SAVE_ATTR:
                CGameWorld.MainRole().UpdateSaveAttr(pPacket);
                break;         
            case SMsgEvent.EVENT_UPDATE_DOWNTIME:
                CGameWorld.MainRole().UpdateDownTime(pPacket);
                break;
            // The lottery manager is tested as a Unity object. When it is closed, this draw result
            // and the exchange result below are dropped without being read.
            case SMsgEvent.EVENT_RAND_JIANG://运营商抽奖活动
                if (IcCommonUIManager.Instance.LotteryUIManage)
                {
                    IcCommonUIManager.Instance.LotteryUIManage.ReadRandJiang(pPacket);
                }
                break;
            case SMsgEvent.EVENT_IMMED_JIANG://运营商兑换活动
                if (IcCommonUIManager.Instance.LotteryUIManage)
                {
                    IcCommonUIManager.Instance.LotteryUIManage.ReadRandItem(pPacket);
                }
                break;
            case SMsgEvent.EVENT_UPDATE_LIPIN:
                CGameWorld.GetMailDataManage().ReceGetLiPin(pPacket);
                break;
            case SMsgEvent.EVENT_UPDATE_JUNXIAN://主角升级  图鉴中更新军衔
                // A positive player id that resolves to a known role has its rank byte read and
                // set. If that role is the current fight role, the main role gets the same rank
                // too. Otherwise the rank byte is left unread.
                int iPlayerId = pPacket.ReadInt();
                if (iPlayerId > 0)
                {
                    IcRole pHero = CGameWorld.GetRoleManager().GetRole(iPlayerId);
                    if (pHero != null)
                    {
                        sbyte cJunxianId = pPacket.ReadSByte();
                        pHero.SetJunXian(cJunxianId);
                        if (pHero == CGameWorld.FightRole())
                        {
                            (CGameWorld.MainRole() as IcRole).SetJunXian(cJunxianId);
                        }
                    }
                }
                break;
            case SMsgEvent.EVENT_MESSAGE_BIG://将服务器消息弹出
                {
                    // The text and the display type are read first. Empty text shows nothing. The
                    // type chooses a message box, a floating message, a chat line or a scrolling
                    // billboard, and the billboard also sends the text as a system chat line. A
                    // type not listed shows nothing.
                    string msg = pPacket.ReadString();
                    sbyte type = pPacket.ReadSByte();
                    if (string.IsNullOrEmpty(msg))
                        break;
                    if (type == (sbyte)EMessageType.EMT_TYPE_BOX)
                    {
                        IcMessageBox.PushMessage(msg);
                    }
                    else if (type == (sbyte)EMessageType.EMT_TYPE_FLOAT)
                    {
                        IcMessageQueue.PushMessage(msg);
                    }
                    else if (type == (sbyte)EMessageType.EMT_TYPE_CHAT)
                    {
                        //聊天的 将msg输出到聊天信息栏
                        IcChatUIData.PushMessage(msg, string.Empty);
                    }
                    else if (type == (sbyte)EMessageType.EMT_TYPE_PAOMA)
                    {
                        //跑马灯
                        IcBillboard.PushMessage(msg, IcBillboard.Priority.System, 1);
                        CGameWorld.GetUIManager().GetChatUIData().SendSystem(msg);
                    }
                }
                break;
            case SMsgEvent.EVENT_RESURRECTION://获取复活信息
                // Only a result of ER_Success opens the resurrection panel. Other results are
                // ignored.
                short ret = pPacket.ReadShort();
                if (ret == (short)EResult.ER_Success)
                {
                    IcCommonUIManager.Instance.ShowResurrePanel();
                }
                break;
            case SMsgEvent.EVENT_RESOURCE_CHANGE:
                // The result is shown through ShowToClientMsg whatever its value, so success also
                // produces whatever message that code maps to.
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLueDuoFight);
                sbyte retChange = pPacket.ReadSByte();
                Language.ShowToClientMsg((EToClientMsg)retChange);
                break;
            case SMsgEvent.EVENT_BATTLE_AWARD:
                CGameWorld.GetArenaDataManage().ReadPlunderAward(pPacket);
                break;
            case SMsgEvent.EVENT_EXCHANGE:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLottery);
                if (null != IcCommonUIManager.Instance.LotteryUIManage)
                {
                    IcCommonUIManager.Instance.LotteryUIManage.UpdateDuiHuan(true);
                }
                break;
            case SMsgEvent.EVENT_EVEN_KITE://奇愿活动   重上线后 更新奇愿数据
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeActivity);
                if (null != IcCommonUIManager.Instance.ActivityManage)
                {
                    IcCommonUIManager.Instance.ActivityManage.ReadQiYuan(pPacket);
                }
                break;

            case SMsgEvent.EVEN_BLACK_STORE:
                // The shop data is read before the wait closes, so the panel's data is already in
                // place when the wait ends.
                CGameWorld.GetYZShopDataManage().ReadUpdateYZShop(pPacket);
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLookHeiShi);
                break;
            case SMsgEvent.EVEN_BLACK_STORE_RET:   //刷新黑市返回
                // The byte is unsigned. Any nonzero value shows the refresh-error message, and 0
                // shows nothing.
                byte shuaxin = pPacket.ReadByte();
                if (shuaxin != 0)
                {
                    IcMessageQueue.PushMessage(Language.Get("Text_ShuaXingError"));
                }
                break;
            case SMsgEvent.EVEN_BUY_BLACK_STORE:
                CGameWorld.GetYZShopDataManage().ReadBuySuccess(pPacket);
                break;
            case SMsgEvent.EVENT_ONLINE_GIFT:
                sbyte onlineGift = pPacket.ReadSByte();
                if (onlineGift == 1)
                {
                    // The index used here is the one stored by an earlier packet, read before the
                    // fields below replace it. A stored index of 2 sends the "30mins_reward" event
                    // and then shows award 2. An index outside 0 to 3 sends no event but still
                    // updates the panel.
                    int index = IcOpActivityData.onlineGiftIndex;
                    if (index == 0)
                    {
                        CGameWorld.GetSDKManager().FBEventInfo("5mins_reward", string.Empty);
                    }
                    if (index == 1)
                    {
                        CGameWorld.GetSDKManager().FBEventInfo("15mins_reward", string.Empty);
                    }
                    if (index == 2)
                    {
                        CGameWorld.GetSDKManager().FBEventInfo("30mins_reward", string.Empty);
                    }
                    if (index == 3)
                    {
                        CGameWorld.GetSDKManager().FBEventInfo("60mins_reward", string.Empty);
                    }
                    
                    
                    IcOpActivityData.onlineGiftGetTime = pPacket.ReadInt();
                    IcOpActivityData.onlineGiftIndex = pPacket.ReadSByte();
                    // The wait is closed and the award popup shown only when the activity panel
                    // exists. Three award slots are filled from the table row for the old index.
                    IcOpActivityManager opActivityManage = IcCommonUIManager.Instance.OpActivityManage;
                    if (opActivityManage != null)
                    {
                        opActivityManage.UpdateOnlineGift(index);
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeOnlineGift);
                        stOnlineGift data = CGameWorld.GetItemManager().GetOnlineGift(index);
                        if (data != null)
                        {
                            IcGetAward getAward = IcGetAward.CreateInstance();
                            if (getAward != null)
                            {
                                for (int i = 0; i < 3; i++)
                                {
                                    getAward.SetAward(i, data.iAwardId[i], data.iAwardNum[i]);
                                }
                                getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }
                    }
                }
                break;
            case SMsgEvent.EVENT_DAILY_CONSUME:
                sbyte dailyConsume = pPacket.ReadSByte();
                if (dailyConsume == 1)
                {
                    // Unlike the online gift, the award index comes from the packet, after the
                    // success byte.
                    int index = pPacket.ReadSByte();
                    IcOpActivityManager opActivityManage = IcCommonUIManager.Instance.OpActivityManage;
                    if (opActivityManage != null)
                    {
                        opActivityManage.UpdateDailyConsumeAward(index);
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDailyConsume);
                        stConsumeAwardData data = CGameWorld.GetItemManager().GetDayConsumeData(index);
                        if (data != null)
                        {
                            IcGetAward getAward = IcGetAward.CreateInstance();
                            if (getAward!=null)
                            {
                                for (int i = 0; i < 3; i++)
                                {
                                    getAward.SetAward(i, data.iAwardId[i], data.iAwardNum[i]);
                                }
                                getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }
                    }
                }
                break;
            case SMsgEvent.EVENT_GROWTH_PLAN:
                sbyte GrowthPlan = pPacket.ReadSByte();
                if (GrowthPlan == 1)
                {
                    int index = pPacket.ReadSByte();
                    IcOpActivityManager opActivityManage = IcCommonUIManager.Instance.OpActivityManage;
                    if (opActivityManage != null)
                    {
                        opActivityManage.UpdateGrowthPlanAward(index);
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGrowthPlanAward);
                        stConsumeAwardData data = CGameWorld.GetItemManager().GetGrowthPlanData(index);
                        if (data != null)
                        {
                            IcGetAward getAward = IcGetAward.CreateInstance();
                            if (getAward != null)
                            {
                                // Only slot 0 is filled. Its two arguments are data.iAwardNum[0]
                                // and data.iNeedConsumeVipMoney.
                                for (int i = 0; i < 1; i++)
                                {
                                    getAward.SetAward(i, data.iAwardNum[i], data.iNeedConsumeVipMoney);
                                }
                                getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }
                    }
                }
                break;
            case SMsgEvent.EVEN_SEVEN_DAY_CONSUME:
                sbyte daySevenConsume = pPacket.ReadSByte();
                if (daySevenConsume == 1)
                {
                    int index = pPacket.ReadSByte();
                    // Seven-day consume awards are reported to the seven-day panel rather than the
                    // operations-activity panel. Otherwise this follows the same claim pattern.
                    IcQiRiActivityPanel QiRiActivityManage = IcCommonUIManager.Instance.QiRiActivityManage;
                    if (QiRiActivityManage != null)
                    {
                        QiRiActivityManage.UpdateConsumeAward(index);
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitType7DayConsume);
                        stConsumeAwardData data = CGameWorld.GetItemManager().Get7DayConsumeData(index);
                        if (data != null)
                        {
                            IcGetAward getAward = IcGetAward.CreateInstance();
                            if (getAward != null)
                            {
                                for (int i = 0; i < 3; i++)
                                {
                                    getAward.SetAward(i, data.iAwardId[i], data.iAwardNum[i]);
                                }
                                getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }
                    }
                }
                break;
            case SMsgEvent.EVENT_DAILY_CHARGE:
                sbyte dailyCharge = pPacket.ReadSByte();
                if (dailyCharge == 1)
                {
                    int index = pPacket.ReadSByte();
                    IcOpActivityManager opActivityManage = IcCommonUIManager.Instance.OpActivityManage;
                    if (opActivityManage != null)
                    {
                        opActivityManage.UpdateDailyChargeAward(index);
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDailyCharge);
                        stConsumeAwardData data = CGameWorld.GetItemManager().GetDailyChargeData(index);
                        if (data != null)
                        {
                            IcGetAward getAward = IcGetAward.CreateInstance();
                            if (getAward != null)
                            {
                                for (int i = 0; i < 3; i++)
                                {
                                    getAward.SetAward(i, data.iAwardId[i], data.iAwardNum[i]);
                                }
                                getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }
                    }
                }
                break;
            case SMsgEvent.EVENT_MONTH_CARD:
                // There is no payload. The month-card button is refreshed when the charge panel is
                // open.
                IcChargePanelManager ChargeManager = IcCommonUIManager.Instance.ChargeManage;
                if (ChargeManager != null)
                {
                    ChargeManager.UpdateMonthCardButton();
                }
                break;
            case SMsgEvent.EVENT_FORTUNE_WHEEL:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeFortuneWheel);
                IcOpActivityManager OpActivityManage = IcCommonUIManager.Instance.OpActivityManage;
                if (OpActivityManage != null)
                {
                    OpActivityManage.OnReceivePlayFortuneResult(pPacket);
                }
                break;
            case SMsgEvent.EVENT_UPDATE_GOD_STATE:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGodGive);
                if (IcGodGiveSurprise.m_IcGodGiveSurprise != null)
                {
                    IcGodGiveSurprise.m_IcGodGiveSurprise.OnReceivePlayFortuneResult(pPacket);
                }
                break;
            case SMsgEvent.EVENT_GIVE_SURPRISE:
                // If the god-give panel is closed, the dynamic menu reads the state instead. The
                // payload is consumed in both cases.
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGodGive);
                if (IcGodGiveSurprise.m_IcGodGiveSurprise != null)
                {
                    IcGodGiveSurprise.m_IcGodGiveSurprise.OnSelectState(pPacket);
                }
                else
                {
                    IcDynamicMenu.M_IcDynamic().ReadStateGodGiveSurprise(pPacket);
                }
                break;
            case SMsgEvent.EVENT_GET_SURPRISE_DIAMON:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGodGive);
                if (IcGodGiveSurprise.m_IcGodGiveSurprise != null)
                {
                    IcGodGiveSurprise.m_IcGodGiveSurprise.GetDiamond(pPacket);
                }
                break;
            #region 推广邀请模块
            case SMsgEvent.EVEN_PROMOTE_INVITE:
                {
                    // The status byte is read and the invited message is shown whatever its value.
                    sbyte status = pPacket.ReadSByte();
                    IcMessageQueue.PushMessage(Language.Get("Text_YouRenBeiNiYaoQing"));
                }
                break;
            case SMsgEvent.EVEN_PROMOTE_B_AWARD:
                // The promotion wait is closed before the status and award bytes are read. Only a
                // status of 1 updates the config panel with the award state.
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
                {
                    sbyte status = pPacket.ReadSByte();
                    int awardStatus = pPacket.ReadSByte();

                    if (1 == status)
                    {
                        if(IcCommonUIManager.Instance.SystemConfigUIManage != null)
                            IcCommonUIManager.Instance.SystemConfigUIManage.SetInviteAwardB(awardStatus);
                    }
                }
                break;
            case SMsgEvent.EVEN_PROMOTE_A_AWARD:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
                {
                    sbyte status = pPacket.ReadSByte();
                    int inviteStatus = pPacket.ReadSByte();

                    // On status 1 the promotion manager records invite award A as taken before the
                    // config panel shows it, so that record is updated even when the panel is
                    // closed.
                    if (status == 1)
                    {
                        CGameWorld.GetPromotionManage().SetInviteAwardATaken(inviteStatus);
                        if (IcCommonUIManager.Instance.SystemConfigUIManage != null)
                            IcCommonUIManager.Instance.SystemConfigUIManage.SetInviteAwardA(inviteStatus);
                    }
                }
            break;
            #endregion
            case -27:
                {
                    // The amount left is the packet's money int times the activity's probability
                    // value. For example, 200 × 3 gives 600. A start message goes to the
                    // billboard, and the open panel gets the money and player variable 32.
                    int iProbability = IcOpActivityManager.GetActivityUIState(EActivityUIType.ERedEnvelope_Probability);
                    int iMoney = pPacket.ReadInt();
                    CGameWorld.GetUIDataManager().RedEnvelopeLeftNum = iMoney * iProbability;
                    string strStart = Language.Get("TextRedEnvelopeStart");
                    IcBillboard.PushMessage(strStart, IcBillboard.Priority.System, 1);
                    if (IcCommonUIManager.Instance.RedEnvelopePanelmanage != null)
                    {
                        IcCommonUIManager.Instance.RedEnvelopePanelmanage.SetMoneyInfo(iMoney, CGameWorld.MainRole().GetPlayerVar(32));
                    }
                }
                break;
            case -29:
                if (IcCommonUIManager.Instance.RedEnvelopePanelmanage != null)
                {
                    IcCommonUIManager.Instance.RedEnvelopePanelmanage.ReceiveHongBao(pPacket);
                }
                break;
            case -28:
                {
                    string strName = pPacket.ReadString();
                    int iMoney = pPacket.ReadInt();
                    // The amount is stored in hundredths and shown with two decimals, so 1234
                    // appears as "12.34" after the winner's name.
                    string strMsg = string.Format(Language.Get("FormatCongratulateAwardMoney"), strName, (iMoney / 100f).ToString("f2"));
                    IcBillboard.PushMessage(strMsg, IcBillboard.Priority.System, 2);
                }
                break;
            case -25:
                {
                    // Uses the same amount-left formula as above. The second int is the player's
                    // own amount, which is passed to the panel.
                    int iProbability = IcOpActivityManager.GetActivityUIState(EActivityUIType.ERedEnvelope_Probability);
                    int iMoney = pPacket.ReadInt();
                    CGameWorld.GetUIDataManager().RedEnvelopeLeftNum = iMoney * iProbability;
                    int iMyMoney = pPacket.ReadInt();
                    if (IcCommonUIManager.Instance.RedEnvelopePanelmanage != null)
                    {
                        IcCommonUIManager.Instance.RedEnvelopePanelmanage.SetMoneyInfo(iMoney, iMyMoney);
                    }
                }
                break;
            case -36:
                {
                    // The envelope wait is closed, then the account, the error text and the money
                    // are read. An empty account means failure, and the error text is shown.
                    // Otherwise the open panel reports the withdrawal.
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeRedEnvelope);
                    string strAccount = pPacket.ReadString();
                    string strError = pPacket.ReadString();
                    int iMoney = pPacket.ReadInt();
                    if (string.IsNullOrEmpty(strAccount))
                    {
                        IcMessageQueue.PushMessage(strError);
                    }
                    else if (IcCommonUIManager.Instance.RedEnvelopePanelmanage != null)
                    {
                        IcCommonUIManager.Instance.RedEnvelopePanelmanage.TiXianSuccess(strAccount, iMoney);
                    }
                }
                break;
            case 104:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeStarReview);
                IcCommonUIManager.Instance.OpActivityManage.UpdateStarReview();
                break;
            case -50:
                {
                    // A result of 1 means the rename succeeded, and the new name string follows.
                    // It goes to the main role and to the config panel's stored login. Any other
                    // result shows a failure, and no string is read.
                    int iResult = pPacket.ReadSByte();
                    if (iResult == 1)
                    {
                        string strNewName = pPacket.ReadString();
                        CGameWorld.MainRole().SetName(strNewName);
                        if (IcCommonUIManager.Instance.SystemConfigUIManage != null)
                        {
                            IcCommonUIManager.Instance.SystemConfigUIManage.ResetLogin(strNewName);
                        }
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextChangeNameFail"));
                    }
                }
                break;
            // There is no payload. The fight UI's exit-instance panel is shown.
            case 114:
                IcCommonUIManager.Instance.FightUIMessageManage.ShowExitFuBenPanel();
                break;
            case -79:
                // The whole packet goes to the activity daily-charge loader with 0 as the second
                // argument.
                CGameWorld.GetItemManager().InitActivityDailyChargeData(pPacket, 0);
                break;
            case -80:
                {
                    sbyte activityDailyCharge = pPacket.ReadSByte();
                    if (activityDailyCharge == 1)
                    {
                        int index = pPacket.ReadSByte();
                        IcOpActivityManager opActivityManage = IcCommonUIManager.Instance.OpActivityManage;
                        if (opActivityManage != null)
                        {
                            var chargeList = CGameWorld.GetItemManager().m_ActivityDailyChargetList;
                            // The claim counter of the matching list entry is decremented only
                            // when the index lies in range. The UI update, the closed wait and the
                            // popup run either way.
                            if (index >= 0 && index < chargeList.Count)
                            {
                                chargeList[index].isAward--;
                            }
                            opActivityManage.UpdateActivityDailyChargeAward(index);
                            CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDailyCharge);
                            stActivityDailyCharge data = CGameWorld.GetItemManager().GetActivityDailyChargeData(index);
                            if (data != null)
                            {
                                IcGetAward getAward = IcGetAward.CreateInstance();
                                if (getAward != null)
                                {
                                    for (int i = 0; i < 3; i++)
                                    {
                                        getAward.SetAward(i, data.iAwardId[i], data.iAwardNum[i]);
                                    }
                                    getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                                }
                            }
                        }
                    }
                }
                break;
            case 74:
                // There is no payload. The main role's skills are closed.
                CGameWorld.MainRole().CloseAllSkill();
                break;
            default:
                IcLog.LogError(string.Format("Unhandled r2c_even cmd = {0}", cmd));
                break;
        }

        return true;
    }
    #endregion

    #region CMD_VIP
    /// <summary>
    /// Handles VIP money, VIP level and payment-confirmation messages. Unknown sub-commands fall
    /// into an empty default and return true.
    /// </summary>
    public static bool net_r2c_vip(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        sbyte cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case SMsgVIP.VIP_UPDATE_MONEY:
                {
                    int vipMoney = pPacket.ReadInt();
                    int tagRet = pPacket.ReadInt();
                    // The previous balance is read before the new one is stored. A gain message
                    // appears only when the balance rose from a positive amount: 100 to 160 shows
                    // 60, while 0 to 160 shows nothing. The purchase event and the charge-panel
                    // refresh run on every such packet.
                    int nowMoney = CGameWorld.MainRole().GetVipMoney();
                    CGameWorld.MainRole().SetVipMoney(vipMoney);
                    CGameWorld.MainRole().SetFirstState(tagRet);

                    if (nowMoney < vipMoney && nowMoney > 0)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("AddVipMoney"), vipMoney - nowMoney));
                    }
                    if (IcCommonUIManager.Instance.HeroEquipManage)
                    {
                        IcCommonUIManager.Instance.HeroEquipManage.UpdateMoney();
                    }

                    //成功充值
                    CGameWorld.GetSDKManager().FBEventInfo("Purchase", string.Empty);

                    // 充值活动成功后会收到此条
                    IcChargePanelManager charge = IcCommonUIManager.Instance.ChargeManage;
                    if (charge != null)
                    {
                        charge.UpdateCharge();
                    }
                }
                break;
            case SMsgVIP.VIP_UPDATE_LVL:
                {
                    int MainRoleId = pPacket.ReadInt();
                    sbyte vipLvl = pPacket.ReadSByte();
                    // The id is tried first as a servant. A match also sets the main role's own
                    // VIP level. Otherwise the role manager is searched. A role found either way
                    // gets the level, a title refresh and the VIP effect. The SDK level event is
                    // sent even when no role is found.
                    IcRole servan = CGameWorld.MainRole().GetServant(MainRoleId);
                    if (servan == null)//不是英雄就是玩家自己
                    {
                        servan = CGameWorld.GetRoleManager().GetRole(MainRoleId);
                    }
                    else
                    {
                        CGameWorld.MainRole().m_iVipLvl = vipLvl;
                    }
                    if (servan != null)
                    {
                        servan.m_iVipLvl = vipLvl;
                        servan.UpdateTitle();
                        servan.SetVipEffect(vipLvl);
                    }
                    CGameWorld.GetSDKManager().FBEventInfo("VIP_Level_UP", vipLvl.ToString());
                }
                break;
            case SMsgVIP.VIP_BUY_FINISH:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeSDKPay);
                    // Result 0 means the payment was applied and 2 means the order was already
                    // applied. Both remove the pending order. Any other value only logs, so the
                    // order stays pending.
                    sbyte bResult = pPacket.ReadSByte();
                    string strMsg = pPacket.ReadString();
                    if (0 == bResult)
                    {
                        IcLog.AddLogText("服务器处理充值成功。。。");
                        if (null != IOSIAPCallback.Instance)
                        {
                            IOSIAPCallback.Instance.RemoveOrder();
                        }
                    }
                    else if (2 == bResult)
                    {
                        //订单重复
                        IcLog.AddLogText("该订单服务器已经充值过。。。");
                        if (null != IOSIAPCallback.Instance)
                        {
                            IOSIAPCallback.Instance.RemoveOrder();
                        }
                    }
                    else
                    {
                        IcLog.AddLogText("服务器处理充值失败。。。");
                    }
                }
                break;
            default:
                break;
        }

        return true;
    }
    #endregion

    #region CMD_TASK
    /// <summary>
    /// Handles task results. The sub-command byte and a task id are read for every sub-command
    /// before the switch, so each case shares taskId and reads only its own extra fields.
    /// </summary>
    public static bool net_r2c_task(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        sbyte cmd = pPacket.ReadSByte();
        short taskId = pPacket.ReadShort();
        string strMessage = string.Empty;
        switch (cmd)
        {
            case STask.TASK_REMOVE_FAILT_ITEM_NUM:
                // A full bag ends the task wait, shows the full-bag message and refreshes the NPC
                // task state.
                CGameWorld.GetTaskManager().CloseWait();
                strMessage = Language.GetToClientMsg(EToClientMsg.Msg_Err_FullBag);
                IcMessageBox.ShowMessage(strMessage);
                CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskOtherState();
                break;
            case STask.TASK_RESULT_TASK_OK:
                {
                    //接取任务
                    CGameWorld.GetTaskManager().CloseWait();

                    IcNewGuideManagerUI.Instance.HandleGuild();

                    // Only ids from 1 to Const.MaxTaskDataCount are started. 0, negative ids and
                    // ids above the limit are ignored after the wait and guide handling. The NPC
                    // state is refreshed only when StartTask succeeds.
                    if (0 < taskId && taskId <= Const.MaxTaskDataCount)
                    {
                        if (CGameWorld.GetTaskManager().StartTask(taskId, false))
                        {
                            //当日任务成功刷新npc状态
                            CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskTakeState(taskId);
                        }
                    }
                }
                break;
            case STask.TASK_REMOVE_TASK_OK:
                {
                    //完成任务
                    CGameWorld.GetTaskManager().RemoveTask(taskId, true);
                }
                break;
            case STask.TASK_RESULT_FINISH_OK:
                {
                    //任务完成 可以领取奖励
                    sbyte third = pPacket.ReadSByte();
                    sbyte four = pPacket.ReadSByte();

                    CGameWorld.GetTaskManager().FinishTask(taskId, 0 != third, 0 != four);
                }
                break;
            case STask.TASK_RESULT_AWARD_OK:
                {
                    //领取奖励
                    CGameWorld.GetTaskManager().CloseWait();

                    IcNewGuideManagerUI.Instance.HandleGuild();
                    CGameWorld.GetTaskManager().OnTaskAward(taskId, pPacket);
                }
                break;
            case STask.TASK_RESULT_STATE_CHANGE_OK:
                {
                    // GetNowTask returns a slot index. Only indexes from 0 to EDTI_Max - 1 change
                    // state, so a negative or too-large value is ignored.
                    int nNowTaskIndex = CGameWorld.GetTaskManager().GetNowTask(taskId);
                    if (nNowTaskIndex >= 0 && nNowTaskIndex < (int)EDailyTaskIndex.EDTI_Max)
                    {
                        //状态发生变化
                        CGameWorld.GetTaskManager().m_nowTasks[nNowTaskIndex].ChangeState();
                    }
                }
                break;
            // Uses the same id range check as a normal accept, but passes true to StartTask and
            // does not close the wait or notify the guide.
            case STask.TASK_RESULT_NEXTAC_OK:
                {
                    //日常任务
                    if (0 < taskId && taskId <= Const.MaxTaskDataCount)
                    {
                        //接取任务
                        if (CGameWorld.GetTaskManager().StartTask(taskId, true))
                        {
                            //当日任务成功刷新npc状态
                            CGameWorld.GetUIManager().GetNpcTaskManage().UpdateTaskTakeState(taskId);
                        }
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("Unhandled r2c_task cmd = {0}", cmd));
                break;
        }
        return true;
    }
    #endregion

    #region CMD_ITEM
    /// <summary>
    /// Adds one item to a container. Debris and gem containers delegate the rest of the packet and
    /// return the delegate's result. Other containers read an object id, then the item data, and
    /// return false when that data fails to parse.
    /// </summary>
    public static bool net_r2c_add_item(short cmdID, CG_CmdPacket pPacket)
    {
        //添加物品
        if (pPacket == null) return false;

        int container = pPacket.ReadSByte();
        //背包
        if (container == (int)EItemContainer.ITEM_DEBRIS)
        {
            //更新一个碎片
            return CGameWorld.GetDebrisManage().UpdateOneDebris(pPacket);
        }
        else if (container == (int)EItemContainer.ITEM_GEMS)
        {
            return CGameWorld.GetGemsManage().UpdateOneGems(pPacket);
        }
        CIsObject pItem = new CIsObject();
        int osid = pPacket.ReadInt();
        if (pItem.ReadDataInfo(pPacket) == false) return false;

        // The object id read before the data is put on the item once ReadDataInfo has finished.
        pItem.m_oId = osid;

        if (container != (int)EItemContainer.ITEM_DEBRIS && container != (int)EItemContainer.ITEM_GEMS
            && pItem != null)//为更新数量
        {
            // The popup shows the new stack's full count as the change, so a stack of 5 shows +5.
            // It is shown even if the container lookup below fails.
            IcCommonUIManager.Instance.ShowItemNumChange(pItem, pItem.QueryData().GetAttr((int)EItemAttribute.EIA_ITEM_NUM));
        }

        // The item is added, and item tasks are checked against its type id, only when the main
        // role has that container. The bag refresh below runs in any case.
        CIsContainer pc = CGameWorld.MainRole().GetItemContainer((EItemContainer)container);
        if (pc != null)
        {
            CGameWorld.MainRole().AddItem(pItem, (EItemContainer)container);
            CGameWorld.GetTaskManager().UpdateItemTask(pItem.QueryItem().m_iItemID);
        }

        if (null != IcCommonUIManager.Instance.HeroEquipManage)
        {
            IcCommonUIManager.Instance.HeroEquipManage.UpdateBackCompulsive();
        }

        return true;
    }
    #endregion

    #region CMD_ITEM
    /// <summary>
    /// Removes an item by object id. Gems delegate to their manager. Other containers, debris
    /// included, remove directly, and the method returns false when the container or the item is
    /// missing.
    /// </summary>
    public static bool net_r2c_remove_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        int container = pPacket.ReadSByte();
        if (container == (int)EItemContainer.ITEM_GEMS)
        {
            return CGameWorld.GetGemsManage().RemoveItem(pPacket);
        }
        int osid = pPacket.ReadInt();

        CIsContainer pc = CGameWorld.MainRole().GetItemContainer((EItemContainer)container);
        if (pc != null)
        {
            CIsObject pItem = pc.RemoveItem(osid);
            if (pItem != null)
            {
                //战斗中装备消失 再判定这个格子状态 置为未装备
                if (null != IcCommonUIManager.Instance.HeroEquipManage)
                {
                    IcCommonUIManager.Instance.HeroEquipManage.UpdateBackItem(osid, true);
                }
                // The popup shows the removed stack as a negative change, so a stack of 4 shows
                // -4. The count is read from the removed object after removal.
                IcCommonUIManager.Instance.ShowItemNumChange(pItem, -pItem.QueryData().GetAttr((int)EItemAttribute.EIA_ITEM_NUM));

                return true;
            }
            else
            {

                return false;
            }
        }
        else
        {

            return false;
        }
    }
    #endregion

    #region CMD_LIFE_SKILL
    /// <summary>
    /// Handles results for VIP packs, HP changes, crystal refreshes and gem slots. Each gem case
    /// ends by hiding the waiting indicator, on success and on failure alike.
    /// </summary>
    public static bool net_r2c_lifeskill(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        sbyte cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case SMsgLifeSkill.LIFE_SKILL_RESULT_VIP_BAO:
                sbyte vipLvl = pPacket.ReadSByte();
                CGameWorld.MainRole().AddVipBao(vipLvl);
                break;
            case SMsgLifeSkill.LIFE_SKILL_RESULT_HP_CHANGE:
                int changeHp = pPacket.ReadInt();
                // HP is added only when TryAddHp reports a positive amount for the fight role. On
                // an HP-skill map the add-HP timer is reset even when no HP was added.
                IcRole fightRole = CGameWorld.FightRole();
                if (fightRole != null)
                {
                    if (fightRole.TryAddHp(changeHp) > 0)
                    {
                        fightRole.AddHp(changeHp);
                    }

                    if (CGameWorld.GetMap().IsHpSkillMap())
                    {
                        IcCommonUIManager.Instance.FightUIMessageManage.ResetAddHpTime();
                    }
                }
                break;
            case SMsgLifeSkill.LIFE_SKILL_RESULT_GET_MONTH_CARD:
                IcChargePanelManager ChargeManager6 = IcCommonUIManager.Instance.ChargeManage;
                if (ChargeManager6 != null)
                {
                    ChargeManager6.UpdateMonthCardButton();
                }
                break;
            case SMsgLifeSkill.LIFE_SKILL_RESULT_REFRESH_CRYSTAL:
                {
                    // -1 does nothing and -2 shows an unchanged message. Values 0 to 3 name white,
                    // green, blue and magenta, and 3 also reads a role name for a billboard. A
                    // value of 4 or more leaves the color name empty in the message.
                    int iRefreshIndex = pPacket.ReadShort();
                    if (-1 == iRefreshIndex)
                    {
                        break;
                    }
                    else if (-2 == iRefreshIndex)
                    {
                        IcMessageQueue.PushMessage(Language.Get("TextCurrentBuBian"));
                    }
                    else
                    {
                        string strColorName = string.Empty;
                        if (0 == iRefreshIndex)
                        {
                            strColorName = IcColorDB.GetColorFormatStr(Color.white, Language.Get("TextWhite"));
                        }
                        else if (1 == iRefreshIndex)
                        {
                            strColorName = IcColorDB.GetColorFormatStr(Color.green, Language.Get("TextGreen"));
                        }
                        else if (2 == iRefreshIndex)
                        {
                            strColorName = IcColorDB.GetColorFormatStr(Color.blue, Language.Get("TextBlue"));
                        }
                        else if (3 == iRefreshIndex)
                        {
                            string strRoleName = pPacket.ReadString();

                            IcBillboard.PushMessage(string.Format(Language.Get("TextGetShuiJing"), strRoleName), IcBillboard.Priority.System, 1);
                            strColorName = IcColorDB.GetColorFormatStr(Color.magenta, Language.Get("TextMagenta"));
                        }
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Text_AwardCrystal"), strColorName));
                    }
                }
                break;
            case SMsgLifeSkill.LIFE_SKILL_RESULT_EQUIP_GEM:
                {
                    int iResult = pPacket.ReadSByte();
                    // On success the hero data id, the slot as a byte, the hole as a byte and the
                    // gem id as a short follow. Failure has no further fields.
                    if (iResult == (int)EToClientMsg.Msg_Succes)
                    {
                        int iHeroId = pPacket.ReadInt();
                        int iWear = pPacket.ReadByte();
                        int iHole = pPacket.ReadByte();
                        int iGemId = pPacket.ReadShort();

                        IcRole pRole = CGameWorld.MainRole().GetServantByDataId(iHeroId);
                        if (pRole != null)
                        {
                            // Combat power is sampled before and after the gem is applied. A rise
                            // from 1200 to 1350 shows a green "ATK 150". A fall shows red with the
                            // minus sign kept, such as "ATK -30". No change shows nothing.
                            int iBeforeZhanli = pRole.GetZhanLi();
                            pRole.EquipGem((EEquipPart)iWear, iHole, iGemId);
                            int iAfterZhanli = pRole.GetZhanLi();

                            if (Mathf.Abs(iAfterZhanli - iBeforeZhanli) != 0)
                            {
                                List<string> addZhanliList = new List<string>();
                                if (iAfterZhanli - iBeforeZhanli > 0)
                                {
                                    addZhanliList.Add(IcColorDB.GetColorFormatStr(Color.green, "ATK " + (iAfterZhanli - iBeforeZhanli)));
                                }
                                else
                                {
                                    addZhanliList.Add(IcColorDB.GetColorFormatStr(Color.red, "ATK " + (iAfterZhanli - iBeforeZhanli)));
                                }

                                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                                {
                                    IcCommonUIManager.Instance.TextEffectUIManage.SetEffectZhanLi(addZhanliList, 0);
                                }
                            }

                            if (IcCommonUIManager.Instance.HeroEquipManage != null)
                            {
                                IcCommonUIManager.Instance.HeroEquipManage.updateHeroGem();
                            }
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)iResult);
                        IcCommonUIManager.Instance.HeroEquipManage.stopEquipOrUnEquipGem();
                    }
                    CGameWorld.GetUIManager().ShowWaiting(false);
                }
                break;
            case SMsgLifeSkill.LIFE_SKILL_RESULT_UNEQUIP_GEM:
                {
                    int iResult = pPacket.ReadSByte();
                    if (iResult == (int)EToClientMsg.Msg_Succes)
                    {
                        int iHeroId = pPacket.ReadInt();
                        int iWear = pPacket.ReadByte();
                        int iHole = pPacket.ReadByte();

                        // Removing a gem reuses EquipGem with gem id 0. This reply has no gem
                        // field, so only the hero, slot and hole are read.
                        IcRole pRole = CGameWorld.MainRole().GetServantByDataId(iHeroId);
                        if (pRole != null)
                        {
                            int iBeforeZhanli = pRole.GetZhanLi();
                            pRole.EquipGem((EEquipPart)iWear, iHole, 0);
                            int iAfterZhanli = pRole.GetZhanLi();

                            if (Mathf.Abs(iAfterZhanli - iBeforeZhanli) != 0)
                            {
                                List<string> addZhanliList = new List<string>();
                                if (iAfterZhanli - iBeforeZhanli > 0)
                                {
                                    addZhanliList.Add(IcColorDB.GetColorFormatStr(Color.green, "ATK " + (iAfterZhanli - iBeforeZhanli)));
                                }
                                else
                                {
                                    addZhanliList.Add(IcColorDB.GetColorFormatStr(Color.red, "ATK " + (iAfterZhanli - iBeforeZhanli)));
                                }

                                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                                {
                                    IcCommonUIManager.Instance.TextEffectUIManage.SetEffectZhanLi(addZhanliList, 0);
                                }
                            }
                            if (IcCommonUIManager.Instance.HeroEquipManage != null)
                            {
                                IcCommonUIManager.Instance.HeroEquipManage.updateHeroGem();
                            }
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)iResult);
                        IcCommonUIManager.Instance.HeroEquipManage.stopEquipOrUnEquipGem();
                    }
                    CGameWorld.GetUIManager().ShowWaiting(false);
                }
                break;
            case SMsgLifeSkill.LIFE_SKILL_RESULT_OPEN_GEM_SLOT:
                {
                    int iResult = pPacket.ReadSByte();
                    if (iResult == (int)EToClientMsg.Msg_Succes)
                    {
                        int iHeroId = pPacket.ReadInt();
                        int iWear = pPacket.ReadByte();
                        int iHole = pPacket.ReadByte();
                        // Opens one hole in one equipment slot of the servant and refreshes the
                        // gem view. Nothing is compared before and after.
                        IcRole pRole = CGameWorld.MainRole().GetServantByDataId(iHeroId);
                        if (pRole != null)
                        {
                            pRole.OpenGemSlot((EEquipPart)iWear, iHole);

                            if (IcCommonUIManager.Instance.HeroEquipManage != null)
                            {
                                IcCommonUIManager.Instance.HeroEquipManage.updateHeroGem();
                            }
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)iResult);
                    }
                    CGameWorld.GetUIManager().ShowWaiting(false);
                }
                break;
            case SMsgLifeSkill.LIFE_SKILL_RESULT_COMBINE_GEM:
                {
                    int iResult = pPacket.ReadSByte();
                    // A combine result carries no hero fields. Success only refreshes the gem
                    // view.
                    if (iResult == (int)EToClientMsg.Msg_Succes)
                    {
                        if (IcCommonUIManager.Instance.HeroEquipManage != null)
                        {
                            IcCommonUIManager.Instance.HeroEquipManage.updateHeroGem();
                        }
                    }
                    CGameWorld.GetUIManager().ShowWaiting(false);
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_lifeskill commond = {0}", cmd));
                break;
        }
        return true;
    }
    #endregion

    #region CMD_SKILL
    /// <summary>
    /// The payload is never read. Every call logs the same line with 0 as the command and returns
    /// true.
    /// </summary>
    public static bool net_r2c_update_skill(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        IcLog.LogError(string.Format("Unhandled r2c_update_skill cmd = {0}", 0));
        return true;
    }
    #endregion

    #region CMD_USEITEM
    public static bool net_r2c_use_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        sbyte cmd = pPacket.ReadSByte();
        switch ((int)cmd)
        {
            case (int)SMsgUseItem.USE_ITEM_SMELT:
                {
                    // The item id is a short. A known item shows a single-award popup with the id
                    // negated in the id argument and a count of 1. Both compound panels refresh
                    // whether or not the item was found.
                    short itemId = pPacket.ReadShort();
                    CIsItem pItem = CGameWorld.GetItemManager().Search(itemId);
                    if (pItem != null)
                    {
                        IcGetSingerAward getAward = IcGetSingerAward.CreateInstance();
                        if (getAward != null)
                        {
                            getAward.SetAward(0, -itemId, 1);
                            getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                        }
                    }

                    if (IcCommonUIManager.Instance.HeroEquipManage)
                    {
                        IcCommonUIManager.Instance.HeroEquipManage.CompoundPanel();
                    }
                    
                    if (IcCommonUIManager.Instance.ActivityManage)
                    {
                        IcCommonUIManager.Instance.ActivityManage.CompoundPanel();
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_use_item commond = {0}", cmd));
                break;
        }
        return true;
    }
    #endregion

    #region CMD_FIGHT
    public static bool net_r2c_snapshot(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;
        // The first id belongs to the main role's own entry and is only skipped over. The short
        // count that follows is how many other role entries come next, each an int id followed by
        // the snapshot.
        int ID = pPacket.ReadInt();

        CGameWorld.MainRole().ReadSnapShotAsMainRole(pPacket);

        short num = pPacket.ReadShort();

        for (int i = 0; i < num; ++i)
        {
            ID = pPacket.ReadInt();
            IcRole role = CGameWorld.GetRoleManager().GetRole(ID);
            if (role != null)
            {
                role.ReadSnapShot(pPacket);
            }
            else
            {
                // A role that cannot be found has its entry read into a throwaway creature, so the
                // entries after it are still read from the right position.
                IcLog.LogError(string.Format("net_r2c_snapshot failed, role={0} not found.", ID));
                new CBaseCreature().ReadSnapShot(pPacket);
            }
        }
        return true;
    }

    public static bool net_r2c_teleport(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;
        int ID = pPacket.ReadInt();
        // A role that is not in the fight-role table returns true without reading the coordinates.
        IcRole role = CGameWorld.GetRoleManager().GetFightRole(ID);
        if (role != null)
        {
            role.SetRoleShowToDefault();
            short ptlx = pPacket.ReadShort();
            short ptly = pPacket.ReadShort();
            // The raw server coordinates are kept on the role. The world position comes from the
            // scene manager with raycast height sampling.
            role.m_serverPositionX = ptlx;
            role.m_serverPositionZ = ptly;
            Vector3 newPosition = CGameWorld.GetSceneManager().GetPosition(ptlx, ptly, eMapHeightType.raycast);
            role.TelePort(newPosition);

            /// 通知主角状态改变
            if (role == CGameWorld.FightRole())
            {
                IcAutoSystem pAutoSystem = CGameWorld.GetAutoSystem();
                // Only the player's own fight role that has auto-system data clears its sensory
                // memory and its fight AI. On a task map it also drops its fight data.
                if (pAutoSystem != null && pAutoSystem.GetData(role) != null)
                {
                    IcRole_SensoryMemory pSensoryMem = role.GetSensoryMem();
                    if (pSensoryMem != null)
                    {
                        pSensoryMem.Clear();
                    }
                    role.ClearFightAI(1.0f);

                    CBaseMap tempMap = CGameWorld.GetMap();
                    //清除任务怪的攻击
                    if (null != tempMap && tempMap.IsTaskMap())
                    {
                        role.ClearFightData();
                    }
                }
            }
        }
        return true;
    }
    #endregion

    #region CMD_LEAVE_GAME
    /// <summary>
    /// CHANGE_WORLD_OK needs no action. A kick-off closes the map connection. Other values are
    /// logged.
    /// </summary>
    public static bool net_r2c_leave_game(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;
        short packetType = pPacket.ReadSByte();
        switch ((int)packetType)
        {
            case SMsgLeaveGame.LEAVE_GAME_CHANGE_WORLD_OK:
                break;
            case SMsgLeaveGame.LEAVE_GAME_KICK_OFF:
                CGameWorld.GetApp().MapNet.OnClose();
                break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_leave_game command = {0}", packetType));
                break;
        }
        return true;
    }
    #endregion

    #region CMD_SERVANT
    public static bool net_r2c_pet_command(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        short cmd = pPacket.ReadSByte();
        switch ((int)cmd)
        {
            case SMsgPet.PET_CMD_GIVE_ITEM_OK:
                {
                    // The counter drops on every reply, and the wait closes only once it is below
                    // 1. With three outstanding requests it goes 2, 1, 0, and the wait closes on
                    // the third reply. The counter drops even for failed results.
                    CGameWorld.MainRole().GivePetItemNum--;
                    if (CGameWorld.MainRole().GivePetItemNum < 1)
                    {
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGiveItem);
                    }
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eMsg == EToClientMsg.Msg_Succes)
                    {
                        // On success the backpack item id and the hero data id follow. Nothing
                        // changes unless both the servant and the backpack item are found.
                        int itemId = pPacket.ReadInt();
                        int heroId = pPacket.ReadInt();
                        IcRole pRole = CGameWorld.MainRole().GetServantByDataId(heroId);
                        if (pRole != null)
                        {
                            CIsObject pObj = CGameWorld.MainRole().GetBackPack().QueryItemId(itemId);
                            if (pObj != null)
                            {
                                if (pRole.GetPlayerType() == ERoleType.EROLE_SERVANT)
                                {
                                    CGameWorld.GetTaskManager().CheckFinishedUITask();
                                }
                                pRole.GetEquipBox().GivePetItem(pObj, false, pRole);
                                if (pRole.IsCanShowItem(pObj.QueryItem()))
                                    pRole.SetShowItemType(pObj.QueryItem(), pObj.GetMingKeEffectLvl());
                                //卸下装备走第二套逻辑 刷新装备脱掉的格子
                                IcCommonUIManager.Instance.OnRoleEquip = (int)pObj.m_pItem.m_ePart;

                                IcHeroEquipManage tempHeroEquipManage = IcCommonUIManager.Instance.HeroEquipManage;
                                if (null != tempHeroEquipManage)
                                {
                                    tempHeroEquipManage.UpdateRoleInfo(pRole);
                                    tempHeroEquipManage.ShowBackItem(0, false);
                                }
                                if (IcCommonUIManager.Instance.CityHandUIManage != null)
                                {
                                    IcCommonUIManager.Instance.CityHandUIManage.UpdateCheckNewItem();
                                }
                            }
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(eMsg);
                    }
                }
                break;
            case SMsgPet.PET_CMD_GET_ITEM_OK:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGetItem);
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eMsg == EToClientMsg.Msg_Succes)
                    {
                        int heroId = pPacket.ReadInt();
                        IcRole pHero = CGameWorld.MainRole().GetServantByDataId(heroId);
                        if (pHero != null)
                        {
                            int iSlotType = pPacket.ReadSByte();
                            // After taking an item off, the item still reported in that slot
                            // decides what the hero shows. For the armor slot, when that item's
                            // type is EIS_SZ_Armor and the armor port holds an item, the port item
                            // is shown with its engraving level. Otherwise the slot item is shown.
                            CIsObject pItem = pHero.GetEquipBox().GetPetItem((EEquipPart)iSlotType, false);
                            if (pItem != null)
                            {
                                if (pHero.IsCanShowItem(pItem.QueryItem()))
                                {
                                    if ((EEquipPart)iSlotType == EEquipPart.EEP_Armor)
                                    {
                                        CIsObject pBree = pHero.GetEquipBox().FindPetItemByPort(EEquipPart.EEP_Armor);
                                        if (pItem.QueryItem().m_eType == EIsType.EIS_SZ_Armor && pBree != null)
                                        {
                                            pHero.SetShowItemType(pBree.QueryItem(), pBree.GetMingKeEffectLvl());
                                        }
                                        else
                                        {
                                            pHero.SetShowItemType(pItem.QueryItem());
                                        }
                                    }
                                    else
                                    {
                                        pHero.SetShowItemType(pItem.QueryItem());
                                    }
                                }

                                IcHeroEquipManage tempHeroEquipManage = IcCommonUIManager.Instance.HeroEquipManage;
                                if (null != tempHeroEquipManage)
                                {
                                    tempHeroEquipManage.UpdateRoleInfo(pHero);
                                    tempHeroEquipManage.ShowBackItem(0, false);
                                }
                            }
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(eMsg);
                    }
                }
                break;
            case SMsgPet.PET_CMD_ADD_OK:
                break;
            case SMsgPet.PET_CMD_CHANGE:
                {
                    CBaseMap tempMap = CGameWorld.GetMap();
                    // On client dungeons, expedition or trial maps and the birth map, servant
                    // changes are ignored and the packet is left unread.
                    if (null != tempMap && (tempMap.IsClientDungeonMap() || tempMap.IsYuanZhengOrShiLianMap() || tempMap.IsBornMap()))
                    {
                        return true;
                    }
                    CGameWorld.GetRoleManager().ChangeServant(pPacket);
                }
                break;
            case SMsgPet.PET_CMD_LEARNSKILL:
                {
                    // WaitCloseNow is used here, not WaitClose with a type. A failed result
                    // returns early, before the hero, skill and position fields.
                    CGameWorld.GetApp().WaitCloseNow();
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eMsg != EToClientMsg.Msg_Succes)
                    {
                        Language.ShowToClientMsg(eMsg);
                        return true;
                    }

                    int heroId = pPacket.ReadInt();
                    int skill = pPacket.ReadShort();
                    int position = pPacket.ReadByte();

                    IcRole pHero = CGameWorld.MainRole().GetServantByDataId(heroId);
                    if (pHero != null)
                    {
                        IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang01"), 1.0f);
                        pHero.LearnSkill(skill, position);
                    }
                    else
                    {
                        IcLog.LogWarning(string.Format("servant dataId={0} not found.", heroId));
                    }
                }
                break;
            case SMsgPet.PET_CMD_WINMONEY:
                {
                    int heroId = pPacket.ReadInt();
                    // The money amount is read, but the only effect is a refresh of the hero panel
                    // for that servant.
                    int money = pPacket.ReadInt();
                    IcRole pHero = CGameWorld.MainRole().GetServantByDataId(heroId);
                    if (pHero != null)
                    {
                        IcHeroUiManage tempHeroManager = IcCommonUIManager.Instance.HeroUiManage;
                        if (null != tempHeroManager)
                        {
                            tempHeroManager.UpdateRole(pHero, false);
                        }
                    }
                }
                break;
            case SMsgPet.PET_CMD_ZHEN_OK:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeServant);
                    int heroId = pPacket.ReadInt();
                    int iZhenIndex = pPacket.ReadSByte();
                    // Formation placement looks the hero up with GetServant, not by data id, and
                    // stores it in formation slot iZhenIndex.
                    IcRole pal = CGameWorld.MainRole().GetServant(heroId);
                    if (pal != null)
                    {
                        //新布阵 放到全局属性里去
                        CGameWorld.MainRole().SetZhenServant(iZhenIndex, pal);
                        if (IcCommonUIManager.Instance.ZhenPanelManage)
                        {
                            IcCommonUIManager.Instance.ZhenPanelManage.UpdateServant(iZhenIndex);
                        }
                    }
                }
                break;
            case SMsgPet.PET_CMD_ZHEN_FAIL:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeServant);
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    // A successful result means the slot is cleared. Its index follows, and the
                    // panel refreshes only if a servant was actually removed from it.
                    if (eMsg == EToClientMsg.Msg_Succes)
                    {
                        int iZhenIndex = pPacket.ReadSByte();
                        IcRole pal = CGameWorld.MainRole().RemoveZhenServant(iZhenIndex);
                        if (null != pal)
                        {
                            //刷新全局属性面板
                            if (IcCommonUIManager.Instance.ZhenPanelManage)
                            {
                                IcCommonUIManager.Instance.ZhenPanelManage.UpdateServant(iZhenIndex);
                            }
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(eMsg);
                    }
                }
                break;
            case SMsgPet.PET_CMD_OPEN_ZHEN:
                {
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eMsg == EToClientMsg.Msg_Succes)
                    {
                        if (IcCommonUIManager.Instance.PreparingPanelManager != null)
                        {
                            IcCommonUIManager.Instance.PreparingPanelManager.UpdateFenJiePanel();
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(eMsg);
                    }
                }
                break;
            case SMsgPet.PET_CMD_SELL_OK:
                {
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eMsg == EToClientMsg.Msg_Succes)
                    {
                        int nMoneyAdd = pPacket.ReadShort();

                        IcGetSingerAward getAward = IcGetSingerAward.CreateInstance();
                        if (getAward != null)
                        {
                            // The sale popup uses constant slot and id arguments with the money
                            // amount as the count.
                            getAward.SetAward(0, 5, nMoneyAdd);
                            getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(eMsg);
                    }
                }
                break;
            case SMsgPet.PET_CMD_REBORN_FINISH://已经 分 解
                {
                    int nId = pPacket.ReadInt();
                    int nResult = pPacket.ReadSByte();
                    // The servant id and the result code are passed to the main role. The
                    // preparation panel refreshes only when that call returns true.
                    if (CGameWorld.MainRole().GiveServantJiang(nId, (sbyte)nResult,false))
                    {
                        IcGetPreParManager tempManager = IcCommonUIManager.Instance.GetPreParManager();
                        if (null != tempManager)
                            tempManager.UpdateAllServant();
                    }
                }
                break;
            case SMsgPet.PET_CMD_RESTORE_OK://返还已取回
                {
                    int nResult = pPacket.ReadSByte();
                    if (CGameWorld.MainRole().GetServantJiang(nResult,false))
                    {
                        IcGetPreParManager tempManager = IcCommonUIManager.Instance.GetPreParManager();
                        if (null != tempManager)
                            tempManager.UpdateAllServant();
                    }
                    break;
                }
            //信使部分 英雄死亡
            case SMsgPet.PET_CMD_PLAYER_DEAD:
                    {
                        int roleID = pPacket.ReadInt();
                        int killerId = pPacket.ReadInt();
                        // The dead role is flagged for its death animation. A positive killer id
                        // is looked up, and a role that is not found gives an empty kill note.
                        IcRole pRole = CGameWorld.GetRoleManager().GetRole(roleID);
                        if (pRole != null)
                        {
                            pRole.m_bDeadAni = true;
                            IcRole killer = null;
                            if (killerId > 0)
                            {
                                killer = CGameWorld.GetRoleManager().GetRole(killerId);
                            }
                            string strKillCom = killer != null ? "by " + killer.GetLogName() : string.Empty;
                        }
                    }
                    break;
            case SMsgPet.PET_CMD_LEVEL_UP:      //(无用)
                    {
                    }
                    break;
            case SMsgPet.PET_CMD_FAVORARBLE:       //好感度 (无用)
                    {                        
                    }
                    break;
            case SMsgPet.PET_CMD_UPGRADE:   //英雄突破
                    {
                        if (null != IcCommonUIManager.Instance.AttributePanelManage)
                        {
                            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang01"), 1.0f);
                            IcCommonUIManager.Instance.AttributePanelManage.JinjieReturn(pPacket);
                        }
                    }
                break;
            case SMsgPet.PET_CMD_UPSTAR:    //英雄星级
                    {
                        // The upgrade-star wait closes first. Each panel that is open gets the
                        // packet and plays the sound.
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUpStar);
                        if (null != IcCommonUIManager.Instance.ZhaoHuanPanelManage)
                        {
                            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang01"), 1.0f);
                            IcCommonUIManager.Instance.ZhaoHuanPanelManage.AddStarReturn(pPacket);
                        }
                        if (null != IcCommonUIManager.Instance.AttributePanelManage)
                        {
                            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang01"), 1.0f);
                            IcCommonUIManager.Instance.AttributePanelManage.AddStarReturn(pPacket);
                        }
                    }
                break;
            case SMsgPet.PET_CMD_BASE_ATTR_CHANGE: 
                    {

                    }
                break;
            case SMsgPet.PET_CMD_SERVANT_ACTION: //招来的英雄藏书阁动作播放
                    {
                    } break;
            case SMsgPet.PET_CMD_ZHAOLAI_SERVANT_SHOW://展示
                    {
                        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHero);
                        EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                        if (eMsg == EToClientMsg.Msg_Succes)
                        {
                            int heroId = pPacket.ReadInt();

                            IcRole hero = CGameWorld.MainRole().GetServantByDataId(heroId);
                            if (hero != null && IcCommonUIManager.Instance.ZhaoHuanPanelManage != null)
                            {
                                IcCommonUIManager.Instance.ZhaoHuanPanelManage.ShowZhaoHuanSecond(hero, true);
                            }
                            // The recruit panel is found by searching the UI manager's children,
                            // so it is refreshed only if it exists somewhere under that hierarchy.
                            IcRecruitPanelManage recruitPanel = IcCommonUIManager.Instance.GetComponentInChildren<IcRecruitPanelManage>();
                            if (recruitPanel != null)
                            {
                                recruitPanel.UpdateServantData();
                            }
                        }
                        else
                        {
                            Language.ShowToClientMsg(eMsg);
                        }
                        break;
                    }
            case SMsgPet.PET_CMD_DELETE_SERVANT:
                    {
                        EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();

                        if (eMsg == EToClientMsg.Msg_Succes)
                        {
                            int heroId = pPacket.ReadInt();
                            if (IcCommonUIManager.Instance.AttributePanelManage != null)
                            {
                                // The decompose award is shown before the servant is removed. A
                                // removed servant's equipment is collected back through its equip
                                // box.
                                IcCommonUIManager.Instance.AttributePanelManage.AwardDecompose();
                            }
                            CBaseCreature servant = CGameWorld.MainRole().RemoveServant(heroId);
                            if (null != servant)
                            {
                                if (null != servant.GetEquipBox())
                                    servant.GetEquipBox().GetServantAllItem();
                                servant = null;
                            }
                        }
                        else
                        {
                            Language.ShowToClientMsg(eMsg);
                        }
                    } break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_pet_command command = {0}", cmd));
                break;
        }

        return true;
    }
    #endregion

    #region CMD_CHANGE_SCENE
    public static bool net_r2c_change_scene(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        short cmd = pPacket.ReadSByte();
        switch (cmd)
        {
            case SMsgChangeScene.CHANGE_SCENE_ETOMAP:
                {
                    // The map id and the x and z coordinates are shorts. The initial position is
                    // computed before ChangeToMap is called.
                    int curSceneId = pPacket.ReadShort();
                    int curSceneX = pPacket.ReadShort();
                    int curSceneZ = pPacket.ReadShort();
                    CGameWorld.MainRole().m_initPosition = CGameWorld.GetSceneManager().GetPosition(curSceneX, curSceneZ);

                    CGameWorld.GetSceneManager().ChangeToMap(curSceneId, true);
                }
                break;
            case SMsgChangeScene.CHANGE_SCENE_FULL:
                {
                    // A full team dungeon is logged and a no-copy message is shown. No map change
                    // happens.
                    IcLog.LogError("team dungeon is full, please wait...");

                    string strMessage = Language.Get("No_CopyMap");
                    IcMessageQueue.PushMessage(strMessage);
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_change_scene command = {0}", cmd));
                break;
        }

        return true;
    }
    #endregion

    #region CMD_DUNGEON
    /// <summary>
    /// Handles instance entry and its results: map changes, drop items, settlement cards, quick
    /// fights, PvP statistics and the rank-skill upgrade reply.
    /// </summary>
    public static bool net_r2c_dungeon(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        short dType = pPacket.ReadSByte();
        switch (dType)
        {
            case SMsgDungeon.DUNGEON_ENTER:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeEnterMap);
                    int iMapId = pPacket.ReadShort();
                    // The map change is requested before ReadFightBaseInfo consumes the rest of
                    // the packet.
                    CGameWorld.GetSceneManager().ChangeToMap(iMapId, false);
                    CGameWorld.GetSceneManager().ReadFightBaseInfo(pPacket);

                    if (iMapId != Const.FisrtStroyMapId)//主街开场不走新手引导
                    {
                        IcNewGuideManagerUI.Instance.HandleGuild();
                    }
                }
                break;
            case SMsgDungeon.DUNGEON_ENTER_ACTIVITY:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeEnterMap);
                    int mapType = pPacket.ReadShort();
                    CGameWorld.GetSceneManager().ChangeToClientMap(mapType, false,true);
                    // The fight data is present only when this flag byte is 1. Any other value
                    // leaves the rest unread.
                    sbyte havaFightInfo = pPacket.ReadSByte();

                    if (1 == havaFightInfo)
                    {
                        CGameWorld.GetSceneManager().ReadFightBaseInfo(pPacket);
                    }
                    
                    IcNewGuideManagerUI.Instance.HandleGuild();
                }
                break;
            case SMsgDungeon.DUNGEON_C_PVP_READY_OK:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
                    if (IcCommonUIManager.Instance.ArenaPanelManage)
                    {
                        IcCommonUIManager.Instance.ArenaPanelManage.UpdateInfo();
                    }
                }
                break;
            case SMsgDungeon.DUNGEON_C_ROB:
                {
                    int nType = pPacket.ReadSByte();
                    Language.ShowToClientMsg((EToClientMsg)nType);
                }
                break;
            case SMsgDungeon.DUNGEON_ITEM:
                {
                    CIsObject pObj = new CIsObject();
                    // A drop that fails to parse returns false. A parsed drop is added to the
                    // current map when one exists.
                    if (pObj.ReadSeeInfo(pPacket) == false) return false;
                    if (CGameWorld.GetMap() != null)
                    CGameWorld.GetMap().AddDropItem(pObj, true);
                }
                break;
            case SMsgDungeon.DUNGEON_RESULT_OK:
                {
                    // Resending the clear request stops before the clear result is processed. The
                    // teleport result below also stops it, then returns to the city.
                    CGameWorld.GetGameHandler().StopSendDungeonClear();
                    CGameWorld.GetSceneManager().RecvDungeonClear(pPacket);
                }
                break;
            case SMsgDungeon.DUNGEON_RESULT_INIT_CARD:
                CGameWorld.MainRole().ReadInitShowCard(pPacket);
                break;
            case SMsgDungeon.DUNGEON_RESULT_STAR_VALUE:
                {
                    IcCombatSettlementUI CombatSettlementManage = IcCommonUIManager.Instance.CombatSettlementManage;
                    if (null != CombatSettlementManage)
                    {
                        CombatSettlementManage.ReadCourageCardEnd(pPacket);
                    }
                }
                break;
            case SMsgDungeon.DUNGEON_RESULT_TELE:
                CGameWorld.GetGameHandler().StopSendDungeonClear();
                CGameWorld.GetSceneManager().ReturnToCity();
                break;
            case SMsgDungeon.DUNGEON_RESULT_CARD:
                {
                    IcCombatSettlementUI CombatSettlementManage = IcCommonUIManager.Instance.CombatSettlementManage;
                    if (null != CombatSettlementManage)
                    {
                        CombatSettlementManage.RecvDungeonCard(pPacket);
                    }
                }
                break;
            case SMsgDungeon.DUNGEON_BEGIN_MOVIE:  //接受包含开场的副本数据
                break;
            case SMsgDungeon.DUNGEON_QUICK_FIGHT://快速战斗
                {
                    if (null != IcCommonUIManager.Instance.WorldMapUIManage)
                    {
                        IcCommonUIManager.Instance.WorldMapUIManage.CloseWait();
                        IcCommonUIManager.Instance.WorldMapUIManage.ReadQuickFight(pPacket);
                    }
                }
                break;
            case SMsgDungeon.DUNGEON_PVP_END:   //玩家pvp副本统计信息
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
                    CBaseMap nowMap = CGameWorld.GetMap();
                    if (nowMap.IsArenaMap())
                    {
                        CGameWorld.GetArenaDataManage().ReadPvpResultData(pPacket);
                    }
                }
                break;
            case SMsgDungeon.DUNGEON_RAND_SHOW:
                // Success refreshes the world map panel and rechecks chapter boxes. Any other flag
                // is shown as a message.
                sbyte cFlag = pPacket.ReadSByte();
                if (cFlag == (sbyte)EToClientMsg.Msg_Succes)
                {
                    if (IcCommonUIManager.Instance.WorldMapUIManage != null)
                    {
                        IcCommonUIManager.Instance.WorldMapUIManage.UpdateFromServer();
                    }
                    (CGameWorld.MainRole() as IcPlayer).CleckChapterBox();

                }
                else
                {
                    Language.ShowToClientMsg((EToClientMsg)cFlag);
                }
                break;
            case SMsgDungeon.DUNGEON_UPJUNXIAN_SKILL_END:   //玩家请求升级军衔技能后  
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeUpJunXianSkill);
                    // The result and the index are both read before the result is checked. Only
                    // success passes the index to the rank panel.
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    sbyte idx = pPacket.ReadSByte();
                    if (eMsg == EToClientMsg.Msg_Succes)
                    {
                        IcJunXianPanel pPanel = IcCommonUIManager.Instance.GetJunXianPanel();
                        if (null != pPanel)
                        {
                            pPanel.UpdateReturn(idx);
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(eMsg);
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_dungeon command = {0}", dType));
                break;
        }

        return true;
    }
    #endregion

    #region CMD_FRIEND
    /// <summary>
    /// The friend data reader's return value becomes this handler's result.
    /// </summary>
    public static bool net_l2c_friend_command(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        return CGameWorld.GetSocialityData().ReceFriendData(pPacket);
    }
    #endregion

    #region CMD_SHOP
    /// <summary>
    /// Handles shop replies. Unknown sub-commands fall into an empty default.
    /// </summary>
    public static bool net_r2c_shop_item(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        sbyte cmd = pPacket.ReadSByte();

        switch (cmd)
        {
            case SMsgShop.SHOP_SELL_ITEM_DONE:
            case SMsgShop.SHOP_SMELT_ITEM_DONE: //分解
                // Selling and smelting share this path. The result is read, the equip panel's wait
                // is closed, and a nonzero result marks the items done on the sell or smelt UI
                // under the manager.
                sbyte cResult = pPacket.ReadSByte();
                if (IcCommonUIManager.Instance.HeroEquipManage != null)
                {
                    IcCommonUIManager.Instance.HeroEquipManage.CloseWait();
                }
                if (cResult != 0)
                {
                    IcEquipSellOrFenJieUI pParent = IcCommonUIManager.Instance.GetComponentInChildren<IcEquipSellOrFenJieUI>();
                    if (pParent != null)
                    {
                        pParent.SetItemsDone();
                    }
                }
                break;
            case SMsgShop.SHOP_BUY_ITEM_DONE:
                {
                    short nBuyId = pPacket.ReadShort();
                    // -1 asks the item manager to request quota data again and returns false
                    // without reading the rest. Otherwise the success byte follows, where 1 means
                    // bought.
                    if (nBuyId == -1)
                    {
                        CGameWorld.GetItemManager().SendGetMallQuotaData();
                        return false;
                    }
                    sbyte cRepeated = pPacket.ReadSByte();

                    if (cRepeated == 1)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Text_BuySuccessful") + "!");
                        // When the bought id is in the VIP shop table, an open shop panel
                        // refreshes. Without a shop panel, the text effect and add-stuff panels
                        // refresh instead.
                        stVipShopData data = CGameWorld.GetItemManager().GetVipShopItem((int)nBuyId);
                        if (data != null)
                        {
                            if (null != IcCommonUIManager.Instance.GetShopManage())
                            {
                                IcCommonUIManager.Instance.GetShopManage().UpdateNowShopItem();
                            }
                            else
                            {
                                if (IcCommonUIManager.Instance.TextEffectUIManage != null)
                                {
                                    IcCommonUIManager.Instance.TextEffectUIManage.UpdateAddStuff();
                                }

                                if (IcCommonUIManager.Instance.AddStuffUIManage != null)
                                {
                                    IcCommonUIManager.Instance.AddStuffUIManage.UpdateInfo();
                                }
                            }
                        }
                        if (IcCommonUIManager.Instance.OpActivityManage != null)
                        {
                            IcCommonUIManager.Instance.OpActivityManage.ClearinfoParent();
                            IcCommonUIManager.Instance.OpActivityManage.UpdateShop();
                        }
                        if (IcCommonUIManager.Instance.HeroEquipManage != null)
                        {
                            IcCommonUIManager.Instance.HeroEquipManage.UpdateBackCapacity();
                        }
                    }
                    else
                    {
                        IcMessageQueue.PushMessage(Language.Get("Text_BuyFail"));
                    }

                }
                break;
            case SMsgShop.SHOP_REFRESH_LIMIT:
                {
                    CGameWorld.GetItemManager().ReadLimitShopData(pPacket);
                }
                break;
            default:
                break;
        }

        return true;
    }
    #endregion


    #region CMD_PLAYER_ACHIEVEMENT
    /// <summary>
    /// Handles achievement, activity and hero-activity messages. Reads go through the achievement
    /// or activity data managers, which are checked for null in most cases.
    /// </summary>
    public static bool net_r2c_chengjiu(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        sbyte cmd = pPacket.ReadSByte();

        switch (cmd)
        {
            case SMsgPlayerAchievement.ACHIEVEMENT_TRIGGER: // 成就状态更新数据
                {
                    IcChengJiuDataManage pManage = CGameWorld.GetChengJiuData();
                    if (pManage != null)
                        pManage.ReadOneChengJiuInfo(pPacket);
                }
                break;
            case SMsgPlayerAchievement.ACHIEVEMENT_FETCH_AWARD: // 领取成就奖励
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGetCJAward);
                    // This result is read as an unsigned byte and cast, unlike most results here,
                    // which are signed bytes.
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadByte();
                    if (eMsg == EToClientMsg.Msg_Succes)
                    {
                        IcChengJiuDataManage pManage = CGameWorld.GetChengJiuData();
                        if (pManage != null)
                            pManage.ReadOneChengJiuInfo(pPacket, true);
                        if (null != IcCommonUIManager.Instance.AchievementPanelManage)
                            IcCommonUIManager.Instance.AchievementPanelManage.TriggerFromServer();

                        if (null != IcCommonUIManager.Instance.LiBaoManage)
                            IcCommonUIManager.Instance.LiBaoManage.TriggerFromServer();

                        if (null != IcCommonUIManager.Instance.CityHandUIManage)
                            IcCommonUIManager.Instance.CityHandUIManage.SetHuoYueTip(true);
                    }
                    else
                    {
                        Language.ShowToClientMsg(eMsg);
                    }
                }
                break;
            case SMsgPlayerAchievement.ACHIEVEMENT_UPDATE: // 全部成就状态更新数据
                {
                    IcChengJiuDataManage pManage = CGameWorld.GetChengJiuData();
                    if (pManage != null)
                        pManage.ReadAllChengJiuInfo(pPacket);
                }
                break;

            case SMsgPlayerAchievement.ACHIEVEMENT_ACTIVE:
                {
                    IcHuoYueDataManage pManage = CGameWorld.GetHuoYueData();
                    if (pManage != null)
                        pManage.UpdateHuoYueInfo(pPacket);
                }
                break;
            case SMsgPlayerAchievement.ACHIEVEMENT_ACTIVE_UPDATE:
                {
                    IcHuoYueDataManage pManage = CGameWorld.GetHuoYueData();
                    if (pManage != null)
                        pManage.ReadAllHuoYueInfo(pPacket);
                }
                break;
            case SMsgPlayerAchievement.ACHIEVEMENT_ACTIVE_STATE_CHANGE:
                {
                    IcHuoYueDataManage pManage = CGameWorld.GetHuoYueData();
                    if (pManage != null)
                        pManage.UpdateState(pPacket);
                }
                break;
            case SMsgPlayerAchievement.ACHIEVEMENT_HERO_HUOYUE:
                {
                    IcHuoYueDataManage pManage = CGameWorld.GetHuoYueData();
                    if (pManage != null)
                        pManage.ReadHeroHuoYueAll(pPacket);
                }
                break;
            case SMsgPlayerAchievement.ACHIEVEMENT_HERO_HUOYUE_UPDATE:
                {
                    EHeroHuoYueType pType = (EHeroHuoYueType)pPacket.ReadByte();
                    IcHuoYueDataManage pManage = CGameWorld.GetHuoYueData();
                    if (pManage != null)
                        pManage.AddHeroHuoYue(pType);
                }
                break;
            case SMsgPlayerAchievement.ACHIEVEMENT_HERO_HUOYUE_AWARD:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHeroHuoYue);
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadByte();
                    if (eMsg != EToClientMsg.Msg_Succes)
                    {
                        Language.ShowToClientMsg(eMsg);
                        return true;
                    }
                    else
                    {
                        // The type is marked finished before FindHeroHuoYue is called. The popup
                        // uses the negated debris type id of m_pNowHero and the type's award
                        // count.
                        EHeroHuoYueType pType = (EHeroHuoYueType)pPacket.ReadByte();
                        CGameWorld.GetHuoYueData().FinishedHeroHuoYue(pType);
                        stHeroHuoYue pHero = CGameWorld.GetHuoYueData().FindHeroHuoYue(pType);
                        if (pHero != null)
                        {
                            IcRoleInfo pRole = CGameWorld.GetHuoYueData().m_pNowHero;

                            IcGetAward getAward = IcGetAward.CreateInstance();
                            if (getAward != null)
                            {
                                getAward.SetAward(0, -pRole.GetNeedDebrisTypeId(), pHero.m_iAwardCount);
                                getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f);
                            }
                        }

                        if (null != IcCommonUIManager.Instance.OpActivityManage)
                        {
                            IcCommonUIManager.Instance.OpActivityManage.UpdateHeroHuoYue();
                        }
                    }
                }
                break;
            case SMsgPlayerAchievement.ACHIEVEMENT_HERO_HUOYUE_ZHAOHUAN:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHeroHuoYue);
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadByte();
                    if (eMsg != EToClientMsg.Msg_Succes)
                    {
                        Language.ShowToClientMsg(eMsg);
                        return true;
                    }
                    else
                    {
                        // The summon type id and count are stored before any window opens.
                        // gotoTarget is also set first, so it is in place whichever window opens
                        // below.
                        CGameWorld.GetHuoYueData().NowZhaoHuanTypeId = pPacket.ReadShort();
                        CGameWorld.GetHuoYueData().NowZhaoHuanCount = pPacket.ReadShort();
                        IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_HeroHuoYue;
                        if (null != IcCommonUIManager.Instance.LotteryUIManage)
                        {
                            IcCommonUIManager.Instance.LotteryUIManage.ShowHeroHuoYue();
                        }
                        else
                        {
                            IcCommonUIManager.Instance.DeleteWindow("opActivity");
                            IcCommonUIManager.Instance.ShowWindow("lotterypanel", EWindowOpenType.EWT_None, false);
                        }
                    }
                }
                break;
            case SMsgPlayerAchievement.ACHIEVEMENT_DUIHUAN:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHeCheng);
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadByte();
                    if (eMsg != EToClientMsg.Msg_Succes)
                    {
                        Language.ShowToClientMsg(eMsg);
                        return true;
                    }
                    else
                    {
                        int itemId = pPacket.ReadShort();
                        int num = pPacket.ReadShort();
                        // A positive count is passed to QianghuaItem on the backpack item found by
                        // type id. A count of 0 or less only refreshes the compose panel.
                        if (num > 0)
                        {
                            CIsObject pObj = CGameWorld.MainRole().GetBackPack().QueryItemByTypeId(itemId);
                            if (pObj != null)
                            {
                                pObj.QianghuaItem(num,null);
                            }
                        }
                        if (null != IcCommonUIManager.Instance.EquipHeChengPanel)
                        {
                            IcCommonUIManager.Instance.EquipHeChengPanel.UpdateEquipHeCheng(itemId);
                        }
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_chengjiu command = {0}", cmd));
                break;
        }

        return true;
    }
    #endregion

    #region CMD_CHAT

    /// <summary>
    /// Returns false when achievement data does not exist yet and does not touch the packet.
    /// Otherwise the chat UI data reads the message.
    /// </summary>
    public static bool net_l2c_chat(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        IcChengJiuDataManage pManage = CGameWorld.GetChengJiuData();
        if (pManage == null)
            return false;

        {
            CGameWorld.GetUIManager().GetChatUIData().SetChatInfo(pPacket);
        }


        return true;
    }
    #endregion

    #region CMD_FIGHT
    /// <summary>
    /// This method and the fight forwarders below read nothing themselves. Each hands the whole
    /// packet to the fight manager and returns true after a non-null check.
    /// </summary>
    public static bool net_r2c_use_skill(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetFightManager().RecvUseSkill(pPacket);

        return true;
    }

    public static bool net_r2c_effect_list(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetFightManager().RecvEffectList(pPacket);

        return true;
    }    

    public static bool net_r2c_show_other_type(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetFightManager().RecvShowOtherType(pPacket);

        return true;
    }

    public static bool net_r2c_relive(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetFightManager().RecvRelive(pPacket);

        return true;
    }

    public static bool net_r2c_update_state_attr(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetFightManager().RecvUpdateStateAttr(pPacket);

        return true;
    }

    public static bool net_r2c_skill_hp(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetFightManager().RecvSkillHp(pPacket);

        return true;
    }

    public static bool net_r2c_skill_att(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetFightManager().RecvSkillAtt(pPacket);

        return true;
    }

    public static bool net_r2c_dixiao_hp(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetFightManager().RecvDixiaoHp(pPacket);

        return true;
    }

    public static bool net_r2c_teshu_hp(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetFightManager().RecvTeshuHp(pPacket);

        return true;
    }

    public static bool net_r2c_fanshan_hp(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetFightManager().RecvFanshanHp(pPacket);

        return true;
    }

    public static bool net_r2c_fight_hp(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetFightManager().RecvFightHp(pPacket);

        return true;
    }
    
    /// <summary>
    /// Level-ups are read by the role manager rather than the fight manager.
    /// </summary>
    public static bool net_r2c_level_up(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetRoleManager().ReadRoleUp(pPacket);

        return true;
    }

    public static bool net_r2c_killed(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetFightManager().RecvKilled(pPacket);

        return true;
    }
    /// <summary>
    /// The three see and show-type forwarders return the fight manager's result instead of a fixed
    /// true.
    /// </summary>
    public static bool net_r2c_begin_see(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        return CGameWorld.GetFightManager().RecvBeginSee(pPacket);
    }
    
    public static bool net_r2c_end_see(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        return CGameWorld.GetFightManager().RecvEndSee(pPacket);
    }
    
    public static bool net_r2c_show_type(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        return CGameWorld.GetFightManager().RecvShowType(pPacket);
    }
    #endregion

    #region CMD_TEAM
    /// <summary>
    /// The whole packet goes to the team manager.
    /// </summary>
    public static bool net_r2c_team(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetTeamManager().RecvR2CTeam(pPacket);

        return true;
    }
    #endregion

    #region  CMD_NEW_2_EVENT
    /// <summary>
    /// Handles the second event channel: favor, trial tower, halo upgrades, expedition, maze
    /// battles, city war and arena. Unknown sub-commands fall into an empty default.
    /// </summary>
    public static bool net_r2c_new_2_even(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        int iCmd = pPacket.ReadSByte();
        switch (iCmd)
        {
            case SMsgNew_2_Event.EVENT_C_FRIENDSHIP: //好感度 1B[result] 
                {
                    sbyte result = pPacket.ReadSByte();
                    // Success is tested as 0 here, not against the enum. Only success carries the
                    // friendship int.
                    if (result == 0)
                    {
                        int friendship = pPacket.ReadInt();
                        //- 武将好感
                        IcHeroUiManage heroManager = IcCommonUIManager.Instance.HeroUiManage;
                        if (null != heroManager)
                        {
                            heroManager.FavorReturn(friendship);
                        }

                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)result);
                    }
                }
                break;
            case SMsgNew_2_Event.EVENT_C_TOWER_RESET:   //重置苦痛之塔次数
                {
                    sbyte bFlag = pPacket.ReadSByte();
                    if (bFlag == (sbyte)EToClientMsg.Msg_Succes)
                    {
                        IcMessageQueue.PushMessage(Language.Get("ResetTrialSuccess"));
                        if (IcTrialMain.instance != null)
                        {
                            IcTrialMain.instance.UpdateRemainChance(true);
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)bFlag);
                    }

                    // The activity panel's wait is closed on success and failure alike.
                    IcActivityPanelManager tempManage = IcCommonUIManager.Instance.ActivityManage;
                    if (null != tempManage)
                    {
                        tempManage.CloseWait();
                    }
                        
                }
                break;
            case SMsgNew_2_Event.EVENT_C_QUICK_TOWER:   //完成一次聚魂主界面，转下一层
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLouEnd);

                    sbyte cResult = pPacket.ReadSByte();
                    if (cResult == 0)
                    {
                        CBaseMap pMap = CGameWorld.GetMap();
                        if (pMap != null && pMap.IsLouMap())
                        {
                            // The next wave loads only when the server's wave equals the map's
                            // currentWave. A wave above Const.MaxTrialLevelCount, missing level
                            // data, too low a level, or too few empty bag slots ends early. Each
                            // of those except missing data shows a box whose button returns to the
                            // city. Server wave 5 on map wave 5 checks the data for level 5 and
                            // then loads wave 6.
                            int nCurrentWave = pPacket.ReadShort();
                            int iWave = pMap.currentWave;
                            if (nCurrentWave == iWave)
                            {
                                if (nCurrentWave > Const.MaxTrialLevelCount)
                                {
                                    //层级已经最大
                                    IcMessageBox.ShowMessage(Language.Get("IsTrialMax"), Language.Get("OK"), string.Empty, ReturnToCity);
                                    return true;
                                }
                                stTrialLvl data;
                                if (!CGameWorld.GetTrialManager().GetTrialLevel(nCurrentWave, out data))
                                {
                                    return true;
                                }
                                //需要先检验等级
                                if (CGameWorld.MainRole().GetLevel() < data.minLvl)
                                {
                                    IcMessageBox.ShowMessage(string.Format(Language.Get("FormatShiLianNeed"), data.minLvl), Language.Get("OK"), string.Empty, ReturnToCity);
                                    return true;
                                }

                                int count = data.GetAwardCount(-1);
                                if (CGameWorld.MainRole().GetEmptyItemCount() < count)
                                {
                                    //背包满了 不能继续
                                    IcMessageBox.ShowMessage(Language.Get("TrialPackNotEnough"), Language.Get("OK"), string.Empty, ReturnToCity);
                                    return true;
                                }
                                pMap.HideLevel(true);
                                pMap.LoadWave(pMap.currentWave + 1);
                            }
                        }                        
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)cResult);
                    }
                }
                break;
            case SMsgNew_2_Event.EVENT_C_QUICK_TOWER_END:  //完成一次聚魂,听战斗返回
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeActivity);
                    CGameWorld.GetTrialManager().ClearDisplay();

                    sbyte cResult = pPacket.ReadSByte();
                    if (cResult == 0)
                    {
                        // iTime is the most entries to read and iLvl is the first level. A bHave
                        // byte of 0 stops the loop and leaves later entries unread. The level
                        // rises after each read entry whether or not its award parsed, so three
                        // entries from 10 are labeled 10, 11 and 12.
                        int iTime = pPacket.ReadSByte();
                        int iLvl = pPacket.ReadShort();
                        stGetAward awardData = new stGetAward();
                        System.Text.StringBuilder strBuilder = new System.Text.StringBuilder(128);
                        //显示奖励
                        CGameWorld.GetTrialManager().ClearAwardList();
                        for (int i = 0; i < iTime; ++i )
                        {
                            sbyte bHave = pPacket.ReadSByte();
                            if (bHave == 0)
                                break;
                            // The builder is emptied by setting Length to 0, so one allocation
                            // serves every line.
                            strBuilder.Length = 0;
                            if (awardData.ReadCmd(pPacket))
                            {
                                strBuilder.AppendFormat(string.Format(Language.Get("AwardLevel"), iLvl));
                                strBuilder.Append(IcRichTextUtil.ColorFormat(IcColorDB.YELLOW));
                                awardData.AppendStringBuilder(strBuilder);
                                CGameWorld.GetTrialManager().AddDisplay(strBuilder.ToString());
                                CGameWorld.GetTrialManager().AddAwardItem(awardData);
                            }
                            
                            ++iLvl;
                        }
                        awardData = null;

                        if (CGameWorld.GetMap() != null && CGameWorld.GetMap().IsLouMap())
                        {
                            IcCommonUIManager.Instance.DeleteWindow("shiLianSuccessPanel");
                        }
                        if (IcCommonUIManager.Instance.ActivityManage != null)
                        {
                            IcCommonUIManager.Instance.ActivityManage.QuickShiLian(iTime);
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)cResult);
                    }
                }
                break;
            case SMsgNew_2_Event.EVENT_C_LEVEL_UP_HALO:   //提升英雄光环
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeHero);
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eMsg == EToClientMsg.Msg_Succes)
                    {
                        int pet_id = pPacket.ReadInt();
                        int pet_attr = pPacket.ReadInt();
                        // The fail count is stored even when bIsUpAttr is false. The halo level is
                        // set, and the attributes recounted, only when bIsUpAttr is true.
                        bool bIsUpAttr = (1 == pPacket.ReadSByte()) ? true : false;         // 是否升级了属性  true 升级属性 服务器扣除祝魂石和祝福点   false 没有升级属性 只扣祝福点
                        sbyte cFailCount = pPacket.ReadSByte();

                        CBaseCreature creature = CGameWorld.MainRole().GetServantByDataId(pet_id);
                        if (creature != null)
                        {
                            creature.m_iZhuHunFail = cFailCount;

                            if (bIsUpAttr)
                            {
                                creature.SetAttr((int)ECreature.HaloLvl, pet_attr);
                                creature.CountAttr();
                            }
                        }

                        if (null != IcCommonUIManager.Instance.AttributePanelManage)
                        {
                            IcCommonUIManager.Instance.PlaySound(IcAudioData.Query("qiang02"), 1.0f);
                            IcCommonUIManager.Instance.AttributePanelManage.ZhuHunReturn(bIsUpAttr);//注魂祝福显示
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg(eMsg);
                    }
                }
                break;
            case SMsgNew_2_Event.EVENT_C_RED_SYS_RESET:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeYuanZhengReset);
                    sbyte bFlag = pPacket.ReadSByte();
                    if (bFlag == (int)EToClientMsg.Msg_Succes)
                    {
                        IcMessageQueue.PushMessage(Language.Get("UpdateOk"));
                        if (IcCommonUIManager.Instance.ActivityManage)
                        {
                            IcCommonUIManager.Instance.ActivityManage.UpdateYuanZhengInfo();
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)bFlag);
                    }
                }
                break;
            case SMsgNew_2_Event.EVENT_C_RED_SYS_BEGIN:     //开始远征，返回信息
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeYuanZhengBegin);
                    sbyte bResult = pPacket.ReadSByte();
                    if (bResult == (int)EToClientMsg.Msg_Succes)
                    {
                        // Servant expedition HP is read before monster HP, which is the packet
                        // order.
                        CGameWorld.MainRole().ReadAllServantYuanZhengHp(pPacket);
                        CGameWorld.MainRole().ReadYuanZhengMonsterHp(pPacket);
                        if (null != IcCommonUIManager.Instance.ActivityManage)
                        {
                            IcCommonUIManager.Instance.ActivityManage.ShowYuanZhengSelect();
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)bResult);
                    }
                }
                break;
            case SMsgNew_2_Event.EVENT_C_RED_SYS_LE_FIGHT:  //玩家推出远征，战斗返回
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeYuanZhengEnd);
                    sbyte bResult = pPacket.ReadSByte();
                    if (bResult == (int)EToClientMsg.Msg_Succes)
                    {
                        // After success, a win byte of 1 hides the level on an expedition map,
                        // reads monster HP and award data, and opens the success panel. Any other
                        // value opens resurrection.
                        sbyte cWin = pPacket.ReadSByte();
                        if (cWin == 1)
                        {
                            //隐藏关卡
                            CBaseMap pTempMap = CGameWorld.GetMap();
                            if (null != pTempMap && pTempMap.IsYuanZhengMap())
                            {
                                pTempMap.HideLevel(true);
                            }

                            CGameWorld.MainRole().ReadYuanZhengMonsterHp(pPacket);
                            CGameWorld.GetArenaDataManage().ReadYuanZhengAwardData(pPacket);
                            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_YuanZhengAward;

                            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);

                            IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel", EWindowOpenType.EWT_None, false);
                        }
                        else
                        {
                            //复活 重新选择远征
                            IcCommonUIManager.Instance.ShowResurrePanel();
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)bResult);
                    }
                }
                break;

            case SMsgNew_2_Event.EVENT_C_MIJING_UPDATE:     //地图改变，迷境改变
                {
                    CGameWorld.MainRole().ReadUpdateMijng(pPacket);
                }
                break;
            case SMsgNew_2_Event.EVENT_C_MIJING_REQ:        //地图上角色 请求战斗，返回
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMiJing);
                    // A nested sub-command follows. Values not listed here are ignored, and the
                    // rest of the packet is left unread.
                    sbyte iSubCmd = pPacket.ReadSByte();
                    int iRet = 0;
                    switch (iSubCmd)
                    {
                        case SMsgNew_2_Event.EVENT_C_MIJING_REQ_INFO_END:    //对自己
                            {
                                iRet = pPacket.ReadSByte();
                                if (iRet == (int)EToClientMsg.Msg_Succes)
                                {
                                    int mijingId = pPacket.ReadSByte();
                                    if (IcCommonUIManager.Instance.WorldMapUIManage != null)
                                    {                                        
                                        IcCommonUIManager.Instance.WorldMapUIManage.SetFightMiJing(mijingId);
                                    }
                                }
                                else
                                {
                                    Language.ShowToClientMsg((EToClientMsg)iRet);
                                }
                            }
                            break;
                        case SMsgNew_2_Event.EVENT_C_MIJING_REQ_REWARD: //迷境无道通关结算
                            {
                                iRet = pPacket.ReadSByte();
                                if (iRet == (int)EToClientMsg.Msg_Succes)
                                {
                                    CGameWorld.MainRole().UpdateMijingOne(pPacket);
                                }
                                else
                                {
                                    Language.ShowToClientMsg((EToClientMsg)iRet);
                                }
                            }
                            break;
                        case SMsgNew_2_Event.EVENT_C_MIJING_QUICK_REWARD:   //云梯迷境快速通关结算
                            {
                                CGameWorld.GetArenaDataManage().ReadMiJingAward(pPacket);
                            }
                            break;
                        case SMsgNew_2_Event.EVENT_C_MIJING_FIGHT_BACK:     //返回消息
                            {
                                iRet = pPacket.ReadSByte();
                                if (iRet != (int)EToClientMsg.Msg_Succes)
                                {
                                    Language.ShowToClientMsg((EToClientMsg)iRet);
                                }
                            }
                            break;
                    }
                }
                break;
            case SMsgNew_2_Event.EVENT_C_SHI_LIAN_LE_REQ:       //试练快速战斗关卡返回
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeShiLian);
                    EToClientMsg eFlag = (EToClientMsg)pPacket.ReadSByte();
                    if (eFlag != EToClientMsg.Msg_Succes)
                    {
                        Language.ShowToClientMsg(eFlag);
                    }
                    else
                    {
                        CGameWorld.GetArenaDataManage().ReadShiLianAward(pPacket);
                    }
                }
                break;
            case SMsgNew_2_Event.EVENT_C_DUOCHENG_PAO://多城胜利其中之一帮会进入贪婪者要塞倒计时        
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                // Only a value of 1 acts. It shows a cleared-out message to the player named in
                // the packet, and otherwise passes that player id to the UI data manager's normal
                // callback.
                int iMacLeftiTime = pPacket.ReadSByte();
                int playerId = pPacket.ReadInt();
                if (iMacLeftiTime == 1)
                {
                    if (playerId == CGameWorld.MainRole().m_iDataId)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Text_NiBeiQingChuDuoChengHuoDong"));
                    }
                    else
                    {
                        CGameWorld.GetUIDataManager().OnCallBack(Delegate_Type.DT_Normal, playerId);
                    }
                }
                break;
            case SMsgNew_2_Event.EVENT_C_SHOW_CHENGZHU: //临时广播
                {
                    int playerID = pPacket.ReadInt();
                    int guildID = pPacket.ReadInt();
                    string strGuildName = pPacket.ReadString();
                    // A role that is visible is renamed to the crystal label followed by the guild
                    // name, and it takes that guild id. The message is shown whether or not the
                    // role was found.
                    IcRole role = CGameWorld.GetRoleManager().GetRole(playerID);
                    if (null != role)
                    {
                        role.SetName(string.Format("{0}:{1}", Language.Get("GuildDuoChengShuiJing"), strGuildName));
                        role.guildName = strGuildName;
                        role.m_iGuildId = guildID;
                        role.UpdateTitle();
                    }
                    IcMessageQueue.PushMessage(string.Format(Language.Get("Text_ShuiJingBeiQingZhan"), strGuildName));                
                }
                break;
            case SMsgNew_2_Event.EVENT_CHALLENGE_SEA_DUNGEON_FREE_RESET_VALUE:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeCourageSea);
                    // A failure returns at once. Success tells the courage-sea panel to restart
                    // when it is open.
                    EToClientMsg eFlag = (EToClientMsg)pPacket.ReadSByte();
                    if (eFlag != EToClientMsg.Msg_Succes)
                    {
                        Language.ShowToClientMsg(eFlag);
                        return true;
                    }

                    if (null != IcCommonUIManager.Instance.CourageSea)
                    {
                        IcCommonUIManager.Instance.CourageSea.RestartCourateSeaOk();
                    }
                }
                break;
            case SMsgNew_2_Event.EVENT_ARENA_RESULT:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
                    // The result is shown whatever it is, and the arena manager's wait ends after
                    // it.
                    EToClientMsg eFlag = (EToClientMsg)pPacket.ReadSByte();
                    Language.ShowToClientMsg(eFlag);
                    CGameWorld.GetArenaDataManage().EndWait();
                }
                break;
            case SMsgNew_2_Event.EVENT_ARENA_FASLE:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
                    // The result is shown, then the player returns to the city and the arena
                    // tower's current challenge target is cleared.
                    EToClientMsg eFlag = (EToClientMsg)pPacket.ReadSByte();
                    Language.ShowToClientMsg(eFlag);
                    CGameWorld.GetSceneManager().ReturnToCity();
                    IcArenaTower.Instance.ClearNowChallengeRole(null);
                }
                break;
            case SMsgNew_2_Event.EVENT_CHALLENGE_TOWER_DUNGEON_RANK_AWARD:
                IcArenaTower.Instance.ChallengeAwardTowerAward(pPacket);
                break;
            default:
                break;
        }

        return true;
    }

    /// <summary>
    /// A message-box callback that ignores its arguments and returns to the city. The trial tower
    /// boxes above use it.
    /// </summary>
    static void ReturnToCity(params object[] ps)
    {
        CGameWorld.GetSceneManager().ReturnToCity();
    }
    #endregion

    #region CMD_L2C_TEAM
    /// <summary>
    /// The whole packet goes to the team manager's login-channel reader.
    /// </summary>
    public static bool net_l2c_team(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        CGameWorld.GetTeamManager().RecvL2CTeam(pPacket);

        return true;
    }

    /// <summary>
    /// A friend's invite to a boss team (or the refusal of one's own invite).
    /// </summary>
    public static bool net_r2c_sociality(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;
        // Only the invite-join code is read further. Any other code is ignored and true is
        // returned.
        if (pPacket.ReadSByte() == (int)ESociality.SO_INVITEJOIN)
        {
            CGameWorld.GetTeamManager().ReadInviteMsg(pPacket);
        }
        return true;
    }

    /// <summary>
    /// The answers to a boss team invite: the team joined, or the friend's refusal.
    /// </summary>
    public static bool net_l2c_dobject(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;
        // Other dobject types are ignored, and true is returned.
        int iType = pPacket.ReadSByte();
        if (iType == (int)EDobjectType.EDOBJECT_TYPE_BIG_BOSS_HELP)
        {
            CGameWorld.GetTeamManager().ReadAllFriendBigBoss(pPacket);
        }
        else if (iType == (int)EDobjectType.EDOBJECT_TYPE_BIG_BOSS_INVIT)
        {
            CGameWorld.GetTeamManager().RefuseMyFriendInvite(pPacket);
        }
        return true;
    }
    #endregion

    #region CMD_L2C_EVEN
    /// <summary>
    /// Handles the login-channel event stream: boss team lists, mail gifts, ranks, duplicate
    /// logins, arena PvP records, plunder and promotion. Unknown codes fall into an empty default.
    /// </summary>
    public static bool net_l2c_even(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        int iType = pPacket.ReadSByte();
        switch (iType)
        {
            case SMsgEvent.EVEN_TEAM_BIG_BOSS_TEAM:
                CGameWorld.GetTeamManager().ReadAllBaoMingBigBoss(pPacket);
                break;
            case SMsgEvent.EVEN_TEAM_BIG_BOSS_JOIN:
                CGameWorld.GetTeamManager().ReadPlayerAddToBigBoss(pPacket);
                break;
            case SMsgEvent.EVEN_TEAM_BIG_BOSS_LEAVE:
                CGameWorld.GetTeamManager().ReadPlayerRemoveForBigBoss(pPacket);
                break;
            case SMsgEvent.EVEN_TEAM_BIG_BOSS_LEADER_OK:
                CGameWorld.GetTeamManager().CreateBigBossFriend(pPacket);
                break;
            case SMsgEvent.EVEN_TEAM_BIG_BOSS_START:
                CGameWorld.GetTeamManager().ReadStartFightBigBoss(pPacket);
                break;
            case SMsgEvent.EVEN_MEMBER_LOCK:
                {
                    CGameWorld.GetTeamManager().ReadLockBigBoss(pPacket);
                }
                break;
            case SMsgEvent.EVEN_MAIL_LEFT_UPDATE:
                CGameWorld.GetMailDataManage().UpLiPin(pPacket);
                break;
            case SMsgEvent.EVEN_MAIL_LEFT_LOOK:
                CGameWorld.GetMailDataManage().ReceLiPin(pPacket);
                break;
            case SMsgEvent.EVEN_RANK_PIC:
                {
                    CGameWorld.GetApp().RecePaiHang(pPacket);
                }
                break;
            case SMsgEvent.EVENT_ERR_ANOTHER_USER_LOGIN: //账号在别的地方登录
                // A login elsewhere shows a message and starts a new login at once; the two do not
                // wait on each other.
                IcMessageBox.ShowMessage(Language.Get("error_login_repeat"));
                CGameWorld.GetGameHandler().LoginAgain();
                break;
            case SMsgEvent.EVEN_UPDATE_CAN_PVP_PLAYER:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
                CGameWorld.GetArenaDataManage().ReadUpdateCanPvpPlayer(pPacket);
                break;

            case SMsgEvent.EVENT_FIGHT_INFO_RETURN:
                CGameWorld.GetArenaDataManage().ReadFightInfo(pPacket);
                break;

            case SMsgEvent.EVENT_ADD_ONE_PVP_JILU:
                CGameWorld.GetArenaDataManage().ReadAddOnePvpJiLu(pPacket);
                break;
            
            case SMsgEvent.EVENT_ALL_PVP_JILU:
                    CGameWorld.GetArenaDataManage().ReadAllPvpJiLu(pPacket);
                break;
            case SMsgEvent.EVEN_PVP_JU_KILL_SUCC:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
                    // The new rank id, the opponent's name and the rank are read in that order and
                    // formatted into one message box.
                    int newsid = pPacket.ReadInt();
                    string name = pPacket.ReadString();
                    int rank = pPacket.ReadInt();
                    IcMessageBox.ShowMessage(string.Format(Language.Get("FormatTiaoZhanChange"), name, newsid, rank));
                }
                break;
            case SMsgEvent.EVEN_PVP_JU_KILL_RET:
                {
                    sbyte cret = pPacket.ReadSByte();
                    //此处必定为领取成功  可以直接刷新 信息
                    if (cret == (sbyte)EToClientMsg.Msg_Err_PvpRankChange)
                    {
                        if (null != IcCommonUIManager.Instance.ArenaPanelManage)
                        {
                            IcCommonUIManager.Instance.ArenaPanelManage.UpdatePvpRankByAwardUI();
                        }
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)cret);
                    }
                }
                break;
            case SMsgEvent.EVEN_ARENA_LOOK:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);
                    sbyte retFlag = pPacket.ReadSByte();
                    if (retFlag == (sbyte)EToClientMsg.Msg_Succes)
                    {
                        CGameWorld.MainRole().ReadLookPlayerInfo(pPacket);
                    }
                    else
                    {
                        Language.ShowToClientMsg((EToClientMsg)retFlag);
                    }
                }
                break;
            case SMsgEvent.EVEN_PLUNDER_RESOURCE:   //打开界面返回
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLueDuoUpdate);
                    EToClientMsg eFlag = (EToClientMsg)pPacket.ReadSByte();
                    if (eFlag == EToClientMsg.Msg_Succes)
                    {
                        CGameWorld.GetArenaDataManage().ReadPlunderList(pPacket);
                    }
                    else
                    {
                        Language.ShowToClientMsg(eFlag);
                    }
                }
                break;
            case SMsgEvent.EVENT_FIGHT_IN:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeLueDuoFight);
                    EToClientMsg eFlag = (EToClientMsg)pPacket.ReadSByte();
                    if (eFlag == EToClientMsg.Msg_Succes)
                    {
                        CGameWorld.GetArenaDataManage().ReadPlunderPlayerInfo(pPacket);
                    }
                    else
                    {
                        Language.ShowToClientMsg(eFlag);
                    }
                }
                break;
            #region 推广模块
            case SMsgEvent.EVEN_PROMOTE_SET:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
                {
                    sbyte status = pPacket.ReadSByte();
                    // 1 marks the player as invited and refreshes the promotion view. -1 and -2
                    // show mismatch and already-bound messages. Any other status shows nothing.
                    if (status == 1)
                    {
                        IcMessageQueue.PushMessage(Language.Get("EXCHANGE_MSG_1"));
                        CGameWorld.MainRole().m_bInvitedByPromotion = true;

                        if (IcCommonUIManager.Instance.SystemConfigUIManage != null)
                            IcCommonUIManager.Instance.SystemConfigUIManage.UpdatePromotion();
                    }
                    else if (status == -1)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Text_TuiGuangIdBuPiPei"));
                    }
                    else if (status == -2)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Text_YiBangDingGuo"));
                    }
                }
                break;
            case SMsgEvent.EVEN_PROMOTE_B_AWARD_RET:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
                // The promotion manager reads which B awards can be taken before the config panel
                // rebuilds its promotion info.
                CGameWorld.GetPromotionManage().GetCanTakeAwardB(pPacket);
                if (IcCommonUIManager.Instance.SystemConfigUIManage != null)
                    IcCommonUIManager.Instance.SystemConfigUIManage.InitPromotionInfo();
                break;
            case SMsgEvent.EVEN_PROMOTE_B_AWARD:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
                sbyte ret = pPacket.ReadSByte();
                IcMessageQueue.PushMessage("wrong");
            break;
            case SMsgEvent.EVEN_PROMOTE_A_AWARD:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypePromotion);
                sbyte status1 = pPacket.ReadSByte();

                IcMessageQueue.PushMessage("wrong");
            break;
            #endregion
            case SMsgEvent.EVEN_VIP_PKINFO:
                // Both VIP PK codes use the same reader and pass their own code as the last
                // argument, so it can tell them apart.
                CGameWorld.GetPkDataManage().RaadPkInfo(pPacket, (int)EPkType.Ept_vip, SMsgEvent.EVEN_VIP_PKINFO);
                break;
            case SMsgEvent.EVEN_GET_VIP_PKINFO:
                CGameWorld.GetPkDataManage().RaadPkInfo(pPacket, (int)EPkType.Ept_vip, SMsgEvent.EVEN_GET_VIP_PKINFO);
                break;
            case -75:
                // This numeric code reuses the arena fight-info reader.
                CGameWorld.GetArenaDataManage().ReadFightInfo(pPacket);
                break;
            case SMsgEvent.EVENT_ACTIVITY_REPEAT_CHARGE:
                IcRankingPanelManage.isKuaGuoFuBattle = false;
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeArena);

                // The result byte is stored on the ranking panel's static field, and the war flag
                // is cleared. An immedHonor of 1 opens the success panel with its goto target. Any
                // other value opens the resurrection panel.
                byte victory = pPacket.ReadByte();

                IcRankingPanelManage.typeKuGuoKuFu = victory;

                int iAccp = pPacket.ReadInt();
                byte immedHonor = pPacket.ReadByte();
                if (immedHonor == 1)
                {
                    IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_KuaGuoKuaFu;

                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);

                    IcCommonUIManager.Instance.ShowWindow("fightSuccessPanel", EWindowOpenType.EWT_None, false);
                }
                else
                {
                    IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                    IcCommonUIManager.Instance.ShowWindow("resurrectpanel", EWindowOpenType.EWT_None, false);
                }
                break;
            case SMsgEvent.EVENT_ACTIVITY_REPEAT_CHARGE_END:
                break;
            default:
                break;
        }

        return true;
    }
    #endregion

    #region CMD_INFO
    /// <summary>
    /// Handles system data such as boss damage rankings and the world-boss kill notice. Unknown
    /// types are logged.
    /// </summary>
    public static bool net_r2c_info(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        int iType = pPacket.ReadSByte();
        switch (iType)
        {
            case SMsgSystemData.BOSS_PAIHANGBANG:
                IcBossDpsRankUI bossRank = IcCommonUIManager.Instance.BossDpsRankUIManage;
                if (bossRank != null)
                {
                    bossRank.ReadRankInfo(pPacket);
                }
                break;
            case SMsgSystemData.BOSS_PAIHANGBANG_MYSELF:  //不需要data ID
                IcBossDpsRankUI bossDps = IcCommonUIManager.Instance.BossDpsRankUIManage;
                if (bossDps != null)
                {
                    bossDps.ReadMyDps(pPacket);
                }
                break;
            case SMsgSystemData.WORLDBOSS_KILLER://击杀世界BOSS信息
                {
                    // The kill data is read only when the current map is a world-boss map whose id
                    // matches the map type read here. Otherwise the rest is left unread.
                    int mapType = pPacket.ReadShort();
                    CBaseMap pCurrentMap = CGameWorld.GetSceneManager().GetCurrentMap();
                    if (pCurrentMap != null && pCurrentMap.IsWorldBossMap() && pCurrentMap.m_iId == mapType)
                    {
                        CGameWorld.GetItemCollection().ReadData(pPacket);

                        IcMessageQueue.PushMessage(Language.Get("TextKillBoss"));
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_info command = {0}", iType));
                break;
        }

        return true;
    }
    #endregion

    #region CMD_RUNSCRIPT
    public static bool net_r2c_runscript(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        // The game handler reads and runs the script from the packet.
        CGameWorld.GetGameHandler().ClientRunScript(pPacket);
        return true;
    }   
    #endregion

    #region CMD_GUILD
    /// <summary>
    /// Handles guild replies from the login channel: creation, lists, membership changes, logs,
    /// helpers, league results and invitations. Many cases close the city-war wait before parsing.
    /// </summary>
    public static bool net_l2c_guild_command(short cmdId, CG_CmdPacket pPacket) // pvp
    {
        if (pPacket == null) return false;

        int iCmd = pPacket.ReadSByte();
        switch (iCmd)
        {
            case (int)SMsgGuild.GUILD_OPERATOR_CREATE_OK: //服务器返回创建帮会结果
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    // A retCode of 0 means the name exists. Anything else creates the guild from
                    // the name, declaration and banner the UI data manager already holds.
                    int retCode = pPacket.ReadSByte();
                    if (retCode == 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("GuildNameHasExist"));
                    }
                    else
                    {
                        stGuildCreateInfo createInfo = CGameWorld.GetUIDataManager().GuildCreateInfo;
                        CGameWorld.GetGuildDataManage().CreateGuild(createInfo.strName, createInfo.strXuanYan, createInfo.iQiZhi);
                    }        
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_WRONG_ZHIWEI:
                IcMessageQueue.PushMessage(Language.Get("Msg_ZhiWeiBuZu"));
                break;
            case (int)SMsgGuild.GUILD_RESULT_CREATE_OK:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    // Creation is complete. The guild list window is deleted and the player's own
                    // guild window opens.
                    IcCommonUIManager.Instance.DeleteWindow("guildpanel");
                    IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None, false);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_NEW_INFO://帮派消息
                break;
            case (int)SMsgGuild.GUILD_RESULT_GUILD_LIST://服务器返回帮会列表信息
                {
                    CGameWorld.GetGuildDataManage().ReadAllGuildList(pPacket);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_DETAIL://返回所在帮会信息
                {
                    CGameWorld.GetGuildDataManage().ReadMyGuild(pPacket);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_NEW_REQUEST:
                {
                    CGameWorld.GetUIDataManager().IsHasGuildRequestMsg = true;
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_REQUEST_LIST:
                {
                    CGameWorld.GetGuildDataManage().ReadRequistList(pPacket);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_JUJUE_SUCC:
                int jujueId = pPacket.ReadInt();
                IcMessageQueue.PushMessage(Language.Get("Text_Jujuepeople"));
                if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRequestFormAllowOrRefuse(jujueId);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_ALLOW_SUCC:
                int agreeID = pPacket.ReadInt();
                IcMessageQueue.PushMessage(Language.Get("Msg_JiaRuChengGong"));
                if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                {
                    IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRequestFormAllowOrRefuse(agreeID);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_JOIN_OK:
                {
                    string strGuildName = pPacket.ReadString();
                    int playerId = pPacket.ReadInt();
                    string strPlayerName = pPacket.ReadString();
                    // Only the joining player sees the message and has the guild list replaced
                    // with their own guild window.
                    if (playerId == CGameWorld.MainRole().m_iDataId)
                    {
                        IcMessageQueue.PushMessage(string.Format(Language.Get("Msg_ChengGongJiaRuGongHui"), strGuildName));
                        if (IcCommonUIManager.Instance.GetGuildPanel() != null)
                        {
                            IcCommonUIManager.Instance.GetGuildPanel().Close();
                            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                            IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None, false);
                        }
                    }
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_QUEST_JUJUE://拒绝下次申请
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    // The time left is the deadline minus the last synchronized server time. A
                    // deadline 3600 seconds ahead is formatted by CUtil.GetChineseTime into the
                    // "can act after" text.
                    int iTime = CGameWorld.GetApp().serverTime;
                    int validTime = pPacket.ReadInt();
                    IcMessageQueue.PushMessage(string.Format("{0}后可操作", CUtil.GetChineseTime(validTime - iTime, false)));
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_CREATE_SAME://服务器返回你已经有帮会

                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                IcMessageQueue.PushMessage(Language.Get("GuildHasExistCanNotCreate"));
                break;
            case (int)SMsgGuild.GUILD_RESULT_BEJOIN_SAME://通知　已经有工会

                IcMessageQueue.PushMessage(Language.Get("GuildHasBeGuildMember"));
                break;
            case (int)SMsgGuild.GUILD_RESULT_MEMBER_LIST:
                {
                    CGameWorld.GetGuildDataManage().ReadAllGuildMemberList(pPacket);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_QUEST_LIST_CLEAR:
                {
                    int guildId = pPacket.ReadInt();
                }
                break;
            case 30:
                {
                    // The position, the contribution and the level are read. Only the first two
                    // are passed to the guild panel.
                    sbyte cZhiWei = pPacket.ReadSByte();
                    int iJuanXianZhi = pPacket.ReadInt();
                    int iLvl = pPacket.ReadShort();
                    if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.UpdateJuanXianInfo(cZhiWei, iJuanXianZhi);
                    }
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_XUANYAN_SUCC:
                {
                    int flag = pPacket.ReadSByte();
                    if (flag == 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("GuildChangeXuanyanFailt"));
                    }
                    else
                    {
                        if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                        {
                            IcCommonUIManager.Instance.MyGuildPanelManage.UpdateXuanYan();
                        }
                    }
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_GONGGAO_MODIFY:
                {
                    int dataId = pPacket.ReadInt();
                    string strGongGao = pPacket.ReadString();
                    if (CGameWorld.MainRole().m_iDataId == dataId)
                    {
                        if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                        {
                            IcCommonUIManager.Instance.MyGuildPanelManage.UpdateGongGaoInfo();
                        }
                    }
                    CGameWorld.GetGuildDataManage().LookMyGuild();
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_RIZHI_LIST:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    int iTimeTody = pPacket.ReadSByte();
                    // count entries follow, each an int id and a text. The texts are joined with
                    // newlines and no trailing one, so three entries give "a\nb\nc".
                    int count = pPacket.ReadSByte();
                    System.Text.StringBuilder strJuanXianInfo = new System.Text.StringBuilder();
                    for (int i = 0; i < count; i++)
                    {
                        int RiZhiId = pPacket.ReadInt();
                        string strRiZhiInfo = pPacket.ReadString();
                        if (i != count - 1)
                        {
                            strJuanXianInfo.AppendFormat("{0}\n", strRiZhiInfo);
                        }
                        else
                            strJuanXianInfo.Append(strRiZhiInfo);
                    }

                    if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.UpdateRiZhiInfo(strJuanXianInfo.ToString());
                    }
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_WE_BE_REMOVED:
                {
                    IcPlayer mainRole = CGameWorld.MainRole();
                    int removedId = pPacket.ReadInt();
                    // Only the removed player clears guild id, position, name and banner. If the
                    // guild window is open, it is closed and the map window is restored.
                    if (removedId == mainRole.m_iDataId)
                    {
                        mainRole.m_iGuildId = 0;
                        mainRole.m_iGuildZhiWei = 0;
                        mainRole.guildName = string.Empty;
                        mainRole.m_iGuildQiZhi = 0;
                        if (CGameWorld.GetUIManager().IsHasWindow("myguildpanel"))
                        {
                            IcCommonUIManager.Instance.DeleteWindow("myguildpanel");
                            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                        }
                    }
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_REMOVE_SUCC:
                {
                    int removeId = pPacket.ReadInt();
                    string strPlayerName = pPacket.ReadString();
                    // The removed player sees the message and loses the guild window. The member
                    // list refreshes for every receiver who has the panel open.
                    if (CGameWorld.MainRole().m_iDataId == removeId)
                    {
                        IcMessageQueue.PushMessage(Language.Get("GuildBeShotOffGuild"));
                        if (CGameWorld.GetUIManager().IsHasWindow("myguildpanel"))
                        {
                            IcCommonUIManager.Instance.DeleteWindow("myguildpanel");
                            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), true);
                        }
                    }
                    if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.UpdateOperateMemberList();
                    }
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_WRONG_ZHIWEI_SAME: //职位已满
                IcMessageQueue.PushMessage(Language.Get("Msg_ZhiWeiYiMang"));
                break;
            case (int)SMsgGuild.GUILD_RESULT_UPDATE_ZHIWEI_SUCC: //职位修改成功
                {
                    int playerId = pPacket.ReadInt();
                    int zhiWeiId = pPacket.ReadSByte();
                    if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.UpdateOperateMemberList();
                    }
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_JUANXIAN_LIST:  //贡献排行
                {
                    CGameWorld.GetGuildDataManage().ReadAllMecenary(pPacket);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_NEW_MECENARY:  //公会协助列表
                break;
            case (int)SMsgGuild.GUILD_RESULT_NEW_MECENARY_INFO:
                {
                    CGameWorld.GetGuildDataManage().ReadAddMecenary(pPacket);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_GET_MECENARY:
                {
                    CGameWorld.GetGuildDataManage().ReadGetMecenary(pPacket);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_MECENARY_LE_FIGHT:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    Language.ShowToClientMsg(eMsg);

                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_MECENARY_LE_INFO:
                {
                    //收到协助战斗信息
                    CGameWorld.GetGuildDataManage().ReadMecenaryFightInfo(pPacket);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_GET_YXSC_PHB:  //帮会争霸排行榜
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    CGameWorld.GetGuildDataManage().ReadLuanZhanPaiHang(pPacket);

                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_GET_YXSC_FAME_MP:  //多项联入主界面信息
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    CGameWorld.GetGuildDataManage().ReadGuildLuanZhanTarInfo(pPacket);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_LEAGUE_LE_FIGHTINFO: //联赛战斗(服务器 -> 客户端)
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    CGameWorld.GetGuildDataManage().ReadGuildFightInfo(pPacket);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_WEEK_CHALLENGE_LE_FIGHTINFO: //(服务器 -> 客户端)
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    CGameWorld.GetArenaDataManage().ReadFightInfo(pPacket);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_JIAOXUE_LE_FIGHTINFO: //(服务器 -> 客户端)
                break;
            case 93:
                break;
            case (int)SMsgGuild.GUILD_RESULT_GUILD_MEMBER_NEW:
                IcMessageQueue.PushMessage(Language.Get("GuildMemberHasFull"));
                break;
            case (int)SMsgGuild.GUILD_RESULT_LEAGUE_LK_FINAL_REWARD:  //联赛胜利
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    sbyte cWin = pPacket.ReadSByte();
                    // The contribution is read as a signed byte and stored only on a win. A loss
                    // opens the resurrection panel.
                    int gongxian = pPacket.ReadSByte();
                    if (cWin == 1)
                    {
                        CGameWorld.GetUIDataManager().LuanZhangGongXianNum = gongxian;
                        IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                        IcCommonUIManager.Instance.ShowWindow("singlesettlePanel", EWindowOpenType.EWT_None, false);
                    }
                    else //显示复活界面
                    {
                        IcCommonUIManager.Instance.ShowResurrePanel();
                    }
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_WORLD_START_BACK:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    Language.ShowToClientMsg(eMsg);
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_WORLD_MODIFY_BACK:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eMsg != EToClientMsg.Msg_Succes)
                    {
                        Language.ShowToClientMsg(eMsg);
                    }
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_WING_ID_OBJ:
                {
                    int iGuildId = pPacket.ReadInt();
                    int wingId = pPacket.ReadShort();
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_YAOQING_REQUEST:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                IcMessageQueue.PushMessage(Language.Get("Msg_YaoQingChengYuanYiXiaXian"));
                break;
            case (int)SMsgGuild.GUILD_RESULT_MECENARY_EXIST:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                break;
            case (int)SMsgGuild.GUILD_RESULT_YAOQING_RESULT:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    // The invitation starts from Default. It is filled with guild id, guild name,
                    // leader id and leader name in packet order and stored for the UI.
                    stGuildYaoQingData data = stGuildYaoQingData.Default;
                    data.iGuildId = pPacket.ReadInt();
                    data.strGuildName = pPacket.ReadString();
                    data.iHuiZhangId = pPacket.ReadInt();
                    data.strHuiZhangName = pPacket.ReadString();
                    CGameWorld.GetUIDataManager().GuildYaoQingData = data;
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_YAOQING_REQUEST_OK:
                {
                    //跳转到帮会界面                    
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    int guildId = pPacket.ReadInt();
                    string strGuildName = pPacket.ReadString();
                    CGameWorld.MainRole().m_iGuildId = guildId;
                    IcMessageQueue.PushMessage(string.Format(Language.Get("GuildYaoQingAllowText"), strGuildName));
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_YAOQING_REQUEST_REFUSE:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    string strRefuseName = pPacket.ReadString();
                    IcMessageQueue.PushMessage(string.Format(Language.Get("GuildYaoQingRefuseText"), strRefuseName));
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_YAOQING_WRONG_LVL:
                IcMessageQueue.PushMessage(Language.Get("GuildYaoQingLvlNotEnough"));
                break;
            case (int)SMsgGuild.GUILD_RESULT_NEW_RANGWEI:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    int iZRId = pPacket.ReadInt();
                    int iZPId = pPacket.ReadInt();
                    string strZRName = pPacket.ReadString();
                    string strZPName = pPacket.ReadString();
                    if (iZRId == CGameWorld.MainRole().m_iDataId)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Msg_ZhuanRangSuccess"));
                    }
                    if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.UpdateOperateMemberList();
                    }
                    // The main role's guild position is set to 1 on every transfer notice. The
                    // guild is then requested again to pick up the new roles.
                    CGameWorld.MainRole().m_iGuildZhiWei = 1;
                    CGameWorld.GetGuildDataManage().LookMyGuild();
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_MATE_CHOOSE_BACK:
                CGameWorld.GetGuildDataManage().ReadCrystalRank(pPacket);
                break;
            default:
                IcLog.LogError(string.Format("unhandled l2c_guild_command command = {0}", iCmd));
                break;
        }

        return true;
    }

    /// <summary>
    /// Handles guild replies from the scene channel: invitation state, the guild id lookup,
    /// donations, helper booking and worship results.
    /// </summary>
    public static bool net_r2c_guild_command(short cmdId, CG_CmdPacket pPacket) // pvp
    {
        if (pPacket == null) return false;

        int iCmd = pPacket.ReadSByte();
        switch (iCmd)
        {
            case (int)SMsgGuild.GUILD_RESULT_YAOQING_UPDATE:
                {
                    IcPlayer mainRole = CGameWorld.MainRole();
                    if (mainRole != null)
                    {
                        // No payload. Every non-null servant gets the temporary invitation state
                        // attribute.
                        foreach (CBaseCreature crature in mainRole.GetAllServant().Values)
                        {
                            if (crature != null)
                            {
                                crature.SetStateAttr((int)EState.ES_TempYaoQing);
                            }
                        }
                    }
                }
                break;
            case (int)SMsgGuild.GUILD_GET_ID_BACK:
                {
                    int dataId = pPacket.ReadInt();
                    // The fields are read only when the id is the main role's. The guild name and
                    // banner follow only when the position read here is above 0.
                    if (dataId == CGameWorld.MainRole().m_iDataId)
                    {
                        CGameWorld.MainRole().m_iGuildId = pPacket.ReadInt();
                        CGameWorld.MainRole().m_iGuildZhiWei = pPacket.ReadSByte();
                        if (CGameWorld.MainRole().m_iGuildZhiWei > 0)
                        {
                            CGameWorld.MainRole().guildName = pPacket.ReadString();
                            CGameWorld.MainRole().m_iGuildQiZhi = pPacket.ReadSByte();
                        }
                        if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                        {
                            IcCommonUIManager.Instance.MyGuildPanelManage.SetInfo();
                        }
                    }
                }
                break;
            case (int)SMsgGuild.GUILD_RESULT_TODAY_JUANXIAN_BACK:
                {
                    // This flag is an int. -1 does nothing and -2 shows the daily donation limit
                    // message. Other values are ignored.
                    int bFlag = pPacket.ReadInt();
                    switch (bFlag)
                    {
                        case -1:    //投入失败
                            break;
                        case -2:
                            IcMessageQueue.PushMessage(Language.Get("Msg_ToDayJuanXianYiShangXian"));
                            break;
                    }
                }
                break;
            case (int)SMsgGuild.GUILD_MECENARY_YUYUE_BACK:
            case (int)SMsgGuild.GUILD_MECENARY_JIEYUE_BACK:
                CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMecenary);
                EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                Language.ShowToClientMsg(eMsg);
                break;
            case (int)SMsgGuild.GUILD_WORLD_CHALLENGE_ZHIZAO_BACK:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
                    EToClientMsg eToClientMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eToClientMsg == EToClientMsg.Msg_Succes)
                    {
                        IcMessageQueue.PushMessage(Language.Get("Msg_MoBaiChengGong"));
                    }
                    else
                    {
                        Language.ShowToClientMsg(eToClientMsg);
                    }
                }
                break;
            case (int)SMsgGuild.GUILD_WORLD_CHALLENGE_ZHIZAO_NUM_BACK:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeGuild);
                    int guid = pPacket.ReadInt();
                    if (null != IcCommonUIManager.Instance.MyGuildPanelManage)
                    {
                        IcCommonUIManager.Instance.MyGuildPanelManage.UpdateMemberList();
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled r2c_guild_command command = {0}", iCmd));
                break;
        }

        return true;
    }
    #endregion

    #region CMD_L2C_NEW_2_EVEN
    /// <summary>
    /// Handles city-war and arena-tower messages from the login channel. Unknown codes are logged.
    /// </summary>
    public static bool net_l2c_new_2_even(short cmdId, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        int integer = pPacket.ReadSByte();
        switch (integer)
        {
            case SMsgNew_2_Event.EVENT_C_DUOCHENG_UPDATE_GUILD://更新多城帮会列表信息
                {
                    CGameWorld.GetGuildDataManage().ReadXinYangCityInfo(pPacket);
                }
                break;
            case SMsgNew_2_Event.EVENT_C_DUOCHENG_SYNCH_ZHANDOU://更新多城战力
                {
                    CGameWorld.GetGuildDataManage().ReadXinYangCityXuanZhanInfo(pPacket);
                }
                break;
            case SMsgNew_2_Event.EVENT_C_DUOCHENG_SUPPORT:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    // The guild id is read as a signed byte. A flag of 0 shows a support-done
                    // message and clears the pending callback. Any other flag records support for
                    // that guild.
                    int guildId = pPacket.ReadSByte();
                    int flag = pPacket.ReadSByte();
                    if (flag == 0)
                    {
                        IcMessageQueue.PushMessage(Language.Get("GuildDuoChengSupportDone"));
                        CGameWorld.GetUIDataManager().ClearCallBack();
                    }
                    else
                    {
                        CGameWorld.GetGuildDataManage().ReadXinYangCitySupport(guildId);
                    }
                }
                break;
            case SMsgNew_2_Event.EVENT_C_DUOCHENG_MEMBER_ADD:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    CGameWorld.GetGuildDataManage().ReadXinYangCityMember(pPacket);
                }
                break;
            case SMsgNew_2_Event.EVENT_C_DUOCHENG_INVITE:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    // The layout depends on the player's own position. A leader reads a member id
                    // and a flag. Everyone else reads the leader's id and name and stores the name
                    // for the invitation view.
                    if (CGameWorld.MainRole().m_iGuildZhiWei == (sbyte)EGuildPowerType.EPT_HuiZhang)
                    {
                        int huiyuanid = pPacket.ReadInt();
                        int iFlag = pPacket.ReadSByte();
                    }
                    else
                    {
                        int iHuiZhangId = pPacket.ReadInt();
                        string huizhangName = pPacket.ReadString();
                        CGameWorld.GetUIDataManager().InviteHuiZhangName = huizhangName;
                    }
                }
                break;
            case SMsgNew_2_Event.EVENT_C_DUOCHENG_INVITE_RESULT:
                {
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeDuoCheng);
                    // The layout splits the same way. A leader learns whether a member accepted.
                    // Others learn their own answer, and acceptance opens the guild window with
                    // the city-war goto target.
                    if (CGameWorld.MainRole().m_iGuildZhiWei == (sbyte)EGuildPowerType.EPT_HuiZhang)
                    {
                        int m_huiyuanId = pPacket.ReadInt();
                        string strHuiyuanName = pPacket.ReadString();
                        int iFlag = pPacket.ReadSByte();
                        if (iFlag == 1)
                        {
                            CGameWorld.GetUIDataManager().IsRefreshDuoChengMember = true;
                        }
                        else
                        {
                            IcMessageQueue.PushMessage(string.Format("{0}拒绝了你的邀请", strHuiyuanName));
                        }
                    }
                    else
                    {
                        int guildId = pPacket.ReadInt();
                        int iFlag = pPacket.ReadSByte();
                        if (iFlag == 1)
                        {
                            //跳转
                            IcCommonUIManager.Instance.SetWindow(IcCommonUIManager.Instance.GetMapType(), false);
                            IcCommonUIManager.Instance.ShowWindow("myguildpanel", EWindowOpenType.EWT_None, false);
                            IcCommonUIManager.Instance.gotoTarget = EMaterialDefault.EMD_Guild_DuoCheng;
                        }
                        else
                        {
                            IcMessageQueue.PushMessage(string.Format("您拒绝了邀请"));
                        }
                    }
                }
                break;
            case SMsgNew_2_Event.EVENT_C_DUOCHENG_INVADE://提示被侵入
                {
                    int guildID = pPacket.ReadInt();
                    string strGuildName = pPacket.ReadString();
                    IcMessageQueue.PushMessage(string.Format(Language.Get("Text_FaithCityIntrude"), strGuildName));
                }
                break;
            case SMsgNew_2_Event.EVENT_C_SHOW_CHENGZHU://返回水晶持有人
                {
                    int playerId = pPacket.ReadInt();
                    int guildId = pPacket.ReadInt();
                    string strGuildName = pPacket.ReadString();

                    IcRole pRole = CGameWorld.GetRoleManager().GetRole(playerId);
                    if (pRole != null)
                    {
                        pRole.guildName = strGuildName;
                        pRole.m_iGuildId = guildId;
                        // Like EVENT_C_SHOW_CHENGZHU in the other channel: a visible holder is
                        // renamed to the crystal label and takes the guild. The robbed message is
                        // shown whether or not the role was found.
                        pRole.SetName(string.Format("{0}:{1}", Language.Get("GuildDuoChengShuiJing"), strGuildName));
                        pRole.UpdateTitle();
                    }
                    IcMessageQueue.PushMessage(string.Format(Language.Get("Text_CrystalhasRobbed"), strGuildName));
                }
                break;
            // The arena-tower singleton reads each of these tower results. The update notice
            // carries no payload.
            case SMsgNew_2_Event.EVENT_OPEN_ARENA_TOWER_RET:
                {
                    IcArenaTower.Instance.OpenArenaTowerRet(pPacket);
                }
                break;
            case SMsgNew_2_Event.EVENT_DEL_FORMATION_HELP_RET:
                {
                    IcArenaTower.Instance.ZhuShouArenaTowerRet(pPacket);
                }
                break;
            case SMsgNew_2_Event.EVENT_CHALLENGE_TOWER_DUNGEON_TARGET:
                {
                    IcArenaTower.Instance.ChallengeArenaTowerRet(pPacket);
                }
                break;
            case SMsgNew_2_Event.EVENT_CHALLENGE_TOWER_DUNGEON_UPDATE:
                {
                    IcArenaTower.Instance.NoticeUpdateArenaTower();
                }
                break;
            case SMsgNew_2_Event.EVENT_CHALLENGE_TOWER_DUNGEON_RESULT:
                {
                    IcArenaTower.Instance.ChallengeArenaTowerEndRet(pPacket);
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled l2c_guild_command command = {0}", integer));
                break;
        }
        return true;
    }
    #endregion

    #region CMD_CHALLENGE
    /// <summary>
    /// The challenge manager reads the packet, and its result becomes this handler's result.
    /// </summary>
    public static bool net_r2c_challenge(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        return CGameWorld.GetChallengeManage().ReadCmd(pPacket);
    }
    #endregion

    #region CMD_LIBAO
    public static bool net_r2c_libao(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        // The seven-day activity wait is closed for every sub-command, before the code is read.
        CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeQiRiActivity);

        int integer = pPacket.ReadSByte();
        switch (integer)
        {
            // No payload. Every non-null servant gets the temporary invitation state, as in the
            // guild handler.
            case SMsgLibao.LIBAO_NEW:
                {
                    IcPlayer mainRole = CGameWorld.MainRole();
                    if (mainRole != null)
                    {
                        foreach (CBaseCreature crature in mainRole.GetAllServant().Values)
                        {
                            if (crature != null)
                            {
                                crature.SetStateAttr((int)EState.ES_TempYaoQing);
                            }
                        }
                    }
                }
                break;
            case SMsgLibao.LIBAO_LIBAO_GET_RET:
                {
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eMsg != EToClientMsg.Msg_Succes)
                    {
                        Language.ShowToClientMsg(eMsg);
                    }
                    else
                    {
                        sbyte id = pPacket.ReadSByte();
                        IcQiRiActivityPanel QiRiActivityManage = IcCommonUIManager.Instance.QiRiActivityManage;
                        if (null != QiRiActivityManage)
                        {
                            QiRiActivityManage.UpdateLiBaoUI(id);
                        }
                    }
                }
                break;
            case SMsgLibao.LIBAO_ACHIEVEMENT_GET_RET:
                {
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eMsg != EToClientMsg.Msg_Succes)
                    {
                        Language.ShowToClientMsg(eMsg);
                    }
                    else
                    {
                        IcQiRiActivityPanel QiRiActivityManage = IcCommonUIManager.Instance.QiRiActivityManage;
                        if (null != QiRiActivityManage)
                        {
                            QiRiActivityManage.UpdateHuoYue();
                        }
                    }
                }
                break;
            case SMsgLibao.LIBAO_QIANDAO_LOGIN_GET_RET:
            case SMsgLibao.LIBAO_QIANDAO_SUM_GET_RET:
                {
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eMsg != EToClientMsg.Msg_Succes)
                    {
                        Language.ShowToClientMsg(eMsg);
                    }
                    else
                    {
                        sbyte iAwardId = pPacket.ReadSByte();
                        IcQiRiActivityPanel QiRiActivityManage = IcCommonUIManager.Instance.QiRiActivityManage;
                        if (null != QiRiActivityManage)
                        {
                            // Both check-in codes share this path. The first argument is true only
                            // when the sub-command value is 3.
                            QiRiActivityManage.UpdateQianDao(3 == integer, iAwardId);
                        }
                    }
                }
                break;
            case SMsgLibao.LIBAO_CON_BUY_GET_RET:   //每日累计购买领取奖励
                {
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eMsg != EToClientMsg.Msg_Succes)
                    {
                        Language.ShowToClientMsg(eMsg);
                    }
                    else
                    {
                        sbyte id = pPacket.ReadSByte();
                        IcOpActivityManager opActivityManage = IcCommonUIManager.Instance.OpActivityManage;
                        if (null != opActivityManage)
                        {
                            opActivityManage.UpdateConBuy(id);
                        }
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled net_r2c_libao command = {0}", integer));
                break;
        }

        return true;
    }
    #endregion

    #region CMD_DO_ITEM
    /// <summary>
    /// Handles item action results: servant state updates, courage-key exchanges and compounding.
    /// Unknown codes are logged.
    /// </summary>
    public static bool net_r2c_do_item(short cmdID, CG_CmdPacket pPacket)
    {
        if (pPacket == null) return false;

        int integer = pPacket.ReadSByte();
        switch (integer)
        {
            case SMsgDoItem.DO_ITEM_NEW_TASK:
                {
                    IcPlayer mainRole = CGameWorld.MainRole();
                    if (mainRole != null)
                    {
                        foreach (CBaseCreature crature in mainRole.GetAllServant().Values)
                        {
                            if (crature != null)
                            {
                                crature.SetStateAttr((int)EState.ES_TempYaoQing);
                            }
                        }
                    }
                }
                break;
            case SMsgDoItem.DO_ITEM_COURAGE_KEY:
                {
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eMsg != EToClientMsg.Msg_Succes)
                    {
                        Language.ShowToClientMsg(eMsg);
                    }
                    else
                    {
                        int iItemId = pPacket.ReadInt();

                        // An item id of 0 does nothing. A missing backpack object stops the case.
                        // Otherwise a single-award popup shows the negated item type id, and the
                        // exchange view refreshes when the activity panel is open.
                        if ((iItemId != 0))
                        {
                            CIsObject pItemObj = CGameWorld.MainRole().GetBackPack().QueryItemId(iItemId);
                            if (null == pItemObj)
                                break;
                            CIsItem pItem = pItemObj.m_pItem;
                            if (pItem != null)
                            {
                                IcGetSingerAward getAward = IcGetSingerAward.CreateInstance();
                                if (getAward != null)
                                {
                                    getAward.SetAward(0, -pItem.m_iItemID, 1);
                                    getAward.PlayAnimation(0.3f, 0.7f, 1.2f, 0.3f, false);
                                }
                            }

                            if (IcCommonUIManager.Instance.OpActivityManage != null)
                            {
                                IcCommonUIManager.Instance.OpActivityManage.ShowCollExchangeItems();
                            }
                        }
                    }
                }
                break;
            case SMsgDoItem.DO_ITEM_GET_COMPOUND:
                {
                    // The make-item wait closes first. A failure returns before any fuse data is
                    // read, and success passes the packet to the make panel when it is open.
                    CGameWorld.GetApp().WaitClose(EWaitType.EWaitTypeMakeItem);
                    EToClientMsg eMsg = (EToClientMsg)pPacket.ReadSByte();
                    if (eMsg != EToClientMsg.Msg_Succes)
                    {
                        Language.ShowToClientMsg(eMsg);
                        return true;
                    }
                    else
                    {
                        if (null != IcCommonUIManager.Instance.MakePanelManage)
                        {
                            IcCommonUIManager.Instance.MakePanelManage.ReturnFuse(pPacket);
                        }
                        
                    }
                }
                break;
            default:
                IcLog.LogError(string.Format("unhandled net_r2c_do_item command = {0}", integer));
                break;
        }
        return true;
    }
    #endregion
}

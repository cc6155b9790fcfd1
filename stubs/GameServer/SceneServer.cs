// Stand-in of the game's scene server: entering the scene with the role's data, bag and heroes,
// then the requests of the game's panels (items, equipment, heroes, shop, chat, dungeons, the
// daily gifts). Each answer is written in the order and widths the client's handler reads
// (CNetReceiver.net_r2c_*, IcPlayer.ReadMainRoleInitInfo, CBaseCreature.ReadServantAddInfo, ...).
// Real-money charges are never paid here.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer : ServerBase
    {
        /// <summary>Slots of the bag: CBaseCreature.InitContainer makes it 5 pages of 20.</summary>
        const int BagSlots = 5 * 20;
        const int StartMoney = 10000;
        const int StartDiamonds = 100;
        const int FreeTiLi = 60;
        const int MaxItemLevel = 100;
        const int SevenDaySeconds = 7 * 24 * 3600;

        public LoginServer Login;
        readonly Random m_random = new Random();

        public SceneServer(AccountStore store, GameTables tables) : base("scene", store, tables)
        {
            On(1001, OnEnter);
            On((int)ClientToZoneServer.CTOZS_REQUEST_USEITEM, OnUseItem);
            On((int)ClientToZoneServer.CTOZS_REQUEST_VIPSHOP, OnVipShop);
            On((int)ClientToZoneServer.CTOZS_REQUEST_ACTIVITY_PLATFORM, OnActivityPlatform);
            On(1013, OnPetItem);
            On((int)CG_CmdID.CG_ENTITY_CMD, OnEntity);
            On(1016, OnSell);
            On(EPackStart.MapCreatureC2S, OnMapCreature);
            On(1006, OnItemWork);
            On((int)ECGmdType.CMDT_ProUI_Message, OnProUI);
            On((int)ECmdGroup.ECmdGroup_Role, OnRoleGroup);
            On((int)ECmdGroup.ECmdGroup_Backpack, OnBackpack);
            On((int)ECmdGroup.ECmdGroup_Act, OnAct);
            On((int)CG_CmdID.CG_SHENGYUAN_ACTION, OnShengYuan);
            On((int)ECmdGroup.ECmdGroup_Activity, OnCourageCard);
            On((int)MsgDefine.CG_SAY, OnSay);
            On((int)MsgDefine.CG_DUNGEON_OPERATION, OnDungeon);
            On((int)MsgDefine.CG_TASK_OPERATION, OnTask);
            On((int)MsgDefine.CG_SCENE_OPERATER, OnScenePick);
            On((int)GameCmdType.CMD_PLAYER, OnPlayer);
            On(1114, OnSevenDay);
            On((int)EProtoCategary.ECategary_Cstm, OnCustom);
            On((int)EAppMsgType.EAppMsgType_OperationActivity, OnOperationActivity);
            On((int)MsgDefine.CG_DISCONNECT, OnDisconnect);
            On((int)CG_CmdID.CG_GAME_INFO, OnGameInfo);
            On(1003, OnMove);
            On((int)CMDID.C2R_SKILL, OnQuiet);
            On((int)MsgDefine.CG_RUNSCRIPT, OnQuiet);
            On(_PacketInfo.ASKROLE, OnAskRole);
            On(1009, OnVipLibao);
            On(1019, OnRelive);
            On(1028, OnReviveInPlace);
            On((int)GameProtocols.ENCP_QUERY, OnLookPlayer);
            On((int)ENetModule.ENetModule_Main_Look, OnLookPlayer);
            On((int)GameCmd.C_GENERAL_CMD, OnFavor);
            On((int)GameCmd.C_COMPOSE_CMD, OnDecomposeHero);
            On((int)ENetModule.ENetModule_Main_Mail, OnMail);
            On(IcOpActivityHeroHuoYue.CMD_ACHIEVEMENT, OnAchievement);
            On(IcGemEquipPanel.GEM_CMD, OnGem);
            On(977, OnHeroEvent);
            On((int)ECmdSubject.ECS_Logic, OnLogicInstance);
            On((int)LoginNetCmd.CMD_SERVANT, OnArenaTowerEnd);
            On(c_protocol.MAINTYPE_MAP, OnLottery);
            On((int)ENetPacketType.ENet_Feature, OnFeature);
            On((int)ENetPacketType.ENet_Item, OnItem);
            On((int)ECmdType.CMD_SOCIALITY, OnSociality);
            On((int)CG_CmdID.CG_GAMECONFIG, OnGameConfig);
        }

        // ------------------------------------------------------------------ new roles

        /// <summary>The first hero, money and bag of a role just created.</summary>
        public void SetUpNewRole(RoleData role, int typeIndex)
        {
            MapInfo city = m_tables.FindCity();
            role.MapId = city != null ? city.Id : 1;
            role.Money = StartMoney;
            role.VipMoney = StartDiamonds;
            role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Tili] = 100;
            role.SaveAttr[(int)EPlayerDayEx.EPlayerDayEx_Get] = DayExchanges + ExpeditionResetDigit + FirstDayTries();
            LoginServer.SetBossTries(role, LoginServer.BossTries);
            role.SaveAttr[(int)EPlayerDayEx.EPlayerDayEx_Challenge] = TowerResets * TowerResetDigit;
            role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_NewGuide] = (int)EGuideStep.EGS_Click_Task_Pathfinding;

            int heroType = LoginServer.Pick(m_tables.ServantTypes, typeIndex, role.TypeId);
            HeroData hero = m_store.AddHero(role, heroType, HeroName(heroType));
            hero.ZhenIndex = (int)eFormationPos.FRIEND_FIRST;
            role.BornHeroDataId = hero.DataId;

            // A starting bag: the first weapon and armour of the tables, five of the first potion
            // and one of the first item that is used for a value (stamina, money, experience...).
            StartItem(role, FirstItem(p => p.Part == EEquipPart.EEP_Weapon), 1);
            StartItem(role, FirstItem(p => p.Part == EEquipPart.EEP_Armor), 1);
            StartItem(role, FirstItem(p => p.Type >= EIsType.EIS_Potion && p.Type <= EIsType.EIS_PET_ONE_HP_PER), 5);
            StartItem(role, FirstItem(p => p.Type >= EIsType.EIS_USE_EXP && p.Type <= EIsType.EIS_USE_FENGMOSHI), 1);
            AddWelcomeMails(role);
        }

        void StartItem(RoleData role, ItemInfo info, int count)
        {
            if (info != null)
            {
                AddItem(role, info.Id, count, null);
            }
        }

        string HeroName(int typeId)
        {
            string name;
            return m_tables.RoleNames.TryGetValue(typeId, out name) ? name : string.Format("hero{0}", typeId);
        }

        ItemInfo FirstItem(Predicate<ItemInfo> match)
        {
            ItemInfo best = null;
            foreach (ItemInfo info in m_tables.Items.Values)
            {
                if (match(info) && (best == null || info.Id < best.Id))
                {
                    best = info;
                }
            }
            return best;
        }

        // ------------------------------------------------------------------ entering the scene

        /// <summary>
        /// 1001: data id, user, key, 0, role name. The data id must be the role granted by the
        /// login server's LOGIN_IN_CHANGE_WORLD and the key the one of the last login.
        /// </summary>
        void OnEnter(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            int dataId = req.ReadInt();
            string user = req.ReadString();
            int key = req.ReadInt();

            Account account = m_store.FindAccount(user);
            RoleData role = m_store.FindRole(dataId);
            if (account == null || role == null || role.Account != account.Name || account.PendingRoleId != dataId
                || (account.KeySent && key != account.LoginKey))
            {
                ClientLink.Log(string.Format("scene: refused entry of {0} with role {1}", user, dataId));
                link.Close();
                return;
            }
            bool reentry = IsHeld(link, role);
            foreach (ClientLink other in Links())
            {
                if (other != link && other.Role == role)
                {
                    other.Close();
                }
            }
            link.Account = account;
            link.Role = role;
            if (role.FirstEntry == 0)
            {
                role.FirstEntry = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            }
            if (role.OnlineGiftTime == 0)
            {
                role.OnlineGiftTime = role.FirstEntry;
            }
            // One seven-day sign-in a day: today's is done while the days signed outnumber the
            // days gone since the first entry.
            int signed = 0;
            for (int d = 0; d < 7; d++)
            {
                signed += role.Claimed.Contains("7day/2/" + d) ? 1 : 0;
            }
            int daysGone = ((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - role.FirstEntry) / (24 * 3600);
            // The daily login awards reached: one more each day since the first entry.
            role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_SignDay] = Math.Min(30, daysGone + 1);
            if (signed <= daysGone)
            {
                role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Huodong_State] &= ~(int)EHuoDongStateType.EHuoDongState_7_QianDao_Day_Can;
            }
            MapInfo map = m_tables.FindMap(role.MapId);
            ClientLink.Log(string.Format("scene: {0} enters map {1} at {2},{3}", role.Name, role.MapId, PosX(role), PosZ(role)));

            // The charge activity lists the client asks for on LOGIN_IN_OK (types 4 to 6) go
            // ahead of it: the city view it opens reads them (IcCityHandleUI's tips) at once.
            for (int type = 4; type <= 6; type++)
            {
                SendChargeActivities(link, type);
            }

            // LOGIN_IN_OK: map 0 (the map kept on the role), then ReadMainRoleInitInfo.
            CG_CmdPacket ok = ClientLink.Reply(1001);
            ok.WriteByte(SMsgLogin.LOGIN_IN_OK);
            ok.WriteShort(0);
            ok.WriteInt(role.EntityId);
            ok.WriteShort(role.TypeId);
            ok.WriteInt(role.DataId);
            ok.WriteShort(map != null ? map.BornX : 0);
            ok.WriteShort(map != null ? map.BornY : 0);
            ok.WriteShort(role.Level);
            ok.WriteString(role.Name);
            ok.WriteByte(role.VipLevel);
            ok.WriteInt(role.BornHeroDataId);
            ok.WriteByte(0);
            ok.WriteShort(role.MapId);
            // The online gift waited for: the time it started counting and its index.
            ok.WriteInt(role.OnlineGiftTime);
            ok.WriteByte(role.OnlineGiftIndex);
            ok.WriteString(LoginServer.PromotionCode(role));
            ok.WriteByte(role.PromoterId > 0 ? 1 : 0);
            ok.WriteInt(0);
            // The end of the seven-day activity.
            ok.WriteInt(role.FirstEntry + SevenDaySeconds);
            for (int i = 0; i < 8; i++)
            {
                ok.WriteInt(role.Assistants[i]);
            }
            link.Send(ok);
            if (reentry)
            {
                SendReset(link, role);
            }

            SendSaveAttrs(link, role);
            CG_CmdPacket one = ClientLink.Reply(1014);
            one.WriteByte(SMsgPlayer.PLAYER_UPDATE_CLIENT_ONE);
            one.WriteInt(role.Exp);
            one.WriteShort(0);
            one.WriteInt(0);
            one.WriteByte(0);
            one.WriteShort(0);
            link.Send(one);
            SendVipMoney(link, role);
            SendDownTimes(link, role);

            CG_CmdPacket vars = ClientLink.Reply(1050);
            vars.WriteByte(SMsgEvent.EVENT_SYNCH_VALUE);
            NewSpendingDay(link, role);
            for (int i = 0; i < 48; i++)
            {
                vars.WriteInt(role.Vars[i]);
            }
            link.Send(vars);

            SendBag(link, role);
            SendDebris(link, role);
            foreach (HeroData hero in role.Heroes)
            {
                SendHero(link, role, hero);
            }
            SendCards(link, role);
            SendTaskList(link, role);
            SendHeroHuoYue(link, role);
            SendHuoYue(link, role);

            CG_CmdPacket time = ClientLink.Reply(1050);
            time.WriteByte(SMsgEvent.EVENT_SYNCH_CLIENT_TIME);
            time.WriteInt((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds());
            link.Send(time);

            // The guild id goes first: the end of the data asks for the guild when there is one.
            Login.SendGuildId(role);
            CG_CmdPacket over = ClientLink.Reply(1050);
            over.WriteByte(SMsgEvent.EVENT_INIT_DATA_OVER);
            link.Send(over);

            SendMailCount(role);
            Login.SendFriendData(role);
            SendSeeOnEntry(link, role);
            if (Rank(role) > 0)
            {
                SendRank(link, role, false);
            }
            if (role.PosX != 0 || role.PosZ != 0)
            {
                m_placing.Add(link);
            }
        }

        void SendSaveAttrs(ClientLink link, RoleData role)
        {
            CG_CmdPacket base_ = ClientLink.Reply(1014);
            base_.WriteByte(SMsgPlayer.PLAYER_UPDATE_CLIENT_BASE);
            for (int i = 0; i < ECreature.Saveend; i++)
            {
                base_.WriteInt(role.SaveAttr[i]);
            }
            link.Send(base_);
        }

        void SendVipMoney(ClientLink link, RoleData role)
        {
            CountSpending(link, role);
            CG_CmdPacket vip = ClientLink.Reply(1042);
            vip.WriteByte(SMsgVIP.VIP_UPDATE_MONEY);
            vip.WriteInt(role.VipMoney);
            vip.WriteInt(0);
            link.Send(vip);
        }

        /// <summary>EVENT_UPDATE_SAVE_ATTR: one save attribute (index byte, value int).</summary>
        void SendSaveAttr(ClientLink link, RoleData role, ESaveAttrIndex index)
        {
            CG_CmdPacket attr = ClientLink.Reply(1050);
            attr.WriteByte(SMsgEvent.EVENT_UPDATE_SAVE_ATTR);
            attr.WriteByte((int)index);
            attr.WriteInt(role.SaveAttr[(int)index]);
            link.Send(attr);
        }

        /// <summary>The bag: container, ITEM_UPDATE_ALL, count, then object id and data each.</summary>
        void SendBag(ClientLink link, RoleData role)
        {
            List<ItemData> bag = role.Bag().FindAll(p => ContainerOf(p.ItemId) == EItemContainer.ITEM_PACK);
            CG_CmdPacket all = ClientLink.Reply(1010);
            all.WriteByte((int)EItemContainer.ITEM_PACK);
            all.WriteByte(SMsgItem.ITEM_UPDATE_ALL);
            all.WriteShort(bag.Count);
            foreach (ItemData item in bag)
            {
                all.WriteInt(item.ObjectId);
                WriteItem(all, item);
            }
            link.Send(all);
            SendGems(link, role.Bag().FindAll(p => ContainerOf(p.ItemId) == EItemContainer.ITEM_GEMS), 0);
        }

        void SendDebris(ClientLink link, RoleData role)
        {
            CG_CmdPacket all = ClientLink.Reply(1010);
            all.WriteByte((int)EItemContainer.ITEM_DEBRIS);
            all.WriteShort(role.Debris.Count);
            foreach (KeyValuePair<int, int> pair in role.Debris)
            {
                all.WriteShort(pair.Key);
                all.WriteInt(pair.Value);
            }
            link.Send(all);
        }

        /// <summary>Dungeon stars: PLAYER_UPDATE_CARD, count, then gate, stars and wins (AddGuanKaStar).</summary>
        void SendCards(ClientLink link, RoleData role)
        {
            CG_CmdPacket cards = ClientLink.Reply(1014);
            cards.WriteByte(SMsgPlayer.PLAYER_UPDATE_CARD);
            cards.WriteShort(role.Dungeons.Count);
            foreach (KeyValuePair<int, int> pair in role.Dungeons)
            {
                cards.WriteShort(pair.Key);
                cards.WriteByte(pair.Value);
                cards.WriteByte(1);
            }
            link.Send(cards);
        }

        /// <summary>Item data as CIsObject.ReadDataInfo reads it (short id first).</summary>
        void WriteItem(CG_CmdPacket packet, ItemData item)
        {
            packet.WriteShort(item.ItemId);
            packet.WriteShort(item.Count);
            ItemInfo info = m_tables.FindItem(item.ItemId);
            if (info != null && info.IsEquip)
            {
                packet.WriteByte(CIsData.MAX_ATTR - 1);
                for (int i = 1; i < CIsData.MAX_ATTR; i++)
                {
                    packet.WriteInt(item.Attr[i]);
                }
                packet.WriteShort(item.MingKe);
                WriteEndAttrs(packet, item);
            }
        }

        /// <summary>The extra attributes as CIsData.ReadEndAttr reads them: a count, then id and value each.</summary>
        void WriteEndAttrs(CG_CmdPacket packet, ItemData item)
        {
            packet.WriteByte(item.EndAttrs.Count);
            foreach (int[] attr in item.EndAttrs)
            {
                packet.WriteShort(attr[0]);
                packet.WriteInt(attr[1]);
            }
        }

        /// <summary>
        /// One hero: SEE_SERVANT, entity id, type, data id, then ReadServantAddInfo (values, skills,
        /// the nine worn items, the gem slots); its star follows as a base attribute.
        /// </summary>
        void SendHero(ClientLink link, RoleData role, HeroData hero)
        {
            CG_CmdPacket see = ClientLink.Reply(1003);
            see.WriteByte((int)eViewCmd.SEE_SERVANT);
            see.WriteInt(hero.EntityId);
            see.WriteShort(hero.TypeId);
            see.WriteInt(hero.DataId);
            see.WriteString(hero.Name);
            see.WriteInt(hero.Exp);
            see.WriteShort(hero.Level);
            see.WriteByte(0);
            see.WriteShort(hero.Quality);
            see.WriteShort(0);
            // FAVOR: the favour level, whose favoraffect row CountAttr adds; the points go in FAMILARITY below.
            see.WriteShort(hero.FavorLvl);
            see.WriteInt(0);
            see.WriteShort(hero.ZhuHun);
            see.WriteByte(hero.ZhenIndex);
            see.WriteByte(hero.HelpIndex);
            see.WriteInt(0);
            see.WriteByte(100);
            see.WriteByte(hero.ZhuHunFail);
            GiveTypeSkills(hero);
            see.WriteByte(hero.Skills.Count);
            foreach (int[] skill in hero.Skills)
            {
                see.WriteShort(skill[0]);
                see.WriteByte(skill[1]);
            }
            WriteWorn(see, role, hero);
            for (int i = 0; i < (int)EEquipPart.EEP_Max * 4; i++)
            {
                see.WriteShort(hero.Gems[i]);
                see.WriteByte(0);
            }
            link.Send(see);

            if (hero.Star > 0)
            {
                SendHeroAttr(link, hero, (int)IPD.POWER, hero.Star);
            }
            if (hero.Favor > 0 || hero.FavorLvl > 0)
            {
                SendHeroAttr(link, hero, (int)IPD.FAMILARITY_LVL, hero.FavorLvl);
                SendHeroAttr(link, hero, (int)IPD.FAMILARITY, hero.Favor);
            }
        }

        /// <summary>Nine slots by part: object id (0 = empty), then its data.</summary>
        void WriteWorn(CG_CmdPacket packet, RoleData role, HeroData hero)
        {
            List<ItemData> worn = role.Worn(hero.DataId);
            for (int part = 0; part < (int)EEquipPart.EEP_Max; part++)
            {
                ItemData item = worn.Find(p => (int)PartOf(p) == part);
                if (item == null)
                {
                    packet.WriteInt(0);
                    continue;
                }
                packet.WriteInt(item.ObjectId);
                WriteItem(packet, item);
            }
        }

        EEquipPart PartOf(ItemData item)
        {
            ItemInfo info = m_tables.FindItem(item.ItemId);
            return info != null ? info.Part : EEquipPart.EEP_NULL;
        }

        /// <summary>PLAYER_UPDATE_SERVANT_BASE: hero data id, attribute index, value.</summary>
        void SendHeroAttr(ClientLink link, HeroData hero, int index, int value)
        {
            CG_CmdPacket attr = ClientLink.Reply(1014);
            attr.WriteByte(SMsgPlayer.PLAYER_UPDATE_SERVANT_BASE);
            attr.WriteInt(hero.DataId);
            attr.WriteByte(index);
            attr.WriteInt(value);
            link.Send(attr);
        }

        // ------------------------------------------------------------------ items

        /// <summary>
        /// Puts count of an item in the role's bag (debris in the debris list), stacking up to the
        /// item's capacity, and tells the client when link is given. False when the bag is full.
        /// </summary>
        public bool AddItem(RoleData role, int itemId, int count, ClientLink link)
        {
            ItemInfo info = m_tables.FindItem(itemId);
            if (count < 1)
            {
                return false;
            }
            if (info != null && (info.Type == EIsType.EIS_ITEM_DEBRIS || info.Type == EIsType.EIS_SEVANT_DEBRIS))
            {
                int have;
                role.Debris.TryGetValue(itemId, out have);
                role.Debris[itemId] = have + count;
                if (link != null)
                {
                    SendOneDebris(link, itemId, have + count);
                }
                return true;
            }
            int capacity = info != null ? Math.Min(info.Capacity, short.MaxValue) : 1;
            int left = count;
            if (capacity > 1)
            {
                foreach (ItemData stack in role.Bag())
                {
                    if (stack.ItemId != itemId || stack.Count >= capacity || left == 0)
                    {
                        continue;
                    }
                    int add = Math.Min(capacity - stack.Count, left);
                    stack.Count += add;
                    left -= add;
                    if (link != null)
                    {
                        SendItemNum(link, stack);
                    }
                }
            }
            while (left > 0)
            {
                if (role.Bag().Count >= BagSlots + role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_BagExtra])
                {
                    return false;
                }
                ItemData item = new ItemData();
                item.ObjectId = role.NextObjectId++;
                item.ItemId = itemId;
                item.Count = Math.Min(capacity, left);
                if (info != null && info.IsEquip)
                {
                    item.Attr[2] = info.Attr1;
                    item.Attr[3] = info.Attr2;
                    // What each strengthen level adds to them (IsObject.QianghuaItem).
                    item.Attr[4] = m_random.Next(info.Grow[0], Math.Max(info.Grow[0], info.Grow[1]) + 1);
                    item.Attr[5] = m_random.Next(info.Grow[2], Math.Max(info.Grow[2], info.Grow[3]) + 1);
                    RollEndAttrs(item, info);
                }
                left -= item.Count;
                role.Items.Add(item);
                if (link != null)
                {
                    CG_CmdPacket add = ClientLink.Reply(1011);
                    add.WriteByte((int)ContainerOf(itemId));
                    add.WriteInt(item.ObjectId);
                    WriteItem(add, item);
                    link.Send(add);
                }
            }
            return true;
        }

        void SendOneDebris(ClientLink link, int itemId, int num)
        {
            CG_CmdPacket one = ClientLink.Reply(1011);
            one.WriteByte((int)EItemContainer.ITEM_DEBRIS);
            one.WriteShort(itemId);
            one.WriteInt(num);
            link.Send(one);
        }

        /// <summary>ITEM_UPDATE_NUM: the new count of one stack.</summary>
        void SendItemNum(ClientLink link, ItemData item)
        {
            if (ContainerOf(item.ItemId) == EItemContainer.ITEM_GEMS)
            {
                SendGems(link, new List<ItemData> { item }, 1);
                return;
            }
            CG_CmdPacket num = ClientLink.Reply(1010);
            num.WriteByte((int)EItemContainer.ITEM_PACK);
            num.WriteByte(SMsgItem.ITEM_UPDATE_NUM);
            num.WriteInt(item.ObjectId);
            num.WriteShort(item.Count);
            link.Send(num);
        }

        /// <summary>Takes count from one object: a new count, or its removal (1012).</summary>
        void TakeFrom(ClientLink link, RoleData role, ItemData item, int count)
        {
            item.Count -= count;
            if (item.Count > 0)
            {
                SendItemNum(link, item);
                return;
            }
            role.Items.Remove(item);
            CG_CmdPacket remove = ClientLink.Reply(1012);
            remove.WriteByte((int)ContainerOf(item.ItemId));
            remove.WriteInt(item.ObjectId);
            link.Send(remove);
        }

        /// <summary>Takes count of an item id from the bag (or the debris); false when short.</summary>
        bool TakeItem(ClientLink link, RoleData role, int itemId, int count)
        {
            if (count < 1)
            {
                return true;
            }
            int debris;
            if (role.Debris.TryGetValue(itemId, out debris))
            {
                if (debris < count)
                {
                    return false;
                }
                role.Debris[itemId] = debris - count;
                SendOneDebris(link, itemId, debris - count);
                return true;
            }
            if (role.CountItem(itemId) < count)
            {
                return false;
            }
            foreach (ItemData item in role.Bag())
            {
                if (item.ItemId != itemId || count == 0)
                {
                    continue;
                }
                int take = Math.Min(item.Count, count);
                count -= take;
                TakeFrom(link, role, item, take);
            }
            return true;
        }

        public void GiveMoney(RoleData role, int amount)
        {
            role.Money += amount;
            ClientLink link = FindLink(role.DataId);
            if (link != null)
            {
                SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban);
            }
        }

        /// <summary>
        /// CTOZS_REQUEST_USEITEM: UseItem_UseObject, object id, count, [hero data id as long]. The
        /// item's value (vnum0 x count) goes where its type says; the client is told the use
        /// (ITEM_UPDATE_USE), the new value and the new count.
        /// </summary>
        void OnUseItem(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null || req.ReadSByte() != (int)UseItemReq.UseItem_UseObject)
            {
                return;
            }
            int objectId = req.ReadInt();
            int num = req.ReadShort();
            int heroId = raw.Length >= 2 + 1 + 4 + 2 + 8 ? (int)req.ReadLong64() : 0;

            ItemData item = role.FindItem(objectId);
            ItemInfo info = item != null ? m_tables.FindItem(item.ItemId) : null;
            CG_CmdPacket use = ClientLink.Reply(1010);
            use.WriteByte((int)EItemContainer.ITEM_PACK);
            use.WriteByte(SMsgItem.ITEM_UPDATE_USE);
            if (item == null || info == null || item.HeroDataId != 0 || num < 1 || num > item.Count)
            {
                // Nothing used: the reply only closes the client's wait.
                use.WriteShort(0);
                use.WriteShort(0);
                link.Send(use);
                return;
            }
            int value = info.VNum0 * num;
            HeroData hero = heroId > 0 ? role.FindHero(heroId) : null;
            bool used = true;
            switch (info.Type)
            {
                case EIsType.EIS_USE_TILI:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tili, value);
                    break;
                case EIsType.EIS_USE_MONEY:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban, value);
                    break;
                case EIsType.EIS_ONE_HP:
                case EIsType.EIS_ONE_HP_PER:
                    // A healing potion: the server keeps no hit points between fights (heroes
                    // come back whole), so the heal is taken at once and only the potion goes.
                    break;
                case EIsType.EIS_USE_SKILL_POINT:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_SkillPoint, value);
                    break;
                case EIsType.EIS_USE_GUILD_GONGXIAN:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_GongXian, value);
                    break;
                case EIsType.EIS_USE_SHENGWANG:
                case EIsType.EIS_USE_RONGYU:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Credits, value);
                    break;
                case EIsType.EIS_USE_NAILI:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Naili, value);
                    break;
                case EIsType.EIS_USE_FENGMOSHI:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_FengMoShi, value);
                    break;
                case EIsType.EIS_USE_VIP_MONEY:
                    role.VipMoney += value;
                    SendVipMoney(link, role);
                    break;
                case EIsType.EIS_USE_EXP:
                    used = hero != null && AddHeroExp(link, role, hero, value);
                    break;
                case EIsType.EIS_FAVOR:
                    used = hero != null;
                    if (used)
                    {
                        AddFavor(link, hero, value);
                    }
                    break;
                default:
                    used = false;
                    break;
            }
            if (!used)
            {
                use.WriteShort(0);
                use.WriteShort(0);
                link.Send(use);
                return;
            }
            use.WriteShort(item.ItemId);
            use.WriteShort(num);
            link.Send(use);
            TakeFrom(link, role, item, num);
        }

        void AddSave(ClientLink link, RoleData role, ESaveAttrIndex index, int value)
        {
            int rank = index == ESaveAttrIndex.ESaveAttrIndex_Credits ? Rank(role) : -1;
            role.SaveAttr[(int)index] += value;
            SendSaveAttr(link, role, index);
            if (rank >= 0 && Rank(role) != rank)
            {
                SendRank(link, role, true);
            }
        }

        /// <summary>
        /// Hero experience: the levels gained go first (1019: role id, levels; the client's
        /// LevelUp clears the experience), then PLAYER_UPDATE_SERVANT_EXP (data id, experience,
        /// gain). The first hero's level is the player's level.
        /// </summary>
        bool AddHeroExp(ClientLink link, RoleData role, HeroData hero, int value)
        {
            if (hero.Level >= CRoleManager.MAX_PLAYER_LEVEL || value <= 0)
            {
                return false;
            }
            hero.Exp += value;
            int oldLevel = hero.Level;
            while (hero.Level < CRoleManager.MAX_PLAYER_LEVEL && hero.Exp >= m_tables.LevelExp(hero.Level))
            {
                hero.Exp -= m_tables.LevelExp(hero.Level);
                hero.Level++;
            }
            if (hero.DataId == role.BornHeroDataId)
            {
                role.Level = hero.Level;
            }
            if (hero.Level != oldLevel)
            {
                CG_CmdPacket up = ClientLink.Reply(1019);
                up.WriteInt(hero.EntityId);
                up.WriteByte(hero.Level - oldLevel);
                link.Send(up);
            }
            CG_CmdPacket exp = ClientLink.Reply(1014);
            exp.WriteByte(SMsgPlayer.PLAYER_UPDATE_SERVANT_EXP);
            exp.WriteInt(hero.DataId);
            exp.WriteInt(hero.Exp);
            exp.WriteInt(value);
            link.Send(exp);
            return true;
        }

        /// <summary>
        /// 1013: 84 = a hero puts on a bag item (hero id, object id), 92 = a hero takes off the item
        /// of a part (hero id, part). The client moves the item itself on the OK.
        /// </summary>
        void OnPetItem(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            int sub = req.ReadSByte();
            int heroId = req.ReadInt();
            HeroData hero = role.FindHero(heroId);
            if (sub == 84)
            {
                int objectId = req.ReadInt();
                ItemData item = role.FindItem(objectId);
                EEquipPart part = item != null ? PartOf(item) : EEquipPart.EEP_NULL;
                CG_CmdPacket give = ClientLink.Reply(1006);
                give.WriteByte(SMsgPet.PET_CMD_GIVE_ITEM_OK);
                if (hero == null || item == null || item.HeroDataId != 0 || part == EEquipPart.EEP_NULL)
                {
                    give.WriteByte((int)(hero == null ? EToClientMsg.Msg_Err_Servant : EToClientMsg.Msg_Err_NoObject));
                    link.Send(give);
                    return;
                }
                ItemData old = role.Worn(hero.DataId).Find(p => PartOf(p) == part);
                if (old != null)
                {
                    old.HeroDataId = 0;
                }
                item.HeroDataId = hero.DataId;
                give.WriteByte((int)EToClientMsg.Msg_Succes);
                give.WriteInt(item.ObjectId);
                give.WriteInt(hero.DataId);
                link.Send(give);
            }
            else if (sub == 92)
            {
                int part = req.ReadSByte();
                ItemData item = hero != null ? role.Worn(hero.DataId).Find(p => (int)PartOf(p) == part) : null;
                CG_CmdPacket get = ClientLink.Reply(1006);
                get.WriteByte(SMsgPet.PET_CMD_GET_ITEM_OK);
                if (item == null)
                {
                    get.WriteByte((int)EToClientMsg.Msg_Err_NoObject);
                }
                else if (role.Bag().Count >= BagSlots)
                {
                    get.WriteByte((int)EToClientMsg.Msg_Err_FullBag);
                }
                else
                {
                    item.HeroDataId = 0;
                    get.WriteByte((int)EToClientMsg.Msg_Succes);
                    get.WriteInt(hero.DataId);
                    get.WriteByte(part);
                }
                link.Send(get);
            }
            else
            {
                ClientLink.Log(string.Format("scene: item request 1013/{0} not handled", sub));
            }
        }

        /// <summary>
        /// 1016: 0, mode (0 or 2 sell, 1 or 3 take apart), count, object ids. Both give the
        /// items' price in money (taking apart half of it); answered by SHOP_SELL_ITEM_DONE or
        /// SHOP_SMELT_ITEM_DONE with 1 when anything went.
        /// </summary>
        void OnSell(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            req.ReadInt();
            int mode = req.ReadSByte();
            int count = req.ReadSByte();
            bool sell = mode == (int)ItemStruct.ESellFenJieType.ESF_SELL || mode == 2;
            int money = 0;
            int done = 0;
            for (int i = 0; i < count; i++)
            {
                ItemData item = role.FindItem(req.ReadInt());
                ItemInfo info = item != null ? m_tables.FindItem(item.ItemId) : null;
                if (item == null || item.HeroDataId != 0)
                {
                    continue;
                }
                // As the client shows it (CIsObject.GetPrice, by the stack's share of its capacity,
                // and IcItemSellInfoUi: the money a strengthened item cost).
                int share = info != null ? Math.Min(100, item.Count * 100 / info.Capacity) : 0;
                int price = info != null ? info.Price * share / 100 + m_tables.StrengthNeed(info, 0, item.Attr[1], out _, out _) : 0;
                money += sell ? price : price / 2;
                TakeFrom(link, role, item, item.Count);
                done++;
            }
            if (money > 0)
            {
                AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban, money);
            }
            CG_CmdPacket ret = ClientLink.Reply(1041);
            ret.WriteByte(sell ? SMsgShop.SHOP_SELL_ITEM_DONE : SMsgShop.SHOP_SMELT_ITEM_DONE);
            ret.WriteByte(done > 0 ? 1 : 0);
            link.Send(ret);
        }

        /// <summary>1006: 28 = strengthen (object id, hero data id, levels).</summary>
        void OnItemWork(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            int sub = req.ReadSByte();
            if (sub == 28)
            {
                Strengthen(link, req);
                return;
            }
            if (sub == 91)
            {
                StarUpItem(link, req);
                return;
            }
            if (sub == 32)
            {
                Inscribe(link, req);
                return;
            }
            if (sub == 30)
            {
                Polish(link, req);
                return;
            }
            ClientLink.Log(string.Format("scene: item work 1006/{0} not handled", sub));
        }

        /// <summary>
        /// 1006 / 91 (object id, hero data id): one more star for an item (attribute 7), for the
        /// star-up table's money and materials, succeeding at its rate; the two attribute values
        /// grow by the base values' share of its percent. Answered by PLAYER_UPDATE_PACK_STARUP (result, hero data id,
        /// object id, star, attributes 2 to 5).
        /// </summary>
        void StarUpItem(ClientLink link, CG_CmdPacket req)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            int objectId = req.ReadInt();
            int heroId = req.ReadInt();
            ItemData item = role.FindItem(objectId);
            ItemInfo info = item != null ? m_tables.FindItem(item.ItemId) : null;
            CG_CmdPacket ret = ClientLink.Reply(1014);
            ret.WriteByte(SMsgPlayer.PLAYER_UPDATE_PACK_STARUP);
            int[] row = info != null ? m_tables.FindStarUp(CItemDefine.GetStarUpTypeByType(info.Type), item.Attr[7] + 1) : null;
            EToClientMsg err = EToClientMsg.Msg_Succes;
            if (row == null || item.HeroDataId != (heroId > 0 ? heroId : 0))
            {
                err = row == null && info != null ? EToClientMsg.Msg_Err_FullStar : EToClientMsg.Msg_Err_NoObject;
            }
            else if (role.Money < row[7])
            {
                err = EToClientMsg.Msg_Err_Gold;
            }
            else
            {
                for (int i = 0; i < GameDefine.MAX_STAR_NEED; i++)
                {
                    if (row[1 + i * 2] > 0 && row[2 + i * 2] > 0 && role.CountItem(row[1 + i * 2]) < row[2 + i * 2])
                    {
                        err = EToClientMsg.Msg_Err_Item;
                    }
                }
            }
            ret.WriteByte((int)err);
            if (err != EToClientMsg.Msg_Succes)
            {
                link.Send(ret);
                return;
            }
            AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban, -row[7]);
            for (int i = 0; i < GameDefine.MAX_STAR_NEED; i++)
            {
                TakeItem(link, role, row[1 + i * 2], row[2 + i * 2]);
            }
            if (m_random.Next(100) < row[8])
            {
                // The base values grow from the last star's percent to this one's; strengthen and
                // inscription gains stay.
                int[] last = m_tables.FindStarUp(CItemDefine.GetStarUpTypeByType(info.Type), item.Attr[7]);
                int lastPercent = last != null ? last[0] : 100;
                item.Attr[7]++;
                item.Attr[2] += info.Attr1 * (row[0] - lastPercent) / 100;
                item.Attr[3] += info.Attr2 * (row[0] - lastPercent) / 100;
            }
            ret.WriteInt(heroId);
            ret.WriteInt(item.ObjectId);
            ret.WriteByte(item.Attr[7]);
            for (int i = 2; i <= 5; i++)
            {
                ret.WriteInt(item.Attr[i]);
            }
            link.Send(ret);
        }

        /// <summary>CMDT_ProUI_Message: PUIM_NewStrength has the strengthen layout.</summary>
        void OnProUI(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            int sub = req.ReadSByte();
            if (sub == (int)EProUIMsg.PUIM_NewStrength)
            {
                Strengthen(link, req);
                return;
            }
            ClientLink.Log(string.Format("scene: ui message {0} not handled", sub));
        }

        /// <summary>
        /// Raises an item's strengthen level (attribute 1) by the levels asked for, paid in money
        /// and material as the enhance table says (CItemManager.GetStrengthNeed). Answered by
        /// ITEM_UPDATE_STRENGTH: object id, hero data id, levels gained (0 = failed), failures.
        /// </summary>
        void Strengthen(ClientLink link, CG_CmdPacket req)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            int objectId = req.ReadInt();
            int heroId = req.ReadInt();
            int levels = req.ReadShort();
            ItemData item = role.FindItem(objectId);
            CG_CmdPacket ret = ClientLink.Reply(1010);
            ret.WriteByte((int)EItemContainer.ITEM_PACK);
            ret.WriteByte(SMsgItem.ITEM_UPDATE_STRENGTH);
            ret.WriteInt(objectId);
            ret.WriteInt(heroId);
            ItemInfo info = item != null ? m_tables.FindItem(item.ItemId) : null;
            bool ok = info != null && info.IsEquip && item.HeroDataId == (heroId > 0 ? heroId : 0) && levels > 0
                && item.Attr[1] + levels < MaxItemLevel;
            int matId = 0;
            int matNum = 0;
            int cost = ok ? m_tables.StrengthNeed(info, item.Attr[1], levels, out matId, out matNum) : 0;
            if (ok && (role.Money < cost || (matId > 0 && matNum > 0 && role.CountItem(matId) < matNum)))
            {
                ok = false;
            }
            if (!ok)
            {
                ret.WriteByte(0);
                link.Send(ret);
                return;
            }
            if (cost > 0)
            {
                AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban, -cost);
            }
            if (matId > 0 && matNum > 0)
            {
                TakeItem(link, role, matId, matNum);
            }
            item.Attr[1] += levels;
            item.Attr[2] += item.Attr[4] * levels / 100;
            item.Attr[3] += item.Attr[5] * levels / 100;
            ret.WriteByte(levels);
            ret.WriteByte(0);
            link.Send(ret);
            AddHuoYue(link, role, EHuoYueType.HUOYUE_StrengthItem);
        }

        // ------------------------------------------------------------------ heroes

        /// <summary>
        /// CG_ENTITY_CMD: ECD_ADD_SERVANT (the hero of a type becomes the fighting one, or is recruited),
        /// ECD_GET_FREE_TILI (the two free stamina gifts of a day), ECD_HERO_UPSTAR (star up) and
        /// ECD_HERO_UPQZL (quality up), both in SceneServer.Heroes.cs.
        /// </summary>
        void OnEntity(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            int sub = req.ReadSByte();
            switch ((ECD_Sub)sub)
            {
                case ECD_Sub.ECD_ADD_SERVANT:
                    {
                        int typeId = req.ReadShort();
                        HeroData hero = role.Heroes.Find(p => p.TypeId == typeId);
                        if (hero == null)
                        {
                            RecruitHero(link, role, typeId);
                            return;
                        }
                        CG_CmdPacket change = ClientLink.Reply(1006);
                        change.WriteByte(SMsgPet.PET_CMD_CHANGE);
                        change.WriteInt(role.EntityId);
                        change.WriteInt(hero.EntityId);
                        change.WriteShort(hero.TypeId);
                        link.Send(change);
                    }
                    break;
                case ECD_Sub.ECD_GET_FREE_TILI:
                    {
                        int index = req.ReadSByte();
                        int mask = 2 << index;
                        int state = role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_State_Save];
                        if (index < 0 || index > 1 || (state & mask) != 0)
                        {
                            return;
                        }
                        role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_State_Save] = state | mask;
                        SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_State_Save);
                        AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tili, FreeTiLi);
                        ClientLink.Log(string.Format("scene: {0} takes free stamina {1}: {2}", role.Name, index, role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Tili]));
                    }
                    break;
                case ECD_Sub.ECD_HERO_UPSTAR:
                    UpStarHero(link, role, role.FindHero(req.ReadInt()));
                    break;
                case ECD_Sub.ECD_HERO_UPQZL:
                    AdvanceHero(link, role, role.FindHero(req.ReadInt()));
                    break;
                default:
                    ClientLink.Log(string.Format("scene: entity request {0} not handled", sub));
                    break;
            }
        }

        /// <summary>The hero debris item of a hero: a servant-debris item whose vnum0 is its type.</summary>
        int HeroDebris(HeroData hero)
        {
            if (hero == null)
            {
                return 0;
            }
            ItemInfo debris = FirstItem(p => p.Type == EIsType.EIS_SEVANT_DEBRIS && p.VNum0 == hero.TypeId);
            return debris != null ? debris.Id : -hero.TypeId;
        }

        /// <summary>
        /// C_GENERAL_CMD / CL_GENERAL_CMD_CS (hero data id, object id): one favor item is given to a
        /// hero below its level in favor, whose favor grows by the item's value; answered by 977 /
        /// EVENT_C_FRIENDSHIP (0 and the favor gained, or an error).
        /// </summary>
        void OnFavor(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            int sub = req.ReadSByte();
            if (role == null || sub != (int)GeneralCmdAction.CL_GENERAL_CMD_CS)
            {
                ClientLink.Log(string.Format("scene: general request {0} not handled", sub));
                return;
            }
            HeroData hero = role.FindHero(req.ReadInt());
            ItemData item = role.FindItem(req.ReadInt());
            ItemInfo info = item != null ? m_tables.FindItem(item.ItemId) : null;
            CG_CmdPacket ret = ClientLink.Reply(977);
            ret.WriteByte(SMsgNew_2_Event.EVENT_C_FRIENDSHIP);
            if (hero == null)
            {
                ret.WriteByte((int)EToClientMsg.Msg_Err_Servant);
            }
            else if (item == null || info == null || item.HeroDataId != 0 || info.Type != EIsType.EIS_FAVOR)
            {
                ret.WriteByte((int)EToClientMsg.Msg_Err_Item);
            }
            else if (hero.FavorLvl >= hero.Level)
            {
                ret.WriteByte((int)EToClientMsg.Msg_Err_Lvl);
            }
            else
            {
                TakeFrom(link, role, item, 1);
                AddFavor(link, hero, Math.Max(1, info.VNum0));
                ret.WriteByte(0);
                ret.WriteInt(Math.Max(1, info.VNum0));
            }
            link.Send(ret);
        }

        /// <summary>
        /// C_COMPOSE_CMD / CL_COMPOSE_CMD_SERVANT_DECOMPOSE (1, hero data id): the hero goes, its
        /// worn items back to the bag, and the decompose row of its star pays money, FengMoShi and
        /// items; answered by PET_CMD_DELETE_SERVANT (result, the hero's role id). The first hero
        /// and the formation cannot be taken apart.
        /// </summary>
        void OnDecomposeHero(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            int sub = req.ReadSByte();
            if (role == null || sub != (int)ComposeCmdAction.CL_COMPOSE_CMD_SERVANT_DECOMPOSE)
            {
                ClientLink.Log(string.Format("scene: compose request {0} not handled", sub));
                return;
            }
            req.ReadSByte();
            HeroData hero = role.FindHero(req.ReadInt());
            CG_CmdPacket ret = ClientLink.Reply(1006);
            ret.WriteByte(SMsgPet.PET_CMD_DELETE_SERVANT);
            if (hero == null)
            {
                ret.WriteByte((int)EToClientMsg.Msg_Err_Servant);
                link.Send(ret);
                return;
            }
            if (hero.DataId == role.BornHeroDataId || hero.ZhenIndex >= 0 || hero.HelpIndex >= 0)
            {
                ret.WriteByte((int)EToClientMsg.Msg_Err_MainHero);
                link.Send(ret);
                return;
            }
            foreach (ItemData item in role.Worn(hero.DataId))
            {
                item.HeroDataId = 0;
            }
            role.Heroes.Remove(hero);
            ret.WriteByte((int)EToClientMsg.Msg_Succes);
            ret.WriteInt(hero.EntityId);
            link.Send(ret);

            int[] award = hero.Star >= 0 && hero.Star < m_tables.Decompose.Count ? m_tables.Decompose[hero.Star] : null;
            if (award != null)
            {
                if (award[0] > 0)
                {
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban, award[0]);
                }
                if (award[1] > 0)
                {
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_FengMoShi, award[1]);
                }
                for (int i = 0; i < stDecomposeInfo.Need_Max; i++)
                {
                    if (m_tables.FindItem(award[2 + i * 2]) != null)
                    {
                        AddItem(role, award[2 + i * 2], award[3 + i * 2], link);
                    }
                }
            }
        }

        /// <summary>
        /// ECmdGroup_Role: formation (hero data id, slot; or a slot to empty) and helper slots.
        /// </summary>
        void OnRoleGroup(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            int sub = req.ReadSByte();
            int first = (int)eFormationPos.FRIEND_FIRST;
            switch ((ERoleCmd)sub)
            {
                case ERoleCmd.ERoleCmd_ZhenClick:
                    {
                        HeroData hero = role.FindHero(req.ReadInt());
                        int index = req.ReadSByte();
                        if (index < 0)
                        {
                            for (int i = first; i < first + IcServantManager.SERVANT_FORMATION_MAX; i++)
                            {
                                if (role.Heroes.Find(p => p.ZhenIndex == i) == null)
                                {
                                    index = i;
                                    break;
                                }
                            }
                        }
                        if (hero == null || index < 0)
                        {
                            CG_CmdPacket fail = ClientLink.Reply(1006);
                            fail.WriteByte(SMsgPet.PET_CMD_ZHEN_FAIL);
                            fail.WriteByte((int)EToClientMsg.Msg_Err_Servant);
                            link.Send(fail);
                            return;
                        }
                        HeroData there = role.Heroes.Find(p => p.ZhenIndex == index);
                        if (there != null)
                        {
                            there.ZhenIndex = -1;
                        }
                        hero.ZhenIndex = index;
                        CG_CmdPacket ok = ClientLink.Reply(1006);
                        ok.WriteByte(SMsgPet.PET_CMD_ZHEN_OK);
                        ok.WriteInt(hero.EntityId);
                        ok.WriteByte(index);
                        link.Send(ok);
                    }
                    break;
                case ERoleCmd.ERoleCmd_ZhenClickNo:
                    {
                        int index = req.ReadSByte();
                        HeroData hero = role.Heroes.Find(p => p.ZhenIndex == index);
                        CG_CmdPacket off = ClientLink.Reply(1006);
                        off.WriteByte(SMsgPet.PET_CMD_ZHEN_FAIL);
                        if (hero == null)
                        {
                            off.WriteByte((int)EToClientMsg.Msg_Err_Servant);
                        }
                        else
                        {
                            hero.ZhenIndex = -1;
                            off.WriteByte((int)EToClientMsg.Msg_Succes);
                            off.WriteByte(index);
                        }
                        link.Send(off);
                    }
                    break;
                case ERoleCmd.ERoleCmd_SetHelpServant:
                    {
                        int heroId = req.ReadInt();
                        int index = req.ReadSByte();
                        HeroData hero = role.FindHero(heroId) ?? role.Heroes.Find(p => p.EntityId == heroId);
                        if (hero == null || index < 0 || index >= CRoleDefine.FIGHT_SERVANT_COUNT)
                        {
                            return;
                        }
                        foreach (HeroData other in role.Heroes)
                        {
                            if (other.HelpIndex == index)
                            {
                                other.HelpIndex = -1;
                            }
                        }
                        hero.HelpIndex = index;
                        CG_CmdPacket set = ClientLink.Reply(1006);
                        set.WriteByte(SMsgPet.PET_CMD_REBORN_FINISH);
                        set.WriteInt(heroId);
                        set.WriteByte(index);
                        link.Send(set);
                    }
                    break;
                case ERoleCmd.ERoleCmd_ClearHelpServant:
                    {
                        int index = req.ReadSByte();
                        HeroData hero = role.Heroes.Find(p => p.HelpIndex == index);
                        if (hero == null)
                        {
                            return;
                        }
                        hero.HelpIndex = -1;
                        CG_CmdPacket clear = ClientLink.Reply(1006);
                        clear.WriteByte(SMsgPet.PET_CMD_RESTORE_OK);
                        clear.WriteByte(index);
                        link.Send(clear);
                    }
                    break;
                default:
                    ClientLink.Log(string.Format("scene: role request {0} not handled", sub));
                    break;
            }
        }

        /// <summary>
        /// ECmdGroup_Backpack / ERoleCmd_DebrisCompound (debris item id): the debris' vnum0 item
        /// is made from its count of debris; answered by USE_ITEM_SMELT with the item made.
        /// </summary>
        void OnBackpack(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            int sub = req.ReadSByte();
            if (role == null || sub != (int)ERoleCmd.ERoleCmd_DebrisCompound)
            {
                ClientLink.Log(string.Format("scene: backpack request {0} not handled", sub));
                return;
            }
            int debrisId = req.ReadInt();
            ItemInfo debris = m_tables.FindItem(debrisId);
            if (debris == null || debris.Type != EIsType.EIS_ITEM_DEBRIS || m_tables.FindItem(debris.VNum0) == null)
            {
                return;
            }
            int need = Math.Max(1, debris.VNum1);
            int have;
            role.Debris.TryGetValue(debrisId, out have);
            if (have < need || !FreeSlots(role, debris.VNum0, 1))
            {
                return;
            }
            TakeItem(link, role, debrisId, need);
            AddItem(role, debris.VNum0, 1, link);
            CG_CmdPacket made = ClientLink.Reply(1013);
            made.WriteByte((int)SMsgUseItem.USE_ITEM_SMELT);
            made.WriteShort(debris.VNum0);
            link.Send(made);
        }

        // ------------------------------------------------------------------ shop

        /// <summary>
        /// CTOZS_REQUEST_VIPSHOP: 0, then REQ_OTHERACTIVITY_MAXTIME (the limited offers: none) or
        /// REQ_OTHERACTIVITY_TAKEITEM (row id: an award type or a negated item id, purchases, version): a purchase from the shop table
        /// paid in the row's in-game money; answered by SHOP_BUY_ITEM_DONE (row index, 1 = bought).
        /// </summary>
        void OnVipShop(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            req.ReadInt();
            int sub = req.ReadSByte();
            if (sub == (int)ReqOtherManagerActivity.REQ_OTHERACTIVITY_MAXTIME)
            {
                CG_CmdPacket limit = ClientLink.Reply(1041);
                limit.WriteByte(SMsgShop.SHOP_REFRESH_LIMIT);
                limit.WriteInt(1);
                limit.WriteByte(-1);
                link.Send(limit);
                return;
            }
            if (sub != (int)ReqOtherManagerActivity.REQ_OTHERACTIVITY_TAKEITEM)
            {
                ClientLink.Log(string.Format("scene: shop request {0} not handled", sub));
                return;
            }
            int itemId = req.ReadShort();
            int times = req.ReadShort();
            ShopEntry entry = m_tables.FindShopByItem(itemId);
            CG_CmdPacket done = ClientLink.Reply(1041);
            done.WriteByte(SMsgShop.SHOP_BUY_ITEM_DONE);
            if (entry == null || times < 1)
            {
                done.WriteShort(entry != null ? entry.Index : 0);
                done.WriteByte(0);
                link.Send(done);
                return;
            }
            long cost = (long)entry.NeedMoney * times;
            int count = Math.Max(1, entry.Num) * times;
            // A row's id is an award type, or an item as its negated id.
            bool ok = role.VipLevel >= entry.NeedLevel && cost <= Balance(role, entry.MoneyType)
                && (itemId > 0 || FreeSlots(role, -itemId, count));
            if (ok)
            {
                Pay(link, role, entry.MoneyType, (int)cost);
                GiveAward(link, role, itemId, count);
            }
            done.WriteShort(entry.Index);
            done.WriteByte(ok ? 1 : 0);
            link.Send(done);
        }

        bool FreeSlots(RoleData role, int itemId, int count)
        {
            ItemInfo info = m_tables.FindItem(itemId);
            if (info != null && (info.Type == EIsType.EIS_ITEM_DEBRIS || info.Type == EIsType.EIS_SEVANT_DEBRIS))
            {
                return true;
            }
            int capacity = info != null ? info.Capacity : 1;
            int room = 0;
            foreach (ItemData item in role.Bag())
            {
                if (item.ItemId == itemId)
                {
                    room += Math.Max(0, capacity - item.Count);
                }
            }
            room += (BagSlots + role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_BagExtra] - role.Bag().Count) * capacity;
            return room >= count;
        }

        int Balance(RoleData role, EShopMoneyType type)
        {
            switch (type)
            {
                case EShopMoneyType.EShopMoneyType_VipMoney:
                    return role.VipMoney;
                case EShopMoneyType.EShopMoneyType_RongYu:
                    return role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Credits];
                case EShopMoneyType.EShopMoneyType_FengMoShi:
                    return role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_FengMoShi];
                case EShopMoneyType.EShopMoneyType_GongXian:
                    return role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_GongXian];
            }
            return 0;
        }

        void Pay(ClientLink link, RoleData role, EShopMoneyType type, int cost)
        {
            switch (type)
            {
                case EShopMoneyType.EShopMoneyType_VipMoney:
                    role.VipMoney -= cost;
                    SendVipMoney(link, role);
                    break;
                case EShopMoneyType.EShopMoneyType_RongYu:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Credits, -cost);
                    break;
                case EShopMoneyType.EShopMoneyType_FengMoShi:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_FengMoShi, -cost);
                    break;
                case EShopMoneyType.EShopMoneyType_GongXian:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_GongXian, -cost);
                    break;
            }
        }

        /// <summary>
        /// 1009 / OPT_ACTIVITY_TYPE_VIP_LIAOBAO (VIP level): the VIP gift of a level, bought once
        /// with diamonds at the vipaward table's price; answered by 1039 / R2C_TISHI2 with
        /// TOCLIENTMSG_COMMINPUT_VIP_CHID and the level, or with the error.
        /// </summary>
        void OnVipLibao(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            int sub = req.ReadSByte();
            int level = req.ReadSByte();
            if (role != null && sub == (int)OptActivityType2.OPT_ACTIVITY_TYPE_DAY_AWARD)
            {
                OnDayAward(link, role, level);
                return;
            }
            if (role == null || sub != (int)OptActivityType2.OPT_ACTIVITY_TYPE_VIP_LIAOBAO)
            {
                ClientLink.Log(string.Format("scene: activity 1009/{0} not handled", sub));
                return;
            }
            int[] gift;
            m_tables.VipGifts.TryGetValue(level, out gift);
            int bit = 1 << (level % 32);
            EToClientMsg err = EToClientMsg.TOCLIENTMSG_COMMINPUT_VIP_CHID;
            if (gift == null)
            {
                err = EToClientMsg.Msg_Err_NoAward;
            }
            else if (role.VipLevel < level)
            {
                err = EToClientMsg.Msg_Err_VipLvl;
            }
            else if ((role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_GetVipAward] & bit) != 0)
            {
                err = EToClientMsg.Msg_Err_IsAlreadyGet;
            }
            else if (role.VipMoney < gift[0])
            {
                err = EToClientMsg.Msg_Err_Gem;
            }
            CG_CmdPacket ret = ClientLink.Reply((int)MsgDefine.CG_RUNSCRIPT);
            ret.WriteByte((int)eToClientRunScriptType.R2C_TISHI2);
            ret.WriteByte((int)err);
            if (err == EToClientMsg.TOCLIENTMSG_COMMINPUT_VIP_CHID)
            {
                role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_GetVipAward] |= bit;
                SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_GetVipAward);
                role.VipMoney -= gift[0];
                SendVipMoney(link, role);
                for (int i = 0; i < GameDefine.MAX_VIP_LVLPKG; i++)
                {
                    GiveAward(link, role, gift[1 + i * 2], gift[2 + i * 2]);
                }
                ret.WriteByte(level);
            }
            link.Send(ret);
        }

        /// <summary>
        /// 1009 / OPT_ACTIVITY_TYPE_DAY_AWARD (day): the daily login award of a day reached
        /// (SignDay) and not yet taken (bit day of GetDayAward); answered by 1039 / 4 with
        /// TOCLIENTMSG_COMMINPUT_DAILYAWARD and the day, or with the error.
        /// </summary>
        void OnDayAward(ClientLink link, RoleData role, int day)
        {
            int[] award;
            m_tables.DayAwards.TryGetValue(day, out award);
            int bit = 1 << (day % 32);
            EToClientMsg err = EToClientMsg.TOCLIENTMSG_COMMINPUT_DAILYAWARD;
            if (award == null)
            {
                err = EToClientMsg.Msg_Err_NoAward;
            }
            else if (day > role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_SignDay] % 100)
            {
                err = EToClientMsg.Msg_Err_Time;
            }
            else if ((role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_GetDayAward] & bit) != 0)
            {
                err = EToClientMsg.Msg_Err_IsAlreadyGet;
            }
            CG_CmdPacket ret = ClientLink.Reply((int)MsgDefine.CG_RUNSCRIPT);
            ret.WriteByte(4);
            ret.WriteByte((int)err);
            if (err == EToClientMsg.TOCLIENTMSG_COMMINPUT_DAILYAWARD)
            {
                role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_GetDayAward] |= bit;
                SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_GetDayAward);
                for (int i = 0; i + 1 < award.Length; i += 2)
                {
                    GiveAward(link, role, award[i], award[i + 1]);
                }
                ret.WriteByte(day);
            }
            link.Send(ret);
        }

        /// <summary>
        /// One award of the game's award tables: a negative type is an item id (value = count),
        /// else an EAwardType with its amount (a hero type for eAward_Hero).
        /// </summary>
        void GiveAward(ClientLink link, RoleData role, int type, int value)
        {
            if (type < 0)
            {
                AddItem(role, -type, Math.Max(1, value), link);
                return;
            }
            switch ((EAwardType)type)
            {
                case EAwardType.eAward_Money:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tongban, value);
                    break;
                case EAwardType.eAward_YuanBao:
                    role.VipMoney += value;
                    SendVipMoney(link, role);
                    break;
                case EAwardType.eAward_TiLi:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Tili, value);
                    break;
                case EAwardType.eAward_Feng_Stone:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_FengMoShi, value);
                    break;
                case EAwardType.eAward_ShengWang:
                case EAwardType.eAward_RongYu:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Credits, value);
                    break;
                case EAwardType.eAward_NaiLi:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Naili, value);
                    break;
                case EAwardType.eAward_SkillPoint:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_SkillPoint, value);
                    break;
                case EAwardType.eAward_GongXian:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_GongXian, value);
                    break;
                case EAwardType.eAward_Courage:
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_Courage, value);
                    break;
                case EAwardType.eAward_Bag:
                    // Bag slots (the bag's Expand, vip shop entry 19), kept in save attribute 29
                    // (CIsContainer.GetEmptyItemCount).
                    AddSave(link, role, ESaveAttrIndex.ESaveAttrIndex_BagExtra, value);
                    break;
                case EAwardType.eAward_Hero:
                    if (value > 0 && role.Heroes.Find(p => p.TypeId == value) == null)
                    {
                        HeroData hero = m_store.AddHero(role, value, HeroName(value));
                        SendHero(link, role, hero);
                    }
                    break;
            }
        }

        /// <summary>
        /// CTOZS_REQUEST_ACTIVITY_PLATFORM: REQ_OTHERACTIVITY_1 (the charge activities of a type:
        /// none, as nothing is ever charged) and REQ_OTHERACTIVITY_GET_JIAONA (the surprise event's
        /// state).
        /// </summary>
        /// <summary>
        /// The charge activities of a type (1050 / -79): the rechargelibao tiers, running this week
        /// (Monday to Monday); none is satisfied, as nothing is ever charged.
        /// </summary>
        void SendChargeActivities(ClientLink link, int type)
        {
            DateTime today = DateTime.UtcNow.Date;
            int start = (int)(today.AddDays(-(((int)today.DayOfWeek + 6) % 7)) - DateTime.UnixEpoch).TotalSeconds;
            CG_CmdPacket list = ClientLink.Reply(1050);
            list.WriteByte(-79);
            list.WriteByte(type);
            foreach (int[] row in m_tables.ChargeAwards)
            {
                list.WriteShort(0);
                list.WriteInt(start);
                list.WriteInt(start + 7 * 24 * 3600);
                list.WriteInt(row[2 * GameDefine.MAX_CONSUME_AWARD_COUNT]);
                list.WriteByte(0);
                list.WriteByte(0);
                list.WriteByte(0);
                list.WriteByte(0);
                for (int j = 0; j < GameDefine.MAX_CONSUME_AWARD_COUNT; j++)
                {
                    list.WriteShort(row[2 * j]);
                    list.WriteInt(row[2 * j + 1]);
                }
            }
            list.WriteShort(-1);
            link.Send(list);
        }

        /// <summary>ECategary_Cstm: Client_Login_ReActivityDailyCharge asks for the charge activities of a type.</summary>
        void OnCustom(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            int sub = req.ReadSByte();
            if (sub == (int)EClientToLogin.Client_Login_ReActivityDailyCharge)
            {
                SendChargeActivities(link, req.ReadByte());
            }
            else
            {
                ClientLink.Log(string.Format("scene: custom request {0} not handled", sub));
            }
        }

        void OnActivityPlatform(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            int sub = req.ReadSByte();
            if (sub == (int)ReqOtherManagerActivity.REQ_OTHERACTIVITY_1)
            {
                SendChargeActivities(link, req.ReadSByte());
            }
            else if (sub == (int)ReqOtherManagerActivity.REQ_OTHERACTIVITY_GET_JIAONA)
            {
                if (link.Role != null)
                {
                    SendSurpriseState(link, link.Role);
                }
            }
            else
            {
                ClientLink.Log(string.Format("scene: activity request {0} not handled", sub));
            }
        }

        /// <summary>
        /// EAppMsgType_OperationActivity: the awards of daily charge and the charge activities
        /// (charges are never paid here, so each is answered as not earned: 0), daily spending,
        /// the online gift and the growth plan.
        /// </summary>
        void OnOperationActivity(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            int sub = req.ReadSByte();
            CG_CmdPacket no = ClientLink.Reply(1050);
            switch ((SelfOperatCmdType)sub)
            {
                case SelfOperatCmdType.SOT_DailyCharge:
                    no.WriteByte(SMsgEvent.EVENT_DAILY_CHARGE);
                    break;
                case SelfOperatCmdType.SOT_DayConsume:
                    if (link.Role != null)
                    {
                        OnDayConsume(link, link.Role, req);
                    }
                    return;
                case SelfOperatCmdType.SOT_ActivityDailyCharge:
                    no.WriteByte(-80);
                    break;
                case SelfOperatCmdType.SOT_OnlineGift:
                    if (link.Role != null)
                    {
                        OnOnlineGift(link, link.Role, req);
                    }
                    return;
                case SelfOperatCmdType.SOT_GrowthPlan:
                    if (link.Role != null)
                    {
                        OnGrowthPlan(link, link.Role, req);
                    }
                    return;
                default:
                    ClientLink.Log(string.Format("scene: operation activity {0} not handled", sub));
                    return;
            }
            no.WriteByte(0);
            link.Send(no);
        }

        // ------------------------------------------------------------------ seven-day gifts

        /// <summary>
        /// 1114: 0 = the gift of a day, 1 = the activity award, 2 = the sign-in of a day, 3 = the
        /// sign-in box of a day, 4 = the bundle of a day. Each is taken once, when SevenDayAwards
        /// allows it, for its price; answered on 1117 (net_r2c_libao).
        /// </summary>
        void OnSevenDay(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            int sub = req.ReadSByte();
            int day = sub == 1 ? 0 : req.ReadSByte();
            int reply;
            switch (sub)
            {
                case 0: reply = SMsgLibao.LIBAO_LIBAO_GET_RET; break;
                case 1: reply = SMsgLibao.LIBAO_ACHIEVEMENT_GET_RET; break;
                case 2: reply = SMsgLibao.LIBAO_QIANDAO_LOGIN_GET_RET; break;
                case 3: reply = SMsgLibao.LIBAO_QIANDAO_SUM_GET_RET; break;
                case 4: reply = SMsgLibao.LIBAO_CON_BUY_GET_RET; break;
                default:
                    ClientLink.Log(string.Format("scene: seven-day request {0} not handled", sub));
                    return;
            }
            string key = string.Format("7day/{0}/{1}", sub, day);
            CG_CmdPacket ret = ClientLink.Reply(1117);
            ret.WriteByte(reply);
            if (role.Claimed.Contains(key))
            {
                ret.WriteByte((int)EToClientMsg.Msg_Err_IsAlreadyGet);
            }
            else if (sub == 4)
            {
                BuyConFloor(link, role, day, ret);
            }
            else
            {
                int price;
                int[] awards = SevenDayAwards(role, sub, day, out price);
                EToClientMsg err = awards == null ? EToClientMsg.Msg_Err_Time
                    : role.VipMoney < price ? EToClientMsg.Msg_Err_Gem : EToClientMsg.Msg_Succes;
                ret.WriteByte((int)err);
                if (err == EToClientMsg.Msg_Succes)
                {
                    role.Claimed.Add(key);
                    if (price > 0)
                    {
                        role.VipMoney -= price;
                        SendVipMoney(link, role);
                    }
                    for (int i = 0; i + 1 < awards.Length; i += 2)
                    {
                        if (awards[i] != 0)
                        {
                            GiveAward(link, role, awards[i], awards[i + 1]);
                        }
                    }
                    SetSevenDayState(link, role, sub, day);
                    if (sub != 1)
                    {
                        ret.WriteByte(day);
                    }
                }
                ClientLink.Log(string.Format("scene: {0} seven-day {1} of day {2}: {3}, price {4}, {5} diamonds", role.Name, sub, day + 1, err,
                    price, role.VipMoney));
            }
            link.Send(ret);
        }

        /// <summary>
        /// The award type/value pairs of a seven-day claim and its price in diamonds, or null when
        /// it can't be taken yet: the gift of a day (qiri_libao) from that day on; the activity
        /// award (qiri_huoyue) with three activity marks; the sign-in (qiri_qiandao's first row)
        /// once a day, the days in order; the sign-in box of a day once its row's days are signed.
        /// </summary>
        int[] SevenDayAwards(RoleData role, int sub, int day, out int price)
        {
            price = 0;
            int state = role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Huodong_State];
            int signed = 0;
            int marks = 0;
            for (int i = 0; i < 7; i++)
            {
                signed += (state & ((int)EHuoDongStateType.EHuoDongState_7_QianDao_Day_0 << i)) != 0 ? 1 : 0;
                marks += (state & ((int)EHuoDongStateType.EHuoDongState_7_HuoYue_Hero << i)) != 0 ? 1 : 0;
            }
            int daysGone = ((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - role.FirstEntry) / (24 * 3600);
            List<int[]> gifts = m_tables.SevenGifts;
            List<int[]> signIns = m_tables.SevenSignIns;
            switch (sub)
            {
                case 0:
                    if (day < 0 || day >= gifts.Count || day > daysGone)
                    {
                        return null;
                    }
                    price = gifts[day][gifts[day].Length - 1];
                    return gifts[day][1..^1];
                case 1:
                    List<int[]> activity = m_tables.SevenActivity;
                    if (marks < 3 || activity.Count < 2)
                    {
                        return null;
                    }
                    int[] pairs = new int[activity[0].Length * 2];
                    for (int i = 0; i < activity[0].Length; i++)
                    {
                        pairs[i * 2] = activity[0][i];
                        pairs[i * 2 + 1] = activity[1][i];
                    }
                    return pairs;
                case 2:
                    bool today = (state & (int)EHuoDongStateType.EHuoDongState_7_QianDao_Day_Can) != 0;
                    return today || day != signed || signIns.Count == 0 ? null : signIns[0][1..];
                default:
                    return day < 0 || day + 1 >= signIns.Count || signed < signIns[day + 1][0] ? null : signIns[day + 1][1..];
            }
        }

        /// <summary>
        /// The activity state bits (EHuoDongStateType in the Huodong_State save value) of a
        /// seven-day claim: the gift of day 0-2 (and the activity mark of a gift bought), the
        /// activity award, the sign-in of a day (with today's sign-in done and its activity mark)
        /// and the sign-in box of a day.
        /// </summary>
        void SetSevenDayState(ClientLink link, RoleData role, int sub, int day)
        {
            int bits = 0;
            switch (sub)
            {
                case 0:
                    int[] gifts = { (int)EHuoDongStateType.EHuoDongState_7_LiBao_0, (int)EHuoDongStateType.EHuoDongState_7_LiBao_1,
                        (int)EHuoDongStateType.EHuoDongState_7_LiBao_2 };
                    bits = day >= 0 && day < gifts.Length ? gifts[day] | (int)EHuoDongStateType.EHuoDongState_7_LiBao_JiHuo
                        | (int)EHuoDongStateType.EHuoDongState_7_HuoYue_BuyLiBao : 0;
                    break;
                case 1:
                    bits = (int)EHuoDongStateType.EHuoDongState_7_HuoYue_Get;
                    break;
                case 2:
                    bits = day >= 0 && day < 7 ? (int)EHuoDongStateType.EHuoDongState_7_QianDao_Day_0 << day | (int)EHuoDongStateType.EHuoDongState_7_QianDao_Day_Can
                        | (int)EHuoDongStateType.EHuoDongState_7_HuoYue_QianDao : 0;
                    break;
                case 3:
                    bits = day >= 0 && day < 3 ? (int)EHuoDongStateType.EHuoDongState_7_QianDao_Day_Get_0 << day : 0;
                    break;
            }
            if (bits == 0)
            {
                return;
            }
            role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Huodong_State] |= bits;
            SendSaveAttr(link, role, ESaveAttrIndex.ESaveAttrIndex_Huodong_State);
        }

        // ------------------------------------------------------------------ chat, dungeons, the rest

        /// <summary>CG_SAY: the body is already in the reader's layout; the login server passes it on.</summary>
        void OnSay(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            if (link.Role == null || raw.Length <= 2 || RunGameMasterCommand(link, req))
            {
                return;
            }
            byte[] body = new byte[raw.Length - 2];
            Buffer.BlockCopy(raw, 2, body, 0, body.Length);
            Login.Chat(link.Role, body);
        }

        /// <summary>
        /// CG_DUNGEON_OPERATION: Code_ObjectGroundPickReq picks a drop; the dungeon's own requests
        /// (kills and clear, leave, sweep, chapter chest) are answered in SceneServer.Dungeon.cs.
        /// </summary>
        void OnDungeon(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            if (role == null)
            {
                return;
            }
            int sub = req.ReadSByte();
            if (sub == (int)cg_dungeon_opcode.Code_ObjectGroundPickReq)
            {
                PickDrop(link, req.ReadInt());
                return;
            }
            OnDungeonRequest(link, role, sub, req);
        }

        void OnScenePick(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            int sub = req.ReadSByte();
            if (sub == (int)cg_scene_opcode.Code_ObjectPickReq)
            {
                PickDrop(link, req.ReadInt());
            }
            else if (sub == (int)cg_scene_opcode.Code_ChangeSceneReq && link.Role != null)
            {
                OnChangeScene(link, link.Role, req);
            }
        }

        /// <summary>No drop is ever put on the ground by this server, so there is nothing to pick.</summary>
        void PickDrop(ClientLink link, int objectId)
        {
            CG_CmdPacket gone = ClientLink.Reply(1004);
            gone.WriteByte((int)eViewCmd.SEE_DROP_ITEM);
            gone.WriteInt(objectId);
            link.Send(gone);
        }

        /// <summary>The price of a rename in diamonds (IcSystemConfigUI.confirmChange).</summary>
        const int RenameCost = 500;

        /// <summary>CMD_PLAYER / RET_RENAME (new name): costs RenameCost diamonds; answered by event -50
        /// (1 and the name, or 0 for a name too short or long, taken, or a role that can't pay).</summary>
        void OnPlayer(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            RoleData role = link.Role;
            int sub = req.ReadSByte();
            if (role == null || sub != (int)Ret.RET_RENAME)
            {
                ClientLink.Log(string.Format("scene: player request {0} not handled", sub));
                return;
            }
            string name = (req.ReadString() ?? string.Empty).Trim();
            int length = CUtil.GetServerEncodingLength(name);
            bool ok = length >= (int)Define.MIN_NAME_LENGTH && length <= (int)Define.MAX_NAME_LENGTH
                && m_store.FindRoleByName(name) == null && role.VipMoney >= RenameCost;
            ClientLink.Log(string.Format("scene: {0} renames to {1} with {2} diamonds: {3}", role.Name, name, role.VipMoney, ok ? "done" : "refused"));
            CG_CmdPacket ret = ClientLink.Reply(1050);
            ret.WriteByte(-50);
            if (ok)
            {
                role.Name = name;
                role.VipMoney -= RenameCost;
                SendVipMoney(link, role);
                ret.WriteByte(1);
                ret.WriteString(name);
            }
            else
            {
                ret.WriteByte(0);
            }
            link.Send(ret);
        }

        /// <summary>CG_DISCONNECT: the client goes back to the login; the scene connection ends.</summary>
        void OnDisconnect(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            m_left.Add(link);
            link.Close();
        }

        /// <summary>
        /// CG_GAME_INFO: CG_LEAVE_GAME, or back to the account or role choice (the two
        /// *_REQ_CHANGE_RECONNECT): the role leaves the scene (LEAVE_GAME_CHANGE_WORLD_OK); the
        /// client closes or replaces the connection itself when it logs in again.
        /// </summary>
        void OnGameInfo(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            int sub = req.ReadSByte();
            if (sub != (int)CG_GameInfoSubID.CG_LEAVE_GAME && sub != (int)CG_GameInfoSubID.CG_GAME_INFO_REQ_CHANGE_RECONNECT
                && sub != (int)CG_GameInfoSubID.CG_GAME_INFO_SELECT_REQ_CHANGE_RECONNECT)
            {
                ClientLink.Log(string.Format("scene: game info request {0} not handled", sub));
                return;
            }
            m_left.Add(link);
            CG_CmdPacket bye = ClientLink.Reply(1025);
            bye.WriteByte(SMsgLeaveGame.LEAVE_GAME_CHANGE_WORLD_OK);
            link.Send(bye);
        }

        /// <summary>1003: the fighting role walks to a server position x, y (kept for a city, nothing to answer).</summary>
        void OnMove(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            int x = req.ReadShort();
            int z = req.ReadShort();
            if (link.Role != null && link.Role.Dungeon.MapId == 0 && !PlaceAfterEntry(link, link.Role))
            {
                link.Role.PosX = x;
                link.Role.PosZ = z;
            }
        }

        /// <summary>Skills and scripts run on the client in this stand-in: nothing to answer.</summary>
        void OnQuiet(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
        }

        /// <summary>_PacketInfo.ASKROLE: the guide step (kept), skill timing (nothing to answer), the black markets, the surprise.</summary>
        void OnAskRole(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            int sub = req.ReadSByte();
            if (sub == _PacketInfo.REQ_NEW_USER_GUIDE && link.Role != null)
            {
                link.Role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_NewGuide] = req.ReadInt();
                ClientLink.Log(string.Format("scene: {0} saved guide step {1}", link.Role.Name, link.Role.SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_NewGuide]));
                return;
            }
            if (sub == (int)ERoleTypeEx.ERoleTypeSub_ReleaseActiveSkill)
            {
                return;
            }
            if (link.Role != null && OnRedEnvelope(link, link.Role, sub))
            {
                return;
            }
            if (sub == -70 || sub == -71 || sub == -72 || sub == (int)Net_GM_Cmd.GM_DBF_DIY)
            {
                OnMarket(link, sub, req);
                return;
            }
            if (sub == (int)EMapMsgID.MAPC_PVP_PLUNDER_FIGHT || sub == (int)EMapMsgID.MAPC_PVP_GET_PLUNDER_GIFT)
            {
                OnPlunder(link, sub, req);
                return;
            }
            if ((sub == -82 || sub == -83) && link.Role != null)
            {
                OnSurprise(link, link.Role, sub);
                return;
            }
            ClientLink.Log(string.Format("scene: ask-role request {0} not handled", sub));
        }


        /// <summary>
        /// ENCP_QUERY / EPRM_PlayerInfo and ENetModule_Main_Look / EM_LOOKSUBTYPE_PLAYEREQUIP (role
        /// data id): the heroes of that player as IcLookPlayerData.LoadData reads them
        /// (EVENT_GET_VEIW_ROLES: count, then type, data id and CBaseCreature.ReadLookItem each).
        /// </summary>
        void OnLookPlayer(ClientLink link, CG_CmdPacket req, byte[] raw)
        {
            req.ReadSByte();
            RoleData other = m_store.FindRole(req.ReadInt());
            List<HeroData> heroes = other == null ? new List<HeroData>() : ShownHeroes(other);
            CG_CmdPacket look = ClientLink.Reply(1050);
            look.WriteByte(SMsgEvent.EVENT_GET_VEIW_ROLES);
            look.WriteByte(heroes.Count);
            foreach (HeroData hero in heroes)
            {
                look.WriteShort(hero.TypeId);
                look.WriteInt(hero.DataId);
                WriteLookHero(look, other, hero);
            }
            link.Send(look);
        }

        /// <summary>CBaseCreature.ReadLookItem: name, level, attack, defence and max HP, quality, stars, power, skills, nine parts.</summary>
        public void WriteLookHero(CG_CmdPacket look, RoleData other, HeroData hero)
        {
            int skills;
            int[] values = HeroValues(other, hero, out skills) ?? new int[(int)IPD.ATTR_MAX];
            look.WriteString(hero.Name);
            look.WriteByte(Math.Min(hero.Level, sbyte.MaxValue));
            look.WriteInt(values[(int)IPD.ATTACK]);
            look.WriteInt(values[(int)IPD.DEFENCE]);
            look.WriteInt(values[(int)IPD.MAX_HP]);
            look.WriteByte(Math.Min(hero.Quality, sbyte.MaxValue));
            look.WriteByte(hero.Star);
            look.WriteInt(HeroPower(other, hero));
            look.WriteByte(hero.Skills.Count);
            foreach (int[] skill in hero.Skills)
            {
                look.WriteShort(skill[0]);
                look.WriteByte(skill[1]);
            }
            List<ItemData> worn = other.Worn(hero.DataId);
            for (int part = 0; part < (int)EEquipPart.EEP_Max; part++)
            {
                // CIsEquipmentBox.WriteLookItem: the item id (0 = empty), then its data without
                // the id.
                ItemData item = worn.Find(p => (int)PartOf(p) == part);
                if (item == null)
                {
                    look.WriteShort(0);
                    continue;
                }
                WriteItem(look, item);
            }
        }

        /// <summary>The heroes shown for a player: the formation, else the first hero.</summary>
        public List<HeroData> ShownHeroes(RoleData role)
        {
            List<HeroData> heroes = role.Heroes.FindAll(p => p.ZhenIndex >= 0);
            if (heroes.Count == 0)
            {
                heroes = role.Heroes.FindAll(p => p.DataId == role.BornHeroDataId);
            }
            return heroes;
        }

        // ------------------------------------------------------------------ mail

        /// <summary>EVEN_MAIL_LEFT_UPDATE on the login connection: how many mails wait.</summary>
        public void SendMailCount(RoleData role)
        {
            CG_CmdPacket count = ClientLink.Reply(2004);
            count.WriteByte(SMsgEvent.EVEN_MAIL_LEFT_UPDATE);
            count.WriteShort(role.Mails.Count);
            Login.SendTo(role.DataId, count);
        }

        // ------------------------------------------------------------------ for the login server

        public string GuildName(RoleData role)
        {
            return Login.GuildNameOf(role);
        }

        /// <summary>
        /// EVENT_FIGHT_INFO_RETURN's team (after the result byte): strength 10, then the heroes.
        /// </summary>
        public void WriteFightTeam(CG_CmdPacket packet, RoleData role)
        {
            packet.WriteByte(10);
            WriteFightHeroes(packet, role);
        }

        /// <summary>
        /// A fight team: count, then per hero its type, name, five values, skills, worn items (DB
        /// layout) and gem parts.
        /// </summary>
        void WriteFightHeroes(CG_CmdPacket packet, RoleData role)
        {
            List<HeroData> team = ShownHeroes(role);
            if (team.Count > 3)
            {
                team.RemoveRange(3, team.Count - 3);
            }
            packet.WriteByte(team.Count);
            foreach (HeroData hero in team)
            {
                packet.WriteShort(hero.TypeId);
                WriteFightHero(packet, role, hero);
            }
        }

        /// <summary>One hero of a fight team after its type (IcRole.ReadDbFightInfo): name, five values,
        /// skills, worn items (DB layout) and gem parts.</summary>
        public void WriteFightHero(CG_CmdPacket packet, RoleData role, HeroData hero)
        {
            packet.WriteString(hero.Name);
            for (int i = 0; i < 5; i++)
            {
                packet.WriteByte(0);
            }
            GiveTypeSkills(hero);
            packet.WriteByte(hero.Skills.Count);
            foreach (int[] skill in hero.Skills)
            {
                packet.WriteShort(skill[0]);
                packet.WriteByte(skill[1]);
            }
            List<ItemData> worn = role.Worn(hero.DataId);
            packet.WriteShort(worn.Count);
            foreach (ItemData item in worn)
            {
                packet.WriteInt(item.ObjectId);
                packet.WriteShort((int)PartOf(item));
                packet.WriteShort(item.ItemId);
                packet.WriteByte(CIsData.MAX_ATTR);
                packet.WriteInt(item.Count);
                for (int i = 1; i < CIsData.MAX_ATTR; i++)
                {
                    packet.WriteInt(item.Attr[i]);
                }
                packet.WriteInt(role.DataId);
                packet.WriteShort(item.MingKe);
                WriteEndAttrs(packet, item);
            }
            packet.WriteShort(0);
        }

        /// <summary>The arena result on the scene connection (977 / EVENT_ARENA_RESULT).</summary>
        public void SendArenaResult(RoleData role, EToClientMsg msg)
        {
            ClientLink link = FindLink(role.DataId);
            if (link == null)
            {
                return;
            }
            CG_CmdPacket ret = ClientLink.Reply(977);
            ret.WriteByte(SMsgNew_2_Event.EVENT_ARENA_RESULT);
            ret.WriteByte((int)msg);
            link.Send(ret);
        }
    }
}

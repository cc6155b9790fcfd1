// Stand-in of the game's servers: the small state kept per account, in memory only (gone when the
// server stops). Both servers share one AccountStore; every change is made under its lock.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    /// <summary>One item object: in the bag (HeroDataId 0) or worn by a hero.</summary>
    public class ItemData
    {
        public int ObjectId;
        public int ItemId;
        public int Count = 1;
        /// <summary>Instance attributes 1..7 as CIsData numbers them (1 strengthen level, 2 and 3
        /// the attribute values, 7 the star level); index 0 is unused (the count).</summary>
        public int[] Attr = new int[CIsData.MAX_ATTR];
        public int MingKe;
        public int HeroDataId;
        /// <summary>The extra attributes (CIsData.m_endAttr): attribute id (item/is_attr_*) and value.</summary>
        public List<int[]> EndAttrs = new List<int[]>();
    }

    /// <summary>One hero (servant) of a role.</summary>
    public class HeroData
    {
        public int DataId;
        public int TypeId;
        public string Name = string.Empty;
        public int Level = 1;
        public int Exp;
        public int Star;
        public int Quality;
        /// <summary>Favor gathered toward the next favor level (FavorLvl, up to the hero's level).</summary>
        public int Favor;
        public int FavorLvl;
        public int ZhuHun;
        /// <summary>Soul bindings failed since the last success (ten make the next one sure).</summary>
        public int ZhuHunFail;
        /// <summary>Formation slot (eFormationPos.FRIEND_FIRST + n) or -1.</summary>
        public int ZhenIndex = -1;
        /// <summary>Helper slot 0..2 or -1.</summary>
        public int HelpIndex = -1;
        public List<int[]> Skills = new List<int[]>();
        /// <summary>Gem sockets, four per worn part (part * 4 + socket): the gem's item id, 0 (open) or
        /// -1 (locked, GemSlotState_unOpen: opened for its equiphole price).</summary>
        public int[] Gems = Enumerable.Repeat(-1, (int)EEquipPart.EEP_Max * 4).ToArray();

        /// <summary>The id the scene uses for the hero's role object.</summary>
        public int EntityId
        {
            get { return 2000000 + DataId; }
        }
    }

    /// <summary>One mail with an optional gift.</summary>
    public class MailData
    {
        public int Id;
        public int ItemId;
        public int Count;
        public int Time;
        public string Text = string.Empty;
    }

    /// <summary>One role (character) of an account.</summary>
    public class RoleData
    {
        public int DataId;
        public string Account = string.Empty;
        public string Name = string.Empty;
        public int TypeId;
        public int Level = 1;
        public int Exp;
        public int VipLevel;
        /// <summary>Diamonds: in-game money of the VIP shop (only ever added by play, never by a
        /// real-money charge, which this stand-in never pays).</summary>
        public int VipMoney;
        public int[] SaveAttr = new int[ECreature.Saveend];
        public int MapId;
        /// <summary>The last server position on the map (both 0: its born point).</summary>
        public int PosX;
        public int PosZ;
        public int BornHeroDataId;
        /// <summary>The assistant heroes' data ids by slot (0 empty).</summary>
        public int[] Assistants = new int[8];
        public int GuildId;
        public int ArenaRank;
        /// <summary>The promoter this role is bound to (data id, 0 none).</summary>
        public int PromoterId;
        public int NextObjectId = 1;
        public List<ItemData> Items = new List<ItemData>();
        public Dictionary<int, int> Debris = new Dictionary<int, int>();
        public List<HeroData> Heroes = new List<HeroData>();
        public List<MailData> Mails = new List<MailData>();
        public List<int> Friends = new List<int>();
        public List<int> Blacks = new List<int>();
        public List<int> FriendRequests = new List<int>();
        /// <summary>Cleared dungeons: map id -> stars.</summary>
        public Dictionary<int, int> Dungeons = new Dictionary<int, int>();
        /// <summary>Server time (seconds) of the role's first entry: the seven-day activity runs
        /// for seven days from it.</summary>
        public int FirstEntry;
        /// <summary>Seven-day gifts, sign-ins and other once-only claims already taken.</summary>
        public HashSet<string> Claimed = new HashSet<string>();
        /// <summary>Server time the online gift waited for started counting, and its index.</summary>
        public int OnlineGiftTime;
        public int OnlineGiftIndex;
        /// <summary>Courage sea restarts bought (each costs double the one before).</summary>
        public int CourageBuyRestarts;
        /// <summary>Server time each cooldown (EPlayerTime) ends at.</summary>
        public int[] DownTime = new int[(int)EPlayerTime.EPlayerTime_Max];
        /// <summary>The black markets' goods by market type (EHeiShiType).</summary>
        public Dictionary<int, MarketState> Markets = new Dictionary<int, MarketState>();
        /// <summary>Player variables (IcPlayer.GetPlayerVar); the diamonds last sent, the day the spending counts for.</summary>
        public int[] Vars = new int[48];
        public int VipMoneySent;
        public int SpendingDay;
        /// <summary>The surprise event: the huodong_jiaona row drawn (-1 none) and 0 / 1 drawn / 2 taken.</summary>
        public int SurpriseRow = -1;
        public int SurpriseState;
        /// <summary>The daily activity: the day it counts for, today's count per kind (EHuoYueType) and points.</summary>
        public int HuoYueDay;
        public Dictionary<int, int> HuoYue = new Dictionary<int, int>();
        public int HuoYuePoints;
        /// <summary>Dungeon, chapter chest and task state.</summary>
        public DungeonState Dungeon = new DungeonState();

        /// <summary>The id the scene uses for the main role's object.</summary>
        public int EntityId
        {
            get { return 1000000 + DataId; }
        }

        public int Money
        {
            get { return SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Tongban]; }
            set { SaveAttr[(int)ESaveAttrIndex.ESaveAttrIndex_Tongban] = value; }
        }

        public ItemData FindItem(int objectId)
        {
            return Items.Find(p => p.ObjectId == objectId);
        }

        public HeroData FindHero(int dataId)
        {
            return Heroes.Find(p => p.DataId == dataId);
        }

        public List<ItemData> Bag()
        {
            return Items.FindAll(p => p.HeroDataId == 0);
        }

        public List<ItemData> Worn(int heroDataId)
        {
            return Items.FindAll(p => p.HeroDataId == heroDataId);
        }

        public int CountItem(int itemId)
        {
            int n = 0;
            foreach (ItemData item in Items)
            {
                if (item.HeroDataId == 0 && item.ItemId == itemId)
                {
                    n += item.Count;
                }
            }
            return n;
        }
    }

    /// <summary>An account: password and up to three roles.</summary>
    public class Account
    {
        public const int MaxRoles = 3;

        public string Name = string.Empty;
        public string Password = string.Empty;
        public RoleData[] Roles = new RoleData[MaxRoles];
        /// <summary>Key handed out by the last login (MapNet.NewPwd); the scene login must bring it.</summary>
        public int LoginKey;
        /// <summary>False when the last login created the account: that reply carries no key.</summary>
        public bool KeySent;
        /// <summary>Role data id granted by LOGIN_IN_CHANGE_WORLD, 0 when none.</summary>
        public int PendingRoleId;
    }

    /// <summary>All accounts and roles. Lock on Sync around every read or change.</summary>
    public class AccountStore
    {
        public readonly object Sync = new object();
        readonly Dictionary<string, Account> m_accounts = new Dictionary<string, Account>();
        readonly Dictionary<int, RoleData> m_roles = new Dictionary<int, RoleData>();
        readonly Random m_random = new Random();
        int m_nextRoleId = 1;
        int m_nextHeroId = 1;
        int m_nextMailId = 1;

        public Account FindAccount(string name)
        {
            Account account;
            m_accounts.TryGetValue(name, out account);
            return account;
        }

        public Account CreateAccount(string name, string password)
        {
            Account account = new Account();
            account.Name = name;
            account.Password = password;
            m_accounts[name] = account;
            return account;
        }

        public RoleData FindRole(int dataId)
        {
            RoleData role;
            m_roles.TryGetValue(dataId, out role);
            return role;
        }

        public RoleData FindRoleByName(string name)
        {
            foreach (RoleData role in m_roles.Values)
            {
                if (string.Equals(role.Name, name, StringComparison.Ordinal))
                {
                    return role;
                }
            }
            return null;
        }

        public IEnumerable<RoleData> AllRoles()
        {
            return m_roles.Values;
        }

        public RoleData CreateRole(Account account, int slot, string name, int typeId)
        {
            RoleData role = new RoleData();
            role.DataId = m_nextRoleId++;
            role.Account = account.Name;
            role.Name = name;
            role.TypeId = typeId;
            account.Roles[slot] = role;
            m_roles[role.DataId] = role;
            return role;
        }

        public HeroData AddHero(RoleData role, int typeId, string name)
        {
            HeroData hero = new HeroData();
            hero.DataId = m_nextHeroId++;
            hero.TypeId = typeId;
            hero.Name = name;
            role.Heroes.Add(hero);
            return hero;
        }

        public MailData AddMail(RoleData role, int itemId, int count, string text)
        {
            MailData mail = new MailData();
            mail.Id = m_nextMailId++;
            mail.ItemId = itemId;
            mail.Count = count;
            mail.Text = text;
            mail.Time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            role.Mails.Add(mail);
            return mail;
        }

        public int NewKey()
        {
            return m_random.Next(1, int.MaxValue);
        }
    }
}

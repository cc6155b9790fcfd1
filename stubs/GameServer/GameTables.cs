// Stand-in of the game's servers: the few columns of the game's own data tables
// (src/Resources/otherdata/attrres/...) that the servers need to answer, read with the client's
// IcCSVFile in the same column order as the client's loaders.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    /// <summary>One item of the item tables: what the server needs to build and use it.</summary>
    public class ItemInfo
    {
        public int Id;
        public string Name = string.Empty;
        public EIsType Type;
        public int UseLevel;
        public int Capacity = 1;
        /// <summary>The sell price (sellPrice column, CIsItem.m_iSellPrice).</summary>
        public int Price;
        public int VNum0;
        public int VNum1;
        public int Attr1;
        public int Attr2;
        /// <summary>The growth per strengthen level, in hundredths, of the two values (rand1Min..rand2Max).</summary>
        public int[] Grow = new int[4];
        /// <summary>Equipment: quality (column 4) and the most inscriptions (mingKeMax).</summary>
        public int Quality;
        public int MingKeMax;

        public bool IsEquip
        {
            get { return CItemDefine.IsEquipType(Type); }
        }

        public EEquipPart Part
        {
            get { return CItemDefine.GetPartByType(Type); }
        }
    }

    /// <summary>One row of the vip shop table (otherdata/attrres/vipshop).</summary>
    public class ShopEntry
    {
        public int Index;
        public int ItemId;
        public int Num;
        public int NeedLevel;
        public EShopMoneyType MoneyType;
        public int NeedMoney;
        /// <summary>Purchases allowed (at VIP level 0) and the black market (EHeiShiType) that sells the row.</summary>
        public int Limit;
        public int Page;
    }

    /// <summary>One map of otherdata/attrres/mapsetting.</summary>
    public class MapInfo
    {
        public int Id;
        public eMapType Type;
        public eMapTypeSub Sub;
        public int DungeonId;
        public int AwardExp;
        public int AwardMoney;
        /// <summary>The map's award items (award1..award4, 0 = none).</summary>
        public int[] AwardItems;
        public int Exhaustion;
        public int BornX;
        public int BornY;
    }

    /// <summary>
    /// The tables, read once at start from a Resources folder. A missing table leaves its list empty
    /// (the servers then fall back to plain defaults and say so on the console).
    /// </summary>
    public class GameTables
    {
        public readonly Dictionary<int, ItemInfo> Items = new Dictionary<int, ItemInfo>();
        public readonly List<ShopEntry> Shop = new List<ShopEntry>();
        public readonly Dictionary<int, MapInfo> Maps = new Dictionary<int, MapInfo>();
        /// <summary>Role types of the roleinfo table whose role type is ERT_Player, in file order.</summary>
        public readonly List<int> PlayerTypes = new List<int>();
        /// <summary>Role types whose role type is EROLE_SERVANT, in file order.</summary>
        public readonly List<int> ServantTypes = new List<int>();
        public readonly Dictionary<int, string> RoleNames = new Dictionary<int, string>();
        /// <summary>The hit points of each role type (roleinfo hp).</summary>
        public readonly Dictionary<int, int> RoleHps = new Dictionary<int, int>();
        /// <summary>The ordinary and active skills of each role type (roleinfo ord1..3, act1..3).</summary>
        public readonly Dictionary<int, List<int>> RoleSkills = new Dictionary<int, List<int>>();
        /// <summary>Experience to leave each level (index 0 = level 1), from playlevelup.</summary>
        public readonly List<int> LevelExps = new List<int>();
        /// <summary>The task NPCs of the task table (otherdata/attrres/task/tasknpc): type id, map, x, z.</summary>
        public readonly List<int[]> Npcs = new List<int[]>();
        /// <summary>Enhance table: [level, enhance type] = item id, item count, value, coef.</summary>
        readonly int[,,] m_enhance = new int[MaxEnhanceLevel, (int)EEnhanceType.EEnhanceType_Max, 4];
        bool m_enhanceLoaded;
        /// <summary>Item star-up rows by [kind, level-1]: add %, three item/count pairs, money, rate.</summary>
        public readonly Dictionary<int, int[]> StarUp = new Dictionary<int, int[]>();
        /// <summary>VIP gifts by level: price, then MAX_VIP_LVLPKG award type/value pairs.</summary>
        public readonly Dictionary<int, int[]> VipGifts = new Dictionary<int, int[]>();
        /// <summary>Daily login awards by day (1-based): award type/value pairs.</summary>
        public readonly Dictionary<int, int[]> DayAwards = new Dictionary<int, int[]>();
        /// <summary>Hero decompose rows by star (0..4): money, FengMoShi, then item id and count pairs.</summary>
        public readonly List<int[]> Decompose = new List<int[]>();
        /// <summary>Continuous-buy floors in order (con_buy): floor, old price, price in diamonds, four item/count pairs.</summary>
        public readonly List<int[]> ConBuy = new List<int[]>();
        /// <summary>The fragment item of each hero type that is got by fragments (role/zhaomu).</summary>
        public readonly Dictionary<int, int> HeroDebris = new Dictionary<int, int>();
        /// <summary>Black markets by type (hs_set): refresh seconds, gold and diamond price of a refresh, goods shown, currency (CoinType).</summary>
        public readonly Dictionary<int, int[]> Markets = new Dictionary<int, int[]>();
        /// <summary>Seven-day rows as read (qiri_libao: day, four award type/value pairs, price in
        /// diamonds; qiri_qiandao: day, four pairs), and qiri_huoyue's award types and values.</summary>
        public readonly List<int[]> SevenGifts = new List<int[]>();
        public readonly List<int[]> SevenSignIns = new List<int[]>();
        public readonly List<int[]> SevenActivity = new List<int[]>();
        /// <summary>Daily spending awards (consumelibao): award type/value pairs, then the diamonds to spend.</summary>
        public readonly List<int[]> ConsumeAwards = new List<int[]>();
        /// <summary>Charge awards (rechargelibao): award type/value pairs, then the diamonds to charge.</summary>
        public readonly List<int[]> ChargeAwards = new List<int[]>();
        /// <summary>forbid_name: the patterns a name may not match (case-insensitive), as CForbidName reads them.</summary>
        public readonly List<string> ForbidNames = new List<string>();
        /// <summary>The secret realms (mijing): id, name, chapter, stars, five fight name/map pairs, two award
        /// type/value pairs, extra, boss type, description (a name reads as 0).</summary>
        public readonly List<int[]> MiJings = new List<int[]>();
        /// <summary>The plunder targets' prizes (lueduo): id, page, item, count.</summary>
        public readonly List<int[]> Plunders = new List<int[]>();
        /// <summary>The arena tower's floor prizes (pvpTowerAward): floors from, to, gold, courage, four item/count pairs,
        /// then the weekly ones.</summary>
        public readonly List<int[]> TowerAwards = new List<int[]>();
        /// <summary>The surprise event's wheel (huodong_jiaona): diamonds to hold, diamonds got, weight.</summary>
        public readonly List<int[]> Surprises = new List<int[]>();
        /// <summary>The daily activity (huoyue): kind, points a time, most times counted a day; its point
        /// boxes (huoyuebox): the points needed.</summary>
        public readonly List<int[]> HuoYueKinds = new List<int[]>();
        public readonly List<int[]> HuoYueBoxes = new List<int[]>();

        const int MaxEnhanceLevel = 100;

        /// <summary>The dungeon, chapter and task tables.</summary>
        public readonly DungeonTables Dungeons;

        readonly string m_root;

        public GameTables(string resourcesRoot)
        {
            m_root = resourcesRoot;
            Dungeons = new DungeonTables(resourcesRoot);
            // Column numbers of the client's CItemManager loaders: id, type, capacity, sell price, vnum0,
            // and for equipment the two attribute values.
            LoadItems("otherdata/attrres/item/is_weapon", 3, -1, 33, -1, -1, 14, 15);
            LoadItems("otherdata/attrres/item/is_armor", 3, -1, 33, -1, -1, 14, 15);
            LoadItems("otherdata/attrres/item/is_potion", 4, 9, 24, 8, -1, -1, -1);
            LoadItems("otherdata/attrres/item/is_stuff", 2, 13, 25, 8, 9, -1, -1);
            LoadItems("otherdata/attrres/item/is_general", 4, 12, 31, 15, 16, -1, -1);
            LoadShop();
            LoadLevels();
            LoadEnhance();
            LoadDecompose();
            LoadVipGifts();
            LoadDayAwards();
            LoadStarUp();
            LoadMaps();
            LoadRoles();
            LoadRows("otherdata/attrres/con_buy", ConBuy);
            LoadZhaoMu();
            LoadNpcs();
            LoadMarkets();
            LoadRows("otherdata/attrres/qiri_libao", SevenGifts);
            LoadRows("otherdata/attrres/qiri_qiandao", SevenSignIns);
            LoadRows("otherdata/attrres/qiri_huoyue", SevenActivity);
            LoadRows("otherdata/attrres/consumelibao", ConsumeAwards);
            LoadRows("otherdata/attrres/rechargelibao", ChargeAwards);
            LoadForbidNames();
            LoadRows("otherdata/attrres/lueduo", Plunders);
            LoadRows("otherdata/attrres/mijing", MiJings);
            LoadRows("otherdata/attrres/pvpTowerAward", TowerAwards);
            LoadRows("otherdata/attrres/item/evolutionitem", Advances);
            LoadRows("otherdata/attrres/huodong_jiaona", Surprises);
            LoadRows("otherdata/attrres/huoyue", HuoYueKinds);
            LoadRows("otherdata/attrres/huoyuebox", HuoYueBoxes);
            LoadRows("otherdata/attrres/item/polishedinfo", Polished);
            for (int i = 0; i < 4; i++)
            {
                LoadRows("otherdata/attrres/item/is_attr_" + i, ObjectAttrs);
            }
            LoadRows("otherdata/attrres/equiphole", GemHoles);
            LoadRows("otherdata/attrres/item/hecheng_probability", HeCheng);
        }

        /// <summary>Polish cost (item/polishedinfo): part, quality, chance, stone, count.</summary>
        public readonly List<int[]> Polished = new List<int[]>();
        /// <summary>Extra attributes (item/is_attr_0..3): id, level, most level, group, least and most value.</summary>
        public readonly List<int[]> ObjectAttrs = new List<int[]>();
        /// <summary>Gem sockets (equiphole): part, then needLevel, cost, equipType, needLvl for each of four.</summary>
        public readonly List<int[]> GemHoles = new List<int[]>();
        /// <summary>Synthesis chance (item/hecheng_probability): quality, percent.</summary>
        public readonly List<int[]> HeCheng = new List<int[]>();

        /// <summary>Equipment advance (item/evolutionitem): item, level, next item, material, count.</summary>
        public readonly List<int[]> Advances = new List<int[]>();

        /// <summary>The rows of a table of numbers (the count after "yinku", then one row a line).</summary>
        public void LoadRows(string path, List<int[]> rows)
        {
            IcCSVFile csv = Open(path);
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                List<string> row = Row(csv);
                int[] values = new int[row.Count];
                for (int k = 0; k < values.Length; k++)
                {
                    values[k] = Int(row, k);
                }
                rows.Add(values);
            }
        }

        void LoadNpcs()
        {
            IcCSVFile csv = Open("otherdata/attrres/task/tasknpc");
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                // CRoleManager's NPC positions: type id, map, x, z.
                List<string> row = Row(csv);
                Npcs.Add(new int[] { Int(row, 0), Int(row, 1), Int(row, 2), Int(row, 3) });
            }
        }

        void LoadMarkets()
        {
            IcCSVFile csv = Open("otherdata/attrres/hs_set");
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                // CItemManager.InitHeiShi: id, name, path, then these five.
                List<string> row = Row(csv);
                Markets[Int(row, 0)] = new int[] { Int(row, 3), Int(row, 4), Int(row, 5), Int(row, 6), Int(row, 7) };
            }
        }

        void LoadForbidNames()
        {
            string file = Path.Combine(m_root, "otherdata/attrres/forbid_name.txt");
            IcCSVFile csv = File.Exists(file) ? new IcCSVFile(File.ReadAllText(file)) : null;
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                Console.WriteLine("tables: {0} not read", file);
                return;
            }
            string pattern;
            for (int i = 0; i < count && csv.TextGetString(out pattern, IcCSVFile.NEXTLINE); i++)
            {
                ForbidNames.Add(pattern);
            }
        }

        void LoadZhaoMu()
        {
            IcCSVFile csv = Open("otherdata/attrres/role/zhaomu");
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                // CRoleManager: role type, by fragments, fragment item.
                List<string> row = Row(csv);
                if (Int(row, 1) > 0)
                {
                    HeroDebris[Int(row, 0)] = Int(row, 2);
                }
            }
        }

        public ItemInfo FindItem(int id)
        {
            ItemInfo info;
            Items.TryGetValue(id, out info);
            return info;
        }

        public ShopEntry FindShopByItem(int itemId)
        {
            foreach (ShopEntry entry in Shop)
            {
                if (entry.ItemId == itemId && entry.Page == 0)
                {
                    return entry;
                }
            }
            return null;
        }

        public MapInfo FindMap(int id)
        {
            MapInfo info;
            Maps.TryGetValue(id, out info);
            return info;
        }

        /// <summary>The first main city of the map table (0 when there is none).</summary>
        public MapInfo FindCity()
        {
            foreach (MapInfo map in Maps.Values)
            {
                if (map.Type == eMapType.MAP_TYPE_CITY)
                {
                    return map;
                }
            }
            return null;
        }

        /// <summary>The map of a dungeon id (or of a map id given as such).</summary>
        public MapInfo FindDungeonMap(int dungeonId)
        {
            foreach (MapInfo map in Maps.Values)
            {
                if (map.DungeonId == dungeonId && dungeonId != 0)
                {
                    return map;
                }
            }
            return FindMap(dungeonId);
        }

        public IcCSVFile Open(string path)
        {
            string file = Path.Combine(m_root, path + ".txt");
            if (!File.Exists(file))
            {
                Console.WriteLine("tables: {0} not found", file);
                return null;
            }
            IcCSVFile csv = new IcCSVFile(File.ReadAllText(file));
            if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
            {
                Console.WriteLine("tables: {0} has no yinku line", file);
                return null;
            }
            return csv;
        }

        /// <summary>The rows of a table as numbers past the key in column 0, by that key (none when the table is missing).</summary>
        public Dictionary<int, int[]> IntRows(string path)
        {
            Dictionary<int, int[]> rows = new Dictionary<int, int[]>();
            IcCSVFile csv = Open(path);
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return rows;
            }
            for (int i = 0; i < count; i++)
            {
                List<string> row = Row(csv);
                int[] values = new int[Math.Max(0, row.Count - 1)];
                for (int k = 0; k < values.Length; k++)
                {
                    values[k] = Int(row, 1 + k);
                }
                rows[Int(row, 0)] = values;
            }
            return rows;
        }

        /// <summary>Reads the words of the current row (the cursor moves to the next row).</summary>
        static List<string> Row(IcCSVFile csv)
        {
            List<string> words = new List<string>();
            string word;
            while (csv.TextGetString(out word, IcCSVFile.NEXTWORD))
            {
                words.Add(word);
            }
            csv.NextLine();
            return words;
        }

        static int Int(List<string> row, int col)
        {
            int value;
            if (col < 0 || col >= row.Count || !int.TryParse(row[col], out value))
            {
                return 0;
            }
            return value;
        }

        void LoadItems(string path, int typeCol, int capCol, int priceCol, int vnumCol, int vnum1Col, int attr1Col, int attr2Col)
        {
            IcCSVFile csv = Open(path);
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                List<string> row = Row(csv);
                if (row.Count <= typeCol)
                {
                    break;
                }
                ItemInfo info = new ItemInfo();
                info.Id = (short)Int(row, 0);
                info.Name = row[1];
                info.Type = (EIsType)Int(row, typeCol);
                info.UseLevel = Int(row, 2);
                info.Capacity = capCol >= 0 ? Math.Max(1, Int(row, capCol)) : 1;
                info.Price = Int(row, priceCol);
                info.VNum0 = Int(row, vnumCol);
                info.VNum1 = Int(row, vnum1Col);
                info.Attr1 = Int(row, attr1Col);
                info.Attr2 = Int(row, attr2Col);
                if (attr2Col >= 0)
                {
                    info.Quality = Int(row, 4);
                    info.MingKeMax = Math.Abs(Int(row, 29));
                }
                for (int k = 0; attr2Col >= 0 && k < info.Grow.Length; k++)
                {
                    info.Grow[k] = Int(row, attr2Col + 1 + k);
                }
                Items[info.Id] = info;
            }
        }

        /// <summary>Experience to leave a level (a plain 100 x level when the table is missing).</summary>
        public int LevelExp(int level)
        {
            if (level >= 1 && level <= LevelExps.Count)
            {
                return LevelExps[level - 1];
            }
            return 100 * Math.Max(1, level);
        }

        /// <summary>
        /// Money, material and material count to raise an item from level by levels, as
        /// CItemManager.GetStrengthNeed adds them up from the enhance table.
        /// </summary>
        public int StrengthNeed(ItemInfo item, int level, int levels, out int matId, out int matNum)
        {
            matId = 0;
            matNum = 0;
            CIsItem probe = new CIsItem();
            probe.m_eType = item.Type;
            int type = (int)probe.GetEnhanceType();
            if (!m_enhanceLoaded || type < 0 || type >= (int)EEnhanceType.EEnhanceType_Max)
            {
                return 0;
            }
            int money = 0;
            for (int i = level; i < level + levels && i < MaxEnhanceLevel; i++)
            {
                if (m_enhance[i, type, 3] > 0)
                {
                    money += (i + 1) * m_enhance[i, type, 3];
                }
                matId = m_enhance[i, type, 0];
                if (matId > 0 && m_enhance[i, type, 1] > 0)
                {
                    matNum += m_enhance[i, type, 1];
                }
            }
            return money;
        }

        void LoadLevels()
        {
            IcCSVFile csv = Open("otherdata/attrres/playlevelup");
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                List<string> row = Row(csv);
                if (row.Count < 2)
                {
                    break;
                }
                LevelExps.Add(Math.Max(1, Int(row, 1)));
            }
        }

        void LoadEnhance()
        {
            IcCSVFile csv = Open("otherdata/attrres/item/enhanceinfo");
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return;
            }
            for (int i = 0; i < count && i < MaxEnhanceLevel; i++)
            {
                // Level, then per enhance type: item id, item count, value, coef, luck.
                List<string> row = Row(csv);
                for (int type = 0; type < (int)EEnhanceType.EEnhanceType_Max; type++)
                {
                    for (int k = 0; k < 4; k++)
                    {
                        m_enhance[i, type, k] = Int(row, 1 + type * 5 + k);
                    }
                }
            }
            m_enhanceLoaded = true;
        }

        void LoadDecompose()
        {
            IcCSVFile csv = Open("otherdata/attrres/roleDecompose");
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return;
            }
            for (int i = 0; i < count && i < stDecomposeInfo.Max; i++)
            {
                // CRoleManager.LoadRoleDecompose: star, money, FengMoShi, three item id/count pairs.
                List<string> row = Row(csv);
                int[] values = new int[2 + 2 * stDecomposeInfo.Need_Max];
                for (int k = 0; k < values.Length; k++)
                {
                    values[k] = Int(row, 1 + k);
                }
                Decompose.Add(values);
            }
        }

        void LoadVipGifts()
        {
            IcCSVFile csv = Open("otherdata/attrres/vipaward");
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                // CItemManager.InitVipLvlPkg: level, price, (type, value) pairs, original price.
                List<string> row = Row(csv);
                int[] values = new int[1 + 2 * GameDefine.MAX_VIP_LVLPKG];
                for (int k = 0; k < values.Length; k++)
                {
                    values[k] = Int(row, 1 + k);
                }
                VipGifts[Int(row, 0)] = values;
            }
        }

        void LoadDayAwards()
        {
            IcCSVFile csv = Open("otherdata/attrres/dayaward");
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                // CItemManager's daily award loader: day, then (type, value) pairs.
                List<string> row = Row(csv);
                int[] values = new int[2 * (int)AWARD_NUM.MAX_AWARD_NUM];
                for (int k = 0; k < values.Length; k++)
                {
                    values[k] = Int(row, 1 + k);
                }
                DayAwards[Int(row, 0)] = values;
            }
        }

        /// <summary>The star-up row of an item kind and the star level reached (1-based), or null.</summary>
        public int[] FindStarUp(EStarUpType kind, int level)
        {
            int[] row;
            StarUp.TryGetValue((int)kind * 1000 + level, out row);
            return row;
        }

        void LoadStarUp()
        {
            IcCSVFile csv = Open("otherdata/attrres/item/starupitem");
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                // CItemManager's star-up loader: kind, level, add %, three item/count pairs,
                // money, success rate.
                List<string> row = Row(csv);
                int[] values = new int[3 + 2 * GameDefine.MAX_STAR_NEED];
                for (int k = 0; k < values.Length; k++)
                {
                    values[k] = Int(row, 2 + k);
                }
                StarUp[Int(row, 0) * 1000 + Int(row, 1)] = values;
            }
        }

        void LoadShop()
        {
            IcCSVFile csv = Open("otherdata/attrres/vipshop");
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                List<string> row = Row(csv);
                if (row.Count < 8 || Int(row, 0) == 0)
                {
                    continue;
                }
                ShopEntry entry = new ShopEntry();
                entry.Index = Int(row, 1);
                entry.ItemId = Int(row, 2);
                entry.Num = Int(row, 3);
                entry.NeedLevel = Int(row, 5);
                entry.MoneyType = (EShopMoneyType)Int(row, 6);
                entry.NeedMoney = Int(row, 7);
                entry.Limit = Int(row, 9);
                entry.Page = Int(row, 28);
                Shop.Add(entry);
            }
        }

        void LoadMaps()
        {
            IcCSVFile csv = Open("otherdata/attrres/mapsetting");
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                List<string> row = Row(csv);
                if (row.Count < 5)
                {
                    break;
                }
                // Columns as IcSceneManager.LoadMapSettings reads them: id, name, type, sub type,
                // dungeon id, difficulty, state, display, weather, path, streamed path, file,
                // music, the award items, then level, fight, exhaustion, time, number, exp, money,
                // random type and count, description, account flag, born x and y.
                MapInfo map = new MapInfo();
                map.Id = Int(row, 0);
                map.Type = (eMapType)Int(row, 2);
                map.Sub = (eMapTypeSub)Int(row, 3);
                map.DungeonId = Int(row, 4);
                int award = 13 + new IcMapSetting().m_awardItemId.Length;
                map.AwardItems = new int[award - 13];
                for (int k = 0; k < map.AwardItems.Length; k++)
                {
                    map.AwardItems[k] = Int(row, 13 + k);
                }
                map.Exhaustion = Int(row, award + 2);
                map.AwardExp = Int(row, award + 5);
                map.AwardMoney = Int(row, award + 6);
                map.BornX = Int(row, award + 11);
                map.BornY = Int(row, award + 12);
                Maps[map.Id] = map;
            }
        }

        void LoadRoles()
        {
            IcCSVFile csv = Open("otherdata/attrres/roleinfo");
            int count;
            if (csv == null || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return;
            }
            for (int i = 0; i < count; i++)
            {
                // IcRoleInfo.Load: name, type id, attack, beaten and move model, role type.
                List<string> row = Row(csv);
                if (row.Count < 6)
                {
                    break;
                }
                int typeId = Int(row, 1);
                ERoleType roleType = (ERoleType)Int(row, 5);
                RoleNames[typeId] = row[0];
                RoleHps[typeId] = Int(row, 12);
                List<int> skills = new List<int>();
                for (int col = 38; col < 44; col++)
                {
                    if (Int(row, col) > 0)
                    {
                        skills.Add(Int(row, col));
                    }
                }
                RoleSkills[typeId] = skills;
                if (roleType == ERoleType.EROLE_PLAYER)
                {
                    PlayerTypes.Add(typeId);
                }
                else if (roleType == ERoleType.EROLE_SERVANT)
                {
                    ServantTypes.Add(typeId);
                }
            }
        }
    }
}

// Stand-in of the game's scene server: a role's power as the client counts it (IcPlayer.GetAllZhanLi,
// CBaseCreature.GetZhanLi), for the boards and looks: per hero of the formation, each attribute
// above 0 times its zhanli weight / 10 (truncated per attribute), plus each skill's zhanLi times its
// level. The attributes are built in the client's steps from the same tables: the hero type's
// roleinfo row (IcRoleInfo.Load), the level rows with growth, quality, hidden coefficient, favor and
// soul affects (CountAttr), the worn items' two values and set bonuses (PetAttachItem), the gems
// (ReadServantGemSlotInfo), then the star and favor values the server sends after the hero.
// Assistants' shares (AttachOrDetachServant) are not counted.
using System.Collections.Generic;

namespace GameServer
{
    public partial class SceneServer
    {
        /// <summary>roleinfo columns and the attribute each goes to (IcRoleInfo.Load).</summary>
        static readonly int[,] RoleInfoAttrs =
        {
            { 11, 22 }, { 12, 14 }, { 12, 1 }, { 13, 15 }, { 14, 20 }, { 15, 21 }, { 17, 4 }, { 18, 5 },
            { 19, 2 }, { 20, 3 }, { 22, 40 }, { 23, 41 }, { 24, 34 }, { 26, 17 }, { 27, 18 }, { 28, 16 },
            { 29, 31 }, { 30, 32 }, { 31, 30 }, { 32, 38 }, { 33, 43 }, { 35, 39 }, { 62, 27 }, { 81, 37 }, { 85, 29 },
        };

        /// <summary>The tables by their first column (roleinfo by type id; affects by metier * 1000 + level).</summary>
        Dictionary<string, Dictionary<int, int[]>> m_powerTables;

        Dictionary<int, int[]> PowerTable(string path, int keyCol, bool withLevel)
        {
            m_powerTables = m_powerTables ?? new Dictionary<string, Dictionary<int, int[]>>();
            Dictionary<int, int[]> table;
            if (!m_powerTables.TryGetValue(path, out table))
            {
                List<int[]> rows = new List<int[]>();
                m_tables.LoadRows("otherdata/attrres/" + path, rows);
                table = new Dictionary<int, int[]>();
                foreach (int[] row in rows)
                {
                    if (row.Length > keyCol + 1)
                    {
                        table[withLevel ? row[0] * 1000 + row[1] : row[keyCol]] = row;
                    }
                }
                m_powerTables[path] = table;
            }
            return table;
        }

        static int Col(int[] row, int col)
        {
            return row != null && col < row.Length ? row[col] : 0;
        }

        /// <summary>The power of the role's formation, as the city shows it.</summary>
        public int FightPower(RoleData role)
        {
            int power = 0;
            foreach (HeroData hero in role.Heroes)
            {
                if (hero.ZhenIndex >= (int)eFormationPos.FRIEND_FIRST && hero.ZhenIndex < (int)eFormationPos.FRIEND_FIRST + CFormation.MAX_POS_NUM)
                {
                    power += HeroPower(role, hero);
                }
            }
            return power;
        }

        public int HeroPower(RoleData role, HeroData hero)
        {
            int skills;
            int[] values = HeroValues(role, hero, out skills);
            int[] weights = PowerWeights();
            int power = skills;
            for (int i = 0; values != null && i < values.Length; i++)
            {
                if (values[i] > 0)
                {
                    power += values[i] * weights[i] / CRoleDefine.ZHANLI_FACTOR;
                }
            }
            return power;
        }

        /// <summary>The hero's attributes as the client has them (GetValidAttr), and its skills' power; null for an unknown type.</summary>
        public int[] HeroValues(RoleData role, HeroData hero, out int skills)
        {
            skills = 0;
            int[] attr = new int[(int)IPD.ATTR_MAX];
            int[] tmp = new int[(int)IPD.ATTR_MAX];
            int[] type = Find(PowerTable("roleinfo", 1, false), hero.TypeId);
            if (type == null)
            {
                return null;
            }
            for (int i = 0; i < RoleInfoAttrs.GetLength(0); i++)
            {
                attr[RoleInfoAttrs[i, 1]] = Col(type, RoleInfoAttrs[i, 0]);
            }
            attr[19] = Col(type, 21) * 2;
            tmp[19] = Col(type, 89);
            attr[24] = Col(type, 5) >= (int)ERoleType.EROLE_MONSTER ? 3 : 1;
            attr[26] = Col(type, 7);
            if (Col(type, 5) >= (int)ERoleType.EROLE_BOSS)
            {
                attr[23] = Col(type, 25);
            }

            // ReadServantAddInfo's values, then CountAttr.
            attr[(int)IPD.LEVEL] = hero.Level;
            attr[(int)IPD.FORCE] = 0;
            attr[(int)IPD.QUALITY] = hero.Quality;
            attr[(int)IPD.FASTANESS] = 0;
            attr[(int)IPD.FAVOR] = hero.FavorLvl;
            attr[(int)IPD.GAS] = 0;
            attr[(int)IPD.ZHUHUN] = hero.ZhuHun;
            CountPowerAttr(attr, tmp, Col(type, 34));

            GiveTypeSkills(hero);
            foreach (int[] skill in hero.Skills)
            {
                int[] row = Find(PowerTable("skill", 0, false), skill[0]);
                if (row != null && skill[1] >= 0)
                {
                    int levels = Col(row, 41);
                    skills += Col(row, 24) * (levels > 0 ? System.Math.Min(skill[1], levels) : skill[1]);
                }
            }

            // The worn items (PetAttachItem): the two values, then each set's bonus by its pieces.
            List<ItemData> worn = role.Worn(hero.DataId);
            Dictionary<int, int> sets = new Dictionary<int, int>();
            for (int part = 0; part < (int)EEquipPart.EEP_Max; part++)
            {
                ItemData item = worn.Find(p => (int)PartOf(p) == part);
                int[] row = item != null ? EquipRow(item.ItemId) : null;
                if (row == null)
                {
                    continue;
                }
                tmp[Col(row, 12)] += item.Attr[2];
                tmp[Col(row, 13)] += item.Attr[3];
                if (Find(PowerTable("item/taozhuang", 0, false), Col(row, 20)) != null)
                {
                    int pieces;
                    sets.TryGetValue(Col(row, 20), out pieces);
                    sets[Col(row, 20)] = pieces + 1;
                }
            }
            foreach (KeyValuePair<int, int> set in sets)
            {
                int[] row = Find(PowerTable("item/taozhuang", 0, false), set.Key);
                for (int i = 0; i < System.Math.Min(set.Value - 1, 3); i++)
                {
                    int[] bonus = ObjectAttr(Col(row, 5 + i));
                    if (bonus == null)
                    {
                        break;
                    }
                    AddTmp(tmp, Col(bonus, 7), Col(bonus, 4), 20, 21);
                }
            }
            foreach (int gemId in hero.Gems)
            {
                int[] gem = gemId > 0 ? Find(PowerTable("item/is_stuff", 0, false), gemId) : null;
                if (gem != null)
                {
                    AddTmp(tmp, Col(gem, 9), Col(gem, 10), (int)IPD.ATTACK, (int)IPD.RANGE_ATTACK);
                }
            }
            attr[(int)IPD.HP] = attr[(int)IPD.MAX_HP] + tmp[(int)IPD.MAX_HP];

            // What SendHero sends after the hero.
            if (hero.Star > 0)
            {
                attr[(int)IPD.POWER] = hero.Star;
            }
            if (hero.Favor > 0 || hero.FavorLvl > 0)
            {
                attr[(int)IPD.FAMILARITY_LVL] = hero.FavorLvl;
                attr[(int)IPD.FAMILARITY] = hero.Favor;
            }

            for (int i = 0; i < attr.Length; i++)
            {
                attr[i] += tmp[i];
            }
            return attr;
        }

        /// <summary>CBaseCreature.CountAttr: level row, growth, quality, hidden coefficient, favor and soul affects.</summary>
        void CountPowerAttr(int[] attr, int[] tmp, int hiddenCoef)
        {
            int metier = attr[(int)IPD.METIER] - 1;
            int level = attr[(int)IPD.LEVEL] - 1;
            if (metier < 0 || metier >= 3 || level < 0 || level >= 90)
            {
                return;
            }
            Dictionary<int, int[]> levels = PowerTable("RoleUp_" + (metier + 1), 0, false);
            int fastaness = System.Math.Max(0, attr[(int)IPD.FASTANESS]);
            int fastCoeff = 100 + (fastaness + 3) * fastaness * 10;
            float qualityCoeff = CRoleManager.GetQualityAddCoef(attr[(int)IPD.QUALITY]);
            for (int i = 0; i < CRoleDefine.IPD_AUGM_NUM; i++)
            {
                int index = CRoleDefine.g_iCountAttrIndex[i];
                attr[index] = Col(Find(levels, level + 1), 1 + i) * fastCoeff / 100;
                attr[index] += (int)(Col(Find(levels, 30), 1 + i) * qualityCoeff / 100);
                if (hiddenCoef != CRoleDefine.HIDDEN_COEFFICIENT)
                {
                    attr[index] += attr[index] * (hiddenCoef - CRoleDefine.HIDDEN_COEFFICIENT) / CRoleDefine.FACTOR;
                }
            }
            attr[(int)IPD.RANGE_ATTACK] = attr[(int)IPD.ATTACK];
            int[] augment = new int[4];
            int[][] affects =
            {
                attr[(int)IPD.FAVOR] > 0 ? Find(PowerTable("favoraffect", 0, true), (metier + 1) * 1000 + attr[(int)IPD.FAVOR]) : null,
                attr[(int)IPD.ZHUHUN] > 0 ? Find(PowerTable("zhuhunaffect", 0, true), (metier + 1) * 1000 + attr[(int)IPD.ZHUHUN]) : null,
            };
            foreach (int[] affect in affects)
            {
                for (int i = 0; affect != null && i < augment.Length; i++)
                {
                    augment[i] += Col(affect, 2 + i);
                }
            }
            attr[(int)IPD.ATTACK] += augment[1];
            attr[(int)IPD.RANGE_ATTACK] += augment[1];
            attr[(int)IPD.DEFENCE] += augment[2];
            attr[(int)IPD.M_DEFENCE] += augment[3];
            attr[(int)IPD.MAX_HP] += augment[0];
        }

        /// <summary>Adds to an attribute; one of a pair (defence and magic defence, or attack and range attack) adds to both.</summary>
        static void AddTmp(int[] tmp, int index, int value, int pairA, int pairB)
        {
            if (index == pairA || index == pairB)
            {
                tmp[pairA] += value;
                tmp[pairB] += value;
            }
            else if (index >= 0 && index < tmp.Length)
            {
                tmp[index] += value;
            }
        }

        int[] EquipRow(int itemId)
        {
            return Find(PowerTable("item/is_weapon", 0, false), itemId) ?? Find(PowerTable("item/is_armor", 0, false), itemId);
        }

        /// <summary>An extra attribute's row (item/is_attr_0..3): id, level, most, group, min, max, name, attribute.</summary>
        int[] ObjectAttr(int id)
        {
            for (int i = 0; i < 4 && id > 0; i++)
            {
                int[] row = Find(PowerTable("item/is_attr_" + i, 0, false), id);
                if (row != null)
                {
                    return row;
                }
            }
            return null;
        }

        int[] m_powerWeights;

        int[] PowerWeights()
        {
            if (m_powerWeights != null)
            {
                return m_powerWeights;
            }
            int[] weights = new int[(int)IPD.ATTR_MAX];
            foreach (KeyValuePair<int, int[]> row in PowerTable("zhanli", 0, false))
            {
                if (row.Key >= 0 && row.Key < weights.Length)
                {
                    weights[row.Key] = Col(row.Value, 1);
                }
            }
            m_powerWeights = weights;
            return weights;
        }

        static int[] Find(Dictionary<int, int[]> table, int key)
        {
            int[] row;
            return table.TryGetValue(key, out row) ? row : null;
        }
    }
}

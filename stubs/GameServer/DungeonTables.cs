// Stand-in of the game's servers: the columns of the game's tables that the dungeon, world map and
// task answers need (maps, the monsters placed on each dungeon, chapters and their chests, tasks),
// read with the client's IcCSVFile in the client loaders' column order.
using System;
using System.Collections.Generic;
using System.IO;

namespace GameServer
{
    /// <summary>One enemy placed on a dungeon (otherdata/attrres/mapmonster).</summary>
    public class MapMonster
    {
        public int Handle;
        public int TypeId;
        public int X;
        public int Z;
        /// <summary>The fight ends with this one's death.</summary>
        public bool End;
    }

    /// <summary>One task of otherdata/attrres/task/task.</summary>
    public class TaskInfo
    {
        public const int MaxGoals = 3;

        public int Id;
        public int Category;
        public int Level;
        public int AwardExp;
        public int[] Target = new int[MaxGoals];
        public int[] Num = new int[MaxGoals];
    }

    /// <summary>One chest of a chapter: money, diamonds and up to four items.</summary>
    public class ChapterChest
    {
        public int Money;
        public int VipMoney;
        public List<int[]> Items = new List<int[]>();
    }

    public class DungeonTables
    {
        /// <summary>Map id -> the level a player needs to enter it.</summary>
        public readonly Dictionary<int, int> IntoLevels = new Dictionary<int, int>();
        public readonly Dictionary<int, List<MapMonster>> Monsters = new Dictionary<int, List<MapMonster>>();
        /// <summary>Chapter id -> its stage map ids (normal stages first, then hard).</summary>
        public readonly Dictionary<int, List<int>> Chapters = new Dictionary<int, List<int>>();
        public readonly Dictionary<int, ChapterChest[]> Chests = new Dictionary<int, ChapterChest[]>();
        public readonly SortedDictionary<int, TaskInfo> Tasks = new SortedDictionary<int, TaskInfo>();

        readonly string m_root;

        public DungeonTables(string resourcesRoot)
        {
            m_root = resourcesRoot;
            LoadIntoLevels();
            LoadMonsters();
            LoadChapters();
            LoadChests();
            LoadTasks();
        }

        public List<MapMonster> FindMonsters(int mapId)
        {
            List<MapMonster> list;
            return Monsters.TryGetValue(mapId, out list) ? list : new List<MapMonster>();
        }

        public TaskInfo FindTask(int id)
        {
            TaskInfo task;
            Tasks.TryGetValue(id, out task);
            return task;
        }

        public int IntoLevel(int mapId)
        {
            int level;
            return IntoLevels.TryGetValue(mapId, out level) ? level : 0;
        }

        List<List<string>> Rows(string path)
        {
            List<List<string>> rows = new List<List<string>>();
            string file = Path.Combine(m_root, path + ".txt");
            if (!File.Exists(file))
            {
                Console.WriteLine("tables: {0} not found", file);
                return rows;
            }
            IcCSVFile csv = new IcCSVFile(File.ReadAllText(file));
            int count;
            if (!csv.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD) || !csv.TextGetInt(out count, IcCSVFile.NEXTLINE))
            {
                return rows;
            }
            for (int i = 0; i < count; i++)
            {
                List<string> row = new List<string>();
                string word;
                while (csv.TextGetString(out word, IcCSVFile.NEXTWORD))
                {
                    row.Add(word);
                }
                csv.NextLine();
                if (row.Count == 0)
                {
                    break;
                }
                rows.Add(row);
            }
            return rows;
        }

        static int Int(List<string> row, int col)
        {
            int value;
            return col >= 0 && col < row.Count && int.TryParse(row[col], out value) ? value : 0;
        }

        /// <summary>IcSceneManager.LoadMapSettings: the level is column 17 (after the four awards).</summary>
        void LoadIntoLevels()
        {
            foreach (List<string> row in Rows("otherdata/attrres/mapsetting"))
            {
                IntoLevels[Int(row, 0)] = Int(row, 17);
            }
        }

        void LoadMonsters()
        {
            foreach (List<string> row in Rows("otherdata/attrres/mapmonster"))
            {
                MapMonster monster = new MapMonster();
                monster.Handle = Int(row, 1);
                monster.TypeId = Int(row, 2);
                monster.X = Int(row, 3);
                monster.Z = Int(row, 4);
                monster.End = Int(row, 5) != 0;
                int mapId = Int(row, 0);
                if (!Monsters.ContainsKey(mapId))
                {
                    Monsters[mapId] = new List<MapMonster>();
                }
                Monsters[mapId].Add(monster);
            }
        }

        /// <summary>IcWorldMap.LoadLands: id, name, icon, node count, nodes.</summary>
        void LoadChapters()
        {
            foreach (List<string> row in Rows("otherdata/attrres/worldmap"))
            {
                List<int> nodes = new List<int>();
                for (int i = 0; i < Int(row, 3); i++)
                {
                    nodes.Add(Int(row, 4 + i));
                }
                Chapters[Int(row, 0)] = nodes;
            }
        }

        /// <summary>IcWorldMap.LoadChapterAwards: land id, then per chest money, diamonds, four item pairs.</summary>
        void LoadChests()
        {
            foreach (List<string> row in Rows("otherdata/attrres/chapteraward"))
            {
                ChapterChest[] chests = new ChapterChest[IcWorldMap.BAO_XIANG_COUNT];
                int col = 1;
                for (int i = 0; i < chests.Length; i++)
                {
                    ChapterChest chest = new ChapterChest();
                    chest.Money = Int(row, col++);
                    chest.VipMoney = Int(row, col++);
                    for (int k = 0; k < IcWorldMap.AWARD_COUNT; k++)
                    {
                        int item = Int(row, col++);
                        int num = Int(row, col++);
                        if (item > 0 && num > 0)
                        {
                            chest.Items.Add(new int[] { item, num });
                        }
                    }
                    chests[i] = chest;
                }
                Chests[Int(row, 0)] = chests;
            }
        }

        /// <summary>IcTaskManager.LoadTasks: id, name, category, type, line, level, npcs, map, x, y, exp, goals.</summary>
        void LoadTasks()
        {
            foreach (List<string> row in Rows("otherdata/attrres/task/task"))
            {
                TaskInfo task = new TaskInfo();
                task.Id = Int(row, 0);
                task.Category = Int(row, 2);
                task.Level = Int(row, 5);
                task.AwardExp = Int(row, 11);
                for (int i = 0; i < TaskInfo.MaxGoals; i++)
                {
                    task.Target[i] = Int(row, 12 + i * 2);
                    task.Num[i] = Int(row, 13 + i * 2);
                }
                Tasks[task.Id] = task;
            }
        }
    }
}

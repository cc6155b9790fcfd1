// Stand-in of the game's servers: what a role's dungeons, chapters and tasks keep between requests
// (in memory, like the rest of AccountState).
using System.Collections.Generic;

namespace GameServer
{
    /// <summary>One taken task: the counts of its goals, and whether they are all reached.</summary>
    public class TakenTask
    {
        public int Id;
        public bool Daily;
        public bool Finished;
        public int[] Count = new int[TaskInfo.MaxGoals];
    }

    public class DungeonState
    {
        /// <summary>The dungeon the role entered and has not settled or left (0 = none).</summary>
        public int MapId;
        /// <summary>The dungeon was settled (its award paid) since it was entered.</summary>
        public bool Settled;
        /// <summary>The role's heroes have all fallen in the dungeon and wait to be revived.</summary>
        public bool Fallen;
        /// <summary>The cards dealt at a courage-sea stage's clear (item id, number; 4 of them) until one is drawn.</summary>
        public int[] Cards;
        /// <summary>One of the cards was drawn.</summary>
        public bool CardDrawn;
        /// <summary>Chapter chests taken: chapter id -> bits (1 &lt;&lt; chest).</summary>
        public Dictionary<int, int> Chests = new Dictionary<int, int>();
        public Dictionary<int, TakenTask> Tasks = new Dictionary<int, TakenTask>();
        /// <summary>Tasks handed in.</summary>
        public HashSet<int> TasksDone = new HashSet<int>();
    }
}

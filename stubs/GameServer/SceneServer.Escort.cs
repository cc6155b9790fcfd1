// Stand-in of the game's scene server: the escort (maps of sub type eMapTypeSub_Escort) and the
// demon king's treasure hunt (eMapTypeSub_Box), entered from the activity copies tab. Each has its
// tries of the day in a digit of the day counters (EPlayerDayEx_Get, digits 1 and 8, as
// IcActivityPanelManager reads them with GetDoEven(9, 1) and GetDoEven(9, 8)); entering takes one.
namespace GameServer
{
    public partial class SceneServer
    {
        public const int EscortTries = 3;
        public const int TreasureTries = 3;
        const int EscortDigit = 1;
        const int TreasureDigit = 8;

        /// <summary>The digit of the day counters that holds the tries of the map's kind, else -1.</summary>
        static int DayTriesDigit(MapInfo map)
        {
            if (map.Sub == eMapTypeSub.eMapTypeSub_Escort)
            {
                return EscortDigit;
            }
            return map.Sub == eMapTypeSub.eMapTypeSub_Box ? TreasureDigit : -1;
        }

        /// <summary>
        /// An escort or treasure map entered: false (and the refusal sent) without a try left today,
        /// else one try is taken and sent (ESaveAttrIndex EPlayerDayEx_Get).
        /// </summary>
        bool TakeDayTry(ClientLink link, RoleData role, MapInfo map)
        {
            int digit = DayTriesDigit(map);
            if (digit < 0)
            {
                return true;
            }
            int unit = LoginServer.TriesDigit(digit);
            int save = role.SaveAttr[(int)EPlayerDayEx.EPlayerDayEx_Get];
            int tries = save / unit % 10;
            ClientLink.Log(string.Format("scene: {0} enters map {1}, {2} tries left today", role.Name, map.Id, tries));
            if (tries < 1)
            {
                DungeonMessage(link, digit == EscortDigit ? EToClientMsg.Msg_Err_NoHuSong : EToClientMsg.Msg_Err_DayNoNum);
                return false;
            }
            SetSave(role, (ESaveAttrIndex)EPlayerDayEx.EPlayerDayEx_Get, save - unit);
            return true;
        }

        /// <summary>
        /// The escort's Go (IcFightUIMessage.OnClickGoTo, from level 40) reports its boss killed with
        /// no stars: on an escort map the kill of its last enemy settles the escort.
        /// </summary>
        bool IsEscortSkip(MapInfo map, int typeId)
        {
            return map != null && map.Sub == eMapTypeSub.eMapTypeSub_Escort
                && m_tables.Dungeons.FindMonsters(map.Id).Exists(p => p.End && p.TypeId == typeId);
        }

        /// <summary>The tries of a new role's day.</summary>
        static int FirstDayTries()
        {
            return EscortTries * LoginServer.TriesDigit(EscortDigit) + TreasureTries * LoginServer.TriesDigit(TreasureDigit);
        }
    }
}

/// <summary>Sub kind of a dungeon map.</summary>
public enum eMapTypeSub
{
    /// <summary>
    /// Values are implicit and count up from 0 in order, so eMapTypeSub_Dungeon is 0 and
    /// eMapTypeSub_Born is 15.
    /// </summary>
    eMapTypeSub_Dungeon,
    eMapTypeSub_Boss,
    eMapTypeSub_Box,
    eMapTypeSub_Guild,
    eMapTypeSub_SkillShow,
    eMapTypeSub_FuMuo,
    eMapTypeSub_ShiLian,
    eMapTypeSub_YuanZheng,
    eMapTypeSub_Challenge,
    eMapTypeSub_CourageSea,
    /// <summary>
    /// Takes the next value, 10, though its name has no eMapTypeSub_ prefix.
    /// </summary>
    MapSub_WorldBoss,
    eMapTypeSub_Arena,
    eMapTypeSub_ArenaTower,
    eMapTypeSub_Lou,
    eMapTypeSub_Escort,
    eMapTypeSub_Born,
}

/// <summary>
/// Sub ids of ENetModule.ENetModule_Main_Guild, the guild requests to the login server; the
/// answers come on 1103 (SMsgGuild).
/// </summary>
public enum EM_GuildSubType
{
    EM_GuildSubType_CheckName = 1,
    EM_GuildSubType_Create = 2,
    EM_GuildSubType_List = 3,
    EM_GuildSubType_MyGuild = 4,
    EM_GuildSubType_Members = 5,
    EM_GuildSubType_Join = 6,
    EM_GuildSubType_RequestList = 7,
    EM_GuildSubType_Allow = 8,
    EM_GuildSubType_Refuse = 9,
    EM_GuildSubType_Mecenary = 10,
    EM_GuildSubType_AddMecenary = 11,
    EM_GuildSubType_CityInfo = 12,
    EM_GuildSubType_CityInvite = 13,
    EM_GuildSubType_HireMecenary = 14,
    EM_GuildSubType_GetMecenary = 15,
    EM_GuildSubType_CrystalRank = 16,
}

/// <summary>Type ids of servant bots.</summary>
public enum EServantBotType
{
    ESBT_NORMAL_BEG = 9001,
    ESBT_NORMAL_END = 9999,
}

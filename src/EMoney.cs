/// <summary>Currencies as the arena awards name them (values of EAwardType).</summary>
public enum EMoney
{
    EM_MONEY_COIN = (int)EAwardType.eAward_Money,
    EM_MONEY_GOLD = (int)EAwardType.eAward_YuanBao,
}

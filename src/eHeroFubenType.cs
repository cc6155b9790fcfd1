/// <summary>Hero dungeon types; from HeroFubenType_BaojiThree on the crit bonus applies.</summary>
public enum eHeroFubenType
{
    HeroFubenType_BaojiThree = 3,
    HeroFubenType_Max = 5,
}

/// <summary>Item data indexes as the item update code names them.</summary>
public enum EItemAttribute
{
    EIA_ITEM_NUM = 0,
    EITEM_ATTR_STRENGTH = 1,
    /// <summary>Column of a skill's level table holding the hero level it needs.</summary>
    EIA_HeroLvl = 31,
}

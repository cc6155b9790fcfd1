/// <summary>Item data indexes as the advance and fuse panels name them.</summary>
public enum ICE_ATTR_TYPE
{
    ATTR_LEVEL = 1,
    ATTR_ITEM_SUCCESS = 7,
    ATTR_LEVEL_ADVANCE_COUNT = 7,
}

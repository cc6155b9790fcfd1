/// <summary>
/// Only EUseOp_BuyNaiLi is named, with the value 1.
/// </summary>
public enum EUseOpType
{
    EUseOp_BuyNaiLi = 1,
}

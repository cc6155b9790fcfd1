/// <summary>Player variable indexes as the shop names them.</summary>
public enum EActPlayerVarDef
{
    EAPV_VipMoney = (int)EVarIndex.VipMoneyVar,
}

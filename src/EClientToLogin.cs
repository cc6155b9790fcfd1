/// <summary>Sub ids of EProtoCategary.ECategary_Cstm and ECategary_Vip.</summary>
public enum EClientToLogin
{
    Client_Login_YuanZhengChou = 1,
    Client_Login_GetVipLimitShop = 2,
    Client_Login_YinKu = 3,
    Client_Login_ReActivityDailyCharge = 4,
}

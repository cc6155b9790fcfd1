/// <summary>Sub ids of the login server's team reply 2024.</summary>
public enum EL2CTeam
{
    AddMember = 1,
    DeleteTeam = 2,
    LeaveTeam = 3,
    OffLine = 4,
    UpDataRoleHP = 5,
    UpdateXY = 6,
}

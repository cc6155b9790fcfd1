/// <summary>Sub ids of the scene server's team reply 1026.</summary>
public enum ER2CTeam
{
    UpdateXY = 1,
}

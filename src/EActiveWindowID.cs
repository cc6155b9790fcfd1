/// <summary>Active window ids whose unlock level is read from the group war table.</summary>
public enum EActiveWindowID
{
    EAWID_CRYSTAL = 1,
}

/// <summary>
/// The NPC "do type" bits tested with IcRoleInfo.IsNpcDoType.
/// </summary>
public class CNPCInfo
{
    /// <summary>
    /// The NPC carries task information (its see-info holds an extra text).
    /// </summary>
    public const int TASKINFO = 1;
}

/// <summary>
/// How a role is shown: model, scales, what the head display shows, animation speed, turn times
/// and the equipment shown in each of the seven slots.
/// </summary>
public class IcRoleShowData
{
    public int id;
    public IcRoleModel model;
    public float modelScale;
    public float modelViewScale;
    public bool bShowHP;
    public bool bShowTitle;
    public bool bShowShadow;
    public int[] showEquipTable;
    public float animationSpeedRate = 1.0f;
    public float runTurnTime = 0.2f;
    public float attackTurnTime = 0.1f;
}

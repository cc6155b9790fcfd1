using UnityEngine;

/// <summary>
/// Sends a role's flying swords at its targets in one of the attack styles.
/// </summary>
public class IcEquipSwordController : MonoBehaviour
{
    public enum AttackStyle
    {
        LinearChase,
        RotateAround,
        SplitShot,
    }
}

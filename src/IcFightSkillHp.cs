using UnityEngine;

/// <summary>
/// Healing skill button of the fight screen, with its recharge time.
/// </summary>
public class IcFightSkillHp : MonoBehaviour
{
    public void InitInfo()
    {
        throw new System.NotImplementedException();
    }

    public void ResetAddHpTime()
    {
        throw new System.NotImplementedException();
    }
}

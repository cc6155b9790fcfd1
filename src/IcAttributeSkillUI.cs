using UnityEngine;

/// <summary>
/// Skill page of the attribute panel: the selected hero's skills.
/// </summary>
public class IcAttributeSkillUI : MonoBehaviour
{
    public void SetSkillInfo(CBaseCreature pRole)
    {
        throw new System.NotImplementedException();
    }
}

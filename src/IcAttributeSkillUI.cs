using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Skill page of the attribute panel: the selected hero's skills.
/// </summary>
public class IcAttributeSkillUI : MonoBehaviour
{
    [SerializeField]
    private GameObject m_list = null;

    [SerializeField]
    private GameObject m_template = null;

    public void SetSkillInfo(CBaseCreature pRole)
    {
        if (m_list == null || m_template == null)
        {
            return;
        }
        CUtil.DeleteAllChildren(m_list);
        if (pRole == null || pRole.GetRoleInfo() == null)
        {
            return;
        }
        // The role's own skill levels where it learnt them, else the level of the type's skill.
        List<CBaseSkill> skills = pRole.GetRoleInfo().GetSkillList();
        for (int i = 0; i < skills.Count; i++)
        {
            CBaseSkill pSkill = skills[i];
            CBaseSkill pOwn = pRole.GetPSkill() != null ? pRole.GetPSkill().FindSkill(pSkill.m_iTypeId) : null;
            int iLevel = pOwn != null ? pOwn.m_iLevel : pSkill.m_iLevel;
            GameObject row = CUtil.AddChild(m_list, m_template);
            SetLabel(row, "name", pSkill.m_pAttrInfo != null ? pSkill.m_pAttrInfo.m_szName : pSkill.m_iTypeId.ToString());
            SetLabel(row, "level", string.Format("Lv.{0}", iLevel));
            SetLabel(row, "info", pSkill.m_pAttrInfo != null ? pSkill.m_pAttrInfo.m_szInfo : string.Empty);
        }
    }

    private static void SetLabel(GameObject row, string strName, string strText)
    {
        GameObject child = CUtil.FindInChildren(row, strName, true);
        UILabel label = child != null ? child.GetComponent<UILabel>() : null;
        if (label != null)
        {
            label.text = strText;
        }
    }
}

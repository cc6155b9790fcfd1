using UnityEngine;

public partial class IcRole : CBaseCreature
{
    /// <summary>
    /// Move speed in units per second: the role's speed plus any extra speed.
    /// </summary>
    public float GetActualSpeed()
    {
        return GetSpeed() + m_extraSpeed;
    }

    /// <summary>
    /// Shows an item the role got by advancing (jinjie) on the model, when the role can show it.
    /// </summary>
    public void UpdataJinJieShowItem(CIsItem pItem, int iEffectLvl)
    {
        if (pItem == null || !IsCanShowItem(pItem))
        {
            return;
        }
        SetShowItemType(pItem, iEffectLvl, false);
    }

    /// <summary>
    /// Puts the role at height y where it stands.
    /// </summary>
    public void SetPositionY(float y)
    {
        Transform trans = moveTransform;
        if (trans != null)
        {
            Vector3 position = trans.position;
            position.y = y;
            trans.position = position;
        }
    }
}

using System.Collections.Generic;

/// <summary>
/// The equipment models (equip_show table): per show id the model and the effect of each
/// engraving level 0 to 3.
/// </summary>
public class IcEquipDataManage
{
    public const int EFFECT_NUM = 4;

    Dictionary<int, TEquipNode> m_oEquips = new Dictionary<int, TEquipNode>();
    Dictionary<int, int[]> m_oEffects = new Dictionary<int, int[]>();

    /// <summary>
    /// Per row: show id, model folder, model name, mount part and the four effect ids.
    /// </summary>
    public bool Initialize()
    {
        m_oEquips.Clear();
        m_oEffects.Clear();
        IcCSVFile pFile = CGameWorld.GetResources().GetCSVFile("otherdata/attrres/equip_show");
        if (pFile == null || !pFile.SkipToKeyWord("yinku", IcCSVFile.NEXTWORD))
        {
            return false;
        }
        int iCount = 0;
        if (!pFile.TextGetInt(out iCount, IcCSVFile.NEXTLINE))
        {
            return false;
        }
        for (int i = 0; i < iCount; i++)
        {
            TEquipNode pNode = new TEquipNode();
            if (!pFile.TextGetInt(out pNode.equipTypeId, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetString(out pNode.equipPath, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetString(out pNode.equipName, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            if (!pFile.TextGetInt(out pNode.equipPart, IcCSVFile.NEXTWORD))
            {
                return false;
            }
            int[] effects = new int[EFFECT_NUM];
            for (int j = 0; j < EFFECT_NUM; j++)
            {
                if (!pFile.TextGetInt(out effects[j], IcCSVFile.NEXTWORD))
                {
                    return false;
                }
            }
            m_oEquips[pNode.equipTypeId] = pNode;
            m_oEffects[pNode.equipTypeId] = effects;
            pFile.NextLine();
        }
        return true;
    }

    /// <summary>
    /// A copy of the model entry (the caller sets the part it goes on), or null.
    /// </summary>
    public TEquipNode GetEquip(int iShowType)
    {
        TEquipNode pNode = null;
        if (!m_oEquips.TryGetValue(iShowType, out pNode))
        {
            return null;
        }
        TEquipNode pCopy = new TEquipNode();
        pCopy.equipTypeId = pNode.equipTypeId;
        pCopy.equipPath = pNode.equipPath;
        pCopy.equipName = pNode.equipName;
        pCopy.equipPart = pNode.equipPart;
        return pCopy;
    }

    /// <summary>
    /// Effect of a model at an engraving level; 0 for none.
    /// </summary>
    public int GetEffect(int iShowType, int iEffectIndex)
    {
        int[] effects = null;
        if (!m_oEffects.TryGetValue(iShowType, out effects) || iEffectIndex < 0 || iEffectIndex >= effects.Length)
        {
            return 0;
        }
        return effects[iEffectIndex];
    }
}

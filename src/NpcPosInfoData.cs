using System.Collections.Generic;

/// <summary>
/// The positions of the task NPCs, keyed by NPC id.
/// </summary>
public class NpcPosInfoData
{
    private Dictionary<int, NPCPOSINFO> m_oAllPos = new Dictionary<int, NPCPOSINFO>();

    /// <summary>
    /// Adds the entry; with bReplace an entry of the same id is overwritten, otherwise the first
    /// one is kept and false is returned.
    /// </summary>
    public bool Add(NPCPOSINFO info, bool bReplace)
    {
        if (info == null)
        {
            return false;
        }

        if (m_oAllPos.ContainsKey(info.id))
        {
            if (!bReplace)
            {
                return false;
            }
            m_oAllPos[info.id] = info;
            return true;
        }

        m_oAllPos.Add(info.id, info);
        return true;
    }

    public bool Get(int id, out NPCPOSINFO info)
    {
        return m_oAllPos.TryGetValue(id, out info);
    }
}

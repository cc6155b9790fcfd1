using System.Collections.Generic;

/// <summary>
/// Orders skills by cooldown, shortest first; null entries go to the end.
/// </summary>
public class CompByCoolDown : IComparer<CBaseSkill>
{
    public int Compare(CBaseSkill x, CBaseSkill y)
    {
        if (x == null && y == null)
        {
            return 0;
        }
        if (x == null)
        {
            return 1;
        }
        if (y == null)
        {
            return -1;
        }
        return x.GetCoolDown().CompareTo(y.GetCoolDown());
    }
}

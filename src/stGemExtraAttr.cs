using System.Collections.Generic;

/// <summary>
/// Bonus for gems of at least a level in every slot: role attribute to amount.
/// </summary>
public class stGemExtraAttr
{
    public int neeedlvl;
    public Dictionary<int, int> addAttr = new Dictionary<int, int>();
}

/// <summary>
/// An effect shown once the hit counter reaches a number of hits.
/// </summary>
public struct stComboHitEffect
{
    public int hitCount;
    public int effectId;

    public stComboHitEffect(int hitCount, int effectId)
    {
        this.hitCount = hitCount;
        this.effectId = effectId;
    }
}

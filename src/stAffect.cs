/// <summary>
/// Attribute bonus of one favor or soul-casting (zhuhun) level of a metier.
/// </summary>
public class stAffect
{
    public int iMetier;
    public int iLevel;
    public int iHpAugm;
    public int iAttackAugm;
    public int iDefAugm;
    public int iMagicDefen;
    public int iEleAtt;
    public int iFireFastness;
    public int iIceFastness;
    public int iDuFastness;
    public int iLeiFastness;
}

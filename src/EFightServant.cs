/// <summary>Fighting heroes of an arena side: EFS_Minor is the second, EFS_MaxNum counts them.</summary>
public enum EFightServant
{
    EFS_Minor = 1,
    EFS_MaxNum = 3,
}

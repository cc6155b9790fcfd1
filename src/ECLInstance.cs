/// <summary>Second-level ids after ECL.ECL_Instance.</summary>
public enum ECLInstance
{
    ECLInstance_MiJing = 1,
}

/// <summary>Sub ids of ECmdSubject.ECS_Logic.</summary>
public enum ECL
{
    ECL_Instance = 1,
}

/// <summary>Result of learning a skill.</summary>
public enum eGCError
{
    egc_NULL,
    egc_SUCCESS,
}

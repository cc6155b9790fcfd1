/// <summary>Result code of a request.</summary>
public enum EResult
{
    ER_Success = 0,
}

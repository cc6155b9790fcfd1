/// <summary>
/// Status codes 0, 1, 2, 4, 16, 32 and 64; each nonzero code is a single bit, and 8 is unused.
/// </summary>
public enum EGameStatusType
{
    EGameStatusNone         = 0 ,
    EGameStatusPlay         = 1 ,
    EGameStatusLoading      = 2 ,
    EGameStatusAccountInput = 4 ,
    EGameStatusSelectRole   = 16 ,
    EGameStatusCreateRole   = 32 ,
    EGameStatusSelectServer = 64,
}

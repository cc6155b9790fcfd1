/// <summary>
/// Accumulated charge types: only 7 is named, with Max one above it at 8.
/// </summary>
public enum eAccumChargeType
{
    EAccumChargeType_7 = 7,
    EAccumChargeType_Max = 8,
}


/// <summary>
/// Gives four names fixed codes 291 to 294, so subtracting 291 maps them to 0 through 3.
/// </summary>
internal enum Crystal_Buff
{
    CB_Write = 291,
    CB_Green = 292,
    CB_Blue = 293,
    CB_Purple = 294
}

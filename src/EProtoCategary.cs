/// <summary>
/// Ids 1228 and 1229 fall between EPackStart's 1227 and GameCmd's 1230, so none of them is shared.
/// </summary>
public enum EProtoCategary
{
    ECategary_Cstm = 1228,
    ECategary_Vip = 1229,
}

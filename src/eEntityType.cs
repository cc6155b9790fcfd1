/// <summary>
/// Entity kinds; role, value 0, is the only member and the default.
/// </summary>
public enum eEntityType
{
    role,
}

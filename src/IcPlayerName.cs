/// <summary>
/// One row of the random name table: a first name and a last name a new role's name is made of.
/// </summary>
public class IcPlayerName
{
    public string firstname = string.Empty;
    public string lastname = string.Empty;
}

/// <summary>
/// Screen text kinds; the one member, Continus, takes the value 0.
/// </summary>
public enum eScreenText
{
    Continus,
}

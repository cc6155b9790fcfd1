/// <summary>
/// Names two event id values, 15 and 16, in one enum.
/// </summary>
public enum OtherEven
{
    EVEN_HLZT = 15,
    EVEN_JNSH_MP = 16,
}

/// <summary>
/// Holds a single value, Ept_vip, numbered from 1 rather than 0.
/// </summary>
public enum EPkType
{
    Ept_vip = 1,
}

/// <summary>
/// Two random item types, One and Ten, with the values 0 and 1.
/// </summary>
public enum eRandItemType
{
    ERandItemType_One,
    ERandItemType_Ten,
}

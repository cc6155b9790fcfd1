/// <summary>
/// Two eRandJiangType kinds, One and Ten, with the values 0 and 1.
/// </summary>
public enum eRandJiangType
{
    ERandJiangType_One,
    ERandJiangType_Ten,
}

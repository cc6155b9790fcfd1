/// <summary>
/// Only ETC_Roll is named, with the value 1.
/// </summary>
public enum ETaskCategory
{
    ETC_Roll = 1,
}

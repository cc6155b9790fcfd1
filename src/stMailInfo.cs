/// <summary>
/// A mail with a gift: id, the item (or award kind 10000-10003) and count, when it came and its
/// text.
/// </summary>
public class stMailInfo
{
    public int m_iId;
    public int m_iItemId;
    public int m_iItemNum;
    public int m_iTime;
    public string m_szInfo = string.Empty;

    /// <summary>
    /// Label of the mail's button: take the gift, or just read a mail without one.
    /// </summary>
    public string GetButtonString()
    {
        return Language.Get(m_iItemId != 0 ? "TextMailTake" : "TextMailRead");
    }
}

/// <summary>Task mark shown above an NPC.</summary>
public enum eIndictor
{
    None,
    Exclamation,
    Question,
    Question_Gray,
}

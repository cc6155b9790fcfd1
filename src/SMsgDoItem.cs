/// <summary>Sub ids of the scene server's reply 1048 (item actions).</summary>
public static class SMsgDoItem
{
    public const int DO_ITEM_NEW_TASK = 1;
    public const int DO_ITEM_COURAGE_KEY = 2;
    public const int DO_ITEM_GET_COMPOUND = 3;
}

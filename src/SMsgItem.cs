/// <summary>Sub ids of the scene server's reply 1010 (item updates).</summary>
public static class SMsgItem
{
    public const int ITEM_UPDATE_ALL = 0; // the full refill of CIsContainer.ReadUpdate (case 0)
    public const int ITEM_UPDATE_PUTON = 2;
    public const int ITEM_UPDATE_PET = 3;
    public const int ITEM_UPDATE_STRENGTH = 4;
    public const int ITEM_UPDATE_POLISHED = 5;
    public const int ITEM_UPDATE_MINGKE = 6;
    public const int ITEM_UPDATE_FULL_BAG = 7;
    public const int ITEM_UPDATE_NUM = 8;
    public const int ITEM_UPDATE_USE = 9;
}

/// <summary>Kind of object a slot shows.</summary>
public enum eSlotType
{
    Item,
    IsObject,
    Role,
    Hero,
}

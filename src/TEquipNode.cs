/// <summary>
/// An equipment model shown on a role: id, the model's folder and name, and the mount part it is
/// worn on.
/// </summary>
public class TEquipNode
{
    public int equipTypeId;
    public string equipPath = string.Empty;
    public string equipName = string.Empty;
    public int equipPart;
}

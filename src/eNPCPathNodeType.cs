/// <summary>Kind of a node on an NPC path.</summary>
public enum eNPCPathNodeType
{
}

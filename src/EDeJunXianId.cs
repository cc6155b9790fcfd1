/// <summary>Number of military ranks; the rank table has exactly this many rows.</summary>
public enum EDeJunXianId
{
    EDJ_Max = 20,
}

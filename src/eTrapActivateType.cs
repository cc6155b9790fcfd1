/// <summary>When a trap goes off.</summary>
public enum eTrapActivateType
{
    sightRange,
}

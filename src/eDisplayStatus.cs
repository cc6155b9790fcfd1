/// <summary>Display state of one soul slot.</summary>
public enum eDisplayStatus
{
    Locked,
    Unopened,
    InActivated,
    Activated,
}

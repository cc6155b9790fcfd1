/// <summary>Semantic of one step of a scripted command, parsed by name from the command table.</summary>
public enum EIcSemantic
{
    ICS_TALK,
}

/// <summary>
/// The triggers of a map (areas and events that start scripted commands).
/// </summary>
public class IcTriggerSystem
{
}

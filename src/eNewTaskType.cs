/// <summary>
/// New task types; the single member is explicitly numbered 1, not 0.
/// </summary>
public enum eNewTaskType
{
    ENTT_IntelligenceDataShow1 = 1,
}

/// <summary>Gesture bound to a skill.</summary>
public enum eSkillGestureType
{
}

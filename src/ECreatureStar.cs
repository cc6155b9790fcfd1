/// <summary>Star a hero needs for the sixth summon step.</summary>
public enum ECreatureStar
{
    ECS_SixMou = 4,
}

/// <summary>Written to the attribute EStateAttribute.SA_ActorType.</summary>
public enum EActorType
{
    EAT_Servant = 1,
    EAT_Monster = 2,
}

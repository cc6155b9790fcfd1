/// <summary>Role attribute holding how an arena actor is shown (EActorType).</summary>
public enum EStateAttribute
{
    SA_ActorType = (int)IPD.FLAG,
}

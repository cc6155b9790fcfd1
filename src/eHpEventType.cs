/// <summary>Source of an HP change shown on a role.</summary>
public enum eHpEventType
{
    none,
    main,
    ft,
    dixiao,
    fangshang,
    overkill,
}

/// <summary>Sub ids of EPackStart.MapCreatureC2S.</summary>
public enum EPackMapCreatureStruct
{
    eMapCreature_Advance = 1,
    /// <summary>Wing fusion (IcFuseUI): main wing object id, count byte, the material wings' object ids.</summary>
    eMapCreature_Fuse = 2,
    /// <summary>Equipment synthesis (IcEquipHeChengPanel): count byte, the pieces' object ids.</summary>
    eMapCreature_HeCheng = 3,
}

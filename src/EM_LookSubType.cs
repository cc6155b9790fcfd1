/// <summary>Sub ids of ENetModule.ENetModule_Main_Look.</summary>
public enum EM_LookSubType
{
    EM_LOOKSUBTYPE_PLAYEREQUIP = 1,
}

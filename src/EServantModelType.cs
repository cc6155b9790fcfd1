/// <summary>
/// Type id ranges of servant models: ids below EMAX_NORMAL_MODEL are model roles, and ids from
/// EMNM_DAN to EMNM_FASTNESS are listed shifted by EServantListType.EMNL_DAN.
/// </summary>
public enum EServantModelType
{
    EMAX_NORMAL_MODEL = 100,
    EMNM_DAN = 101,
    EMNM_FASTNESS = 199,
}
